using System;
using System.IO;

namespace Brimerel.Janus.VI
{
    #region BinaryReaderWriterEx
    /// <summary>
    /// Extension methods for reading and writing fixed-length character arrays.
    /// </summary>
    static class BinaryReaderWriterEx
    {
        #region BinaryReader Methods
        /// <summary>
        /// Reads a Unicode array of chars whose length is tested for 0 and trims the results
        /// of all nulls before returning.
        /// </summary>
        /// <param name="reader">Reader to read from.</param>
        /// <param name="count">Number of chars to read.</param>
        /// <returns>The string read, without leading or trailing nulls.</returns>
        public static string ReadCharArray( this BinaryReader reader, int count )
        {
            // With Unicode encoding each char is 2 bytes, so a count of 25 reads 50 bytes. Nulls
            // are trimmed at both ends.
            return count == 0 ? string.Empty : new string( reader.ReadChars( count ) ).Trim( '\0' );
        }
        #endregion

        #region BinaryWriter Methods
        /// <summary>
        /// Writes a string as a fixed-length Unicode char array, padded with nulls or trimmed.
        /// </summary>
        /// <param name="writer">Writer to write to.</param>
        /// <param name="str">String to write.</param>
        /// <param name="count">Number of chars to write.</param>
        public static void WriteCharArray( this BinaryWriter writer, string str, int count )
        {
            if ( count == 0 ) return;

            // A new char array is all nulls, so a shorter string is null-padded and a longer one
            // is cut at count.
            char[] buffer = new char[count];
            str.CopyTo( 0, buffer, 0, Math.Min( str.Length, count ) );

            writer.Write( buffer );
        }
        #endregion
    }
    #endregion
}
