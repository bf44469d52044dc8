// Stand-in for the host system's shared GAML reader (Brimerel.DataImport.GamlShared): reads a GAML file
// (Generalized Analytical Markup Language, XML) into a sequence with one item per experiment, whose items
// are the experiment's traces with their decoded X and Y values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Mivotor.Chromeleon.Data;

namespace Brimerel.DataImport.GamlShared
{
    public partial class GamlFile
    {
        public GamlSequence Sequence { get; private set; }

        public static GamlFile Load(string path)
        {
            var root = XDocument.Load(path).Root;
            if (root == null || root.Name.LocalName != "GAML")
                throw new InvalidDataException(path + " is not a GAML file.");
            var sequence = new GamlSequence((string)root.Attribute("name") ?? Path.GetFileNameWithoutExtension(path));
            foreach (var experiment in Children(root, "experiment"))
            {
                var item = new GamlExperiment((string)experiment.Attribute("name"),
                    (string)Children(experiment, "collectiondate").FirstOrDefault());
                foreach (var trace in Children(experiment, "trace"))
                {
                    var x = trace.Descendants().FirstOrDefault(e => e.Name.LocalName == "Xdata");
                    var y = trace.Descendants().FirstOrDefault(e => e.Name.LocalName == "Ydata");
                    item.Children.Add(new GamlTrace((string)trace.Attribute("name"), (string)trace.Attribute("technique"),
                        (string)x?.Attribute("units"), (string)y?.Attribute("units"), Values(x), Values(y)));
                }
                sequence.Children.Add(item);
            }
            return new GamlFile { Sequence = sequence };
        }

        private static IEnumerable<XElement> Children(XElement parent, string name)
        {
            return parent.Elements().Where(e => e.Name.LocalName == name);
        }

        // A <values> element holds base64 binary numbers: format FLOAT32, FLOAT64, INT32 or INT64, byteorder INTEL
        // (little-endian) or MOTOROLA (big-endian).
        private static double[] Values(XElement data)
        {
            var values = data == null ? null : Children(data, "values").FirstOrDefault();
            if (values == null)
                return new double[0];
            var bytes = Convert.FromBase64String(values.Value.Trim());
            var format = ((string)values.Attribute("format") ?? "FLOAT64").ToUpperInvariant();
            var size = format.EndsWith("32") ? 4 : 8;
            var bigEndian = string.Equals((string)values.Attribute("byteorder"), "MOTOROLA", StringComparison.OrdinalIgnoreCase);
            var result = new double[bytes.Length / size];
            for (var i = 0; i < result.Length; i++)
            {
                if (bigEndian == BitConverter.IsLittleEndian)
                    Array.Reverse(bytes, i * size, size);
                switch (format)
                {
                    case "FLOAT32": result[i] = BitConverter.ToSingle(bytes, i * size); break;
                    case "INT32": result[i] = BitConverter.ToInt32(bytes, i * size); break;
                    case "INT64": result[i] = BitConverter.ToInt64(bytes, i * size); break;
                    default: result[i] = BitConverter.ToDouble(bytes, i * size); break;
                }
            }
            return result;
        }
    }

    public partial class GamlSequence : IParentItem
    {
        public GamlSequence(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public IList<IDataItem> Children { get; } = new List<IDataItem>();
    }

    public partial class GamlExperiment : IParentItem
    {
        public GamlExperiment(string name, string collectionDate)
        {
            Name = name;
            CollectionDate = collectionDate;
        }

        public string Name { get; }

        public string CollectionDate { get; }

        public IList<IDataItem> Children { get; } = new List<IDataItem>();
    }

    public partial class GamlTrace : IDataItem
    {
        public GamlTrace(string name, string technique, string xUnits, string yUnits, double[] x, double[] y)
        {
            Name = name;
            Technique = technique;
            XUnits = xUnits;
            YUnits = yUnits;
            X = x;
            Y = y;
        }

        public string Name { get; }

        public string Technique { get; }

        public string XUnits { get; }

        public string YUnits { get; }

        public double[] X { get; }

        public double[] Y { get; }
    }
}
