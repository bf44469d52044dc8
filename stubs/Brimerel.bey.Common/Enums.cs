// Stand-in for the host system's Brimerel.bey.Common enum helpers: the text of a value's [Description], else its name.
using System.ComponentModel;

namespace Brimerel.bey.Common.Enums
{
    public static partial class Enums
    {
        public static string GetEnumDescription<T>(T value)
        {
            var name = value.ToString();
            var field = value.GetType().GetField(name);
            var attributes = field == null ? new object[0] : field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? ((DescriptionAttribute)attributes[0]).Description : name;
        }
    }
}
