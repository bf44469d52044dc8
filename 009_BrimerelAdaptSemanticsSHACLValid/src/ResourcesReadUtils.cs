/*
 * Opens embedded manifest resources by folder and file name. The resource key is the assembly's
 * simple name, the folder and the file, joined by dots. The Type overloads and the overloads
 * without an assembly only choose an assembly and forward to the Assembly versions. The string
 * readers decode the stream as UTF-8 without a byte-order mark and read it to the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Brimerel.AdaptSemantics.SHACL.Validator
{
    public static class ResourcesReadUtils
    {
        public static Stream GetResourceStream(this Assembly assembly, string resourceFolder, string resourceFileName)
        {
            // FullName is split at commas and its first token, the simple name, starts the key;
            // assembly X with folder Resources and file a.ttl gives X.Resources.a.ttl.
            var tokenSplit = assembly.FullName.Split(',');
            var key = tokenSplit[0] + "." + resourceFolder + "." + resourceFileName;
            var manifestResourceNames = new List<string>(assembly.GetManifestResourceNames());
            // The key must match a resource name exactly; otherwise null is returned instead of
            // throwing.
            if (manifestResourceNames.Contains(key))
            {
                return assembly.GetManifestResourceStream(key);
            }
            else
            {
                return null;
            }
        }

        public static string GetResourceAsString(this Assembly assembly, string resourceFolder, string resourceFileName)
        {
            String textFormat;
            // For a missing resource the null stream reaches the StreamReader constructor, which
            // throws ArgumentNullException.
            using (StreamReader reader = new StreamReader(GetResourceStream(assembly, resourceFolder, resourceFileName), new UTF8Encoding(false)))
            {
                textFormat = reader.ReadToEnd();
            }
            return textFormat;
        }

        public static string GetResourceAsString(this Type type, string resourceFolder, string resourceFileName)
        {
            return GetResourceAsString(type.GetTypeInfo().Assembly, resourceFolder, resourceFileName);
        }

        public static Stream GetResourceStream(this Type type, string resourceFolder, string resourceFileName)
        {
            return GetResourceStream(type.GetTypeInfo().Assembly, resourceFolder, resourceFileName);
        }

        public static Stream GetResourceStream(string resourceFolder, string resourceFileName)
        {
           return GetResourceStream(typeof(ResourcesReadUtils), resourceFolder, resourceFileName);
        }

        public static string GetResourceAsString(string resourceFolder, string resourceFileName)
        {
            return GetResourceAsString(typeof(ResourcesReadUtils), resourceFolder, resourceFileName);
        }        
    }
}
