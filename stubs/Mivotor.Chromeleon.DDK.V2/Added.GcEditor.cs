// Stand-in for members of the host system's DDK V2 API that the GC editor plug-in (022) calls and the API lacks
// here: parsing a numeric text into a nullable number, and the help topics of the GC column and timed-events pages.
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client
{
    public static partial class TypeNumericExtensions
    {
        /// <summary>Parses the text as the type does; the value is null when the text fails.</summary>
        public static ParseResult TryParse(this ITypeNumeric type, string text, out double? value, FormatInfo formatInfo, bool allowOutOfRange)
        {
            double number;
            var result = type.TryParse(text, out number, formatInfo, allowOutOfRange);
            value = result.Failed ? (double?)null : number;
            return result;
        }
    }
}

namespace Mivotor.Chromeleon.Help
{
    /// <summary>Help topics of the GC pages.</summary>
    public static partial class GcColumnHelpTopicIds
    {
        public const HelpTopicId TimedEvents = (HelpTopicId)27600800;
    }
}
