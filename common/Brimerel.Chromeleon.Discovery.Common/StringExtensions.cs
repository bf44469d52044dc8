using System;

namespace Brimerel.Chromeleon.Discovery.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// The form names and ids are stored and compared in: trimmed and lower-cased
        /// (invariant culture). Null stays null.
        /// </summary>
        public static string GetInvariantValue(this string value) => value?.Trim().ToLowerInvariant();
    }
}
