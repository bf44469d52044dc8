using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace Brimerel.Chromeleon.Discovery.Common
{
    /// <summary>
    /// Conversions between the string forms kept in storage and requests and the typed values.
    /// </summary>
    public static class ConvertHelper
    {
        /// <summary>
        /// Separates the values that a database view packs into one column ($MultiValueMarker$ in
        /// the schema scripts).
        /// </summary>
        public const string MultiValueMarker = "|";

        public static int GetIntFromString(this string value, int defaultValue = 0) =>
            int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : defaultValue;

        /// <summary>
        /// First value of a packed multi-value column, or null when there is none.
        /// </summary>
        public static string GetMultiValue(this string value) => GetMultiValues(value)?.FirstOrDefault();

        /// <summary>
        /// All values of a packed multi-value column, or null when the column is null.
        /// </summary>
        public static List<string> GetMultiValues(this string value) =>
            value?.Split(new[] { MultiValueMarker }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()).Where(v => v.Length > 0).ToList();

        /// <summary>
        /// Converts a request's text value to the type of the property it filters; null when it
        /// cannot be converted.
        /// </summary>
        public static object GetConvertedValue(string value, Type type)
        {
            if (value == null || type == null)
            {
                return null;
            }

            var targetType = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (targetType == typeof(string))
                {
                    return value;
                }
                if (targetType.IsEnum)
                {
                    return Enum.TryParse(targetType, value, true, out var enumValue) ? enumValue : null;
                }
                if (targetType == typeof(DateTimeOffset))
                {
                    return DateTimeOffset.Parse(value, CultureInfo.InvariantCulture);
                }
                if (targetType == typeof(DateTime))
                {
                    return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                }
                if (targetType == typeof(TimeSpan))
                {
                    return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
                }
                if (targetType == typeof(Guid))
                {
                    return Guid.Parse(value);
                }
                return Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Name of the member that the expression reads, e.g. (Row r) =&gt; r.Name gives "Name".
        /// </summary>
        public static string GetMemberName<T, TMember>(Expression<Func<T, TMember>> expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            return (body as MemberExpression)?.Member.Name;
        }

        /// <summary>
        /// 32-bit FNV-1a hash of the UTF-8 text, as eight hex digits; the same text always gives
        /// the same key.
        /// </summary>
        public static string Hash32(this string value)
        {
            if (value == null)
            {
                return null;
            }

            uint hash = 2166136261;
            foreach (var b in Encoding.UTF8.GetBytes(value))
            {
                hash = unchecked((hash ^ b) * 16777619);
            }
            return hash.ToString("x8", CultureInfo.InvariantCulture);
        }
    }
}
