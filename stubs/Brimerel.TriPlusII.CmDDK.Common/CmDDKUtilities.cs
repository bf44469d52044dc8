// Stand-in for the TriPlus II driver helpers: value formatting and method data laid out for the host's audit trail.
using System.Collections.Generic;
using Brimerel.TriPlusII.DataObjects;
using Mivotor.Chromeleon.Symbols;

namespace Brimerel.TriPlusII.CmDDK.Common
{
    public static partial class CmDDKUtilities
    {
        public static string FormatValue(string value, string unit)
        {
            return string.IsNullOrEmpty(unit) ? value : value + " " + unit;
        }

        public static ObjectDataValue ConvertToCmFormattedDataValue(IEnumerable<AuditDataInfo> infos)
        {
            ObjectDataValue result = new ObjectDataValue();
            foreach (AuditDataInfo info in infos)
            {
                ObjectValue o = new ObjectValue { DisplayName = new StringValue(info.DisplayName) };
                foreach (KeyValuePair<string, string> v in info.Values)
                    o.PropertyList.Add(new PropertyValue { DisplayName = new StringValue(v.Key), Value = new StringValue(v.Value) });
                result.ObjectList.Add(o);
            }
            return result;
        }
    }
}
