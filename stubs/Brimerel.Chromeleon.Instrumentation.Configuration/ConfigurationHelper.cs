// Stand-in for the host system's ConfigurationHelper (Brimerel.Chromeleon.Instrumentation.Configuration): reads an XML configuration file beside the program.
using System;
using System.IO;
using System.Xml.Linq;

namespace Brimerel.Chromeleon.Instrumentation.Configuration
{
    public static partial class ConfigurationHelper
    {
        /// <summary>
        /// Loads <paramref name="fileName"/> (relative names from the program's folder) and hands its root
        /// element to <paramref name="read"/>. A missing file gives default(T); a root element of another
        /// name throws.
        /// </summary>
        public static T ReadRootElement<T>(string fileName, string rootElementName, Func<XElement, T> read)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            if (!File.Exists(path))
            {
                return default(T);
            }

            XElement root = XDocument.Load(path).Root;
            if (root == null || root.Name.LocalName != rootElementName)
            {
                throw new InvalidDataException(string.Format("{0}: the root element must be {1}.", path, rootElementName));
            }

            return read(root);
        }
    }
}
