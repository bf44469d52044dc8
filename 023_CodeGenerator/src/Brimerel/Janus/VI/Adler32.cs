using System;
using System.IO;

namespace Brimerel.Janus.VI
{
    #region Adler32
    /// <summary>
    /// Implements the Adler-32 checksum algorithm.
    /// </summary>
    class Adler32
    {
        #region Fields
        /// <summary>
        /// Both running sums are reduced modulo this prime.
        /// </summary>
        private const uint Base = 65521; // largest prime smaller than 65536
        /// <summary>
        /// This is the largest n for which 255·n(n+1)/2 + (n+1)(Base−1) still fits in a uint. The
        /// sums can therefore take n bytes without a modulo and without overflow.
        /// </summary>
        private const int MaxCount = 5552; // max bytes without potential overflow
        private uint m_checksum;
        private uint m_s1;
        private uint m_s2;
        private int m_count;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Adler32"/> class.
        /// </summary>
        public Adler32()
        {
            // Starts from 0, so the first block begins with s1 = 0 and s2 = 0. From 0, the single
            // byte 0x61 gives s1 = 97 and s2 = 97, which makes the checksum 0x00610061.
            m_checksum = 0;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the current checksum value.
        /// </summary>
        public uint Checksum
        {
            get
            {
                return m_checksum;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Calculates the checksum for an entire stream and adds the result to the checksum.
        /// </summary>
        /// <param name="storage">Holds the stream data used to calculate the checksum.</param>
        /// <param name="streamName">Name of the stream in the storage to calculate the checksum.</param>
        public void Calc( Brimerel.Janus.IO.Storage storage, string streamName )
        {
            using ( Stream stream = storage.OpenStream( streamName, FileAccess.Read ) )
            {
                Calc( stream );
            }
        }

        /// <summary>
        /// Calculates the checksum for an entire stream and adds the result to the checksum.
        /// </summary>
        /// <param name="stream">Holds the stream data used to calculate the checksum.</param>
        public void Calc( Stream stream )
        {
            if ( stream == null ) return;

            // determine the size in bytes of the stream
            long size = stream.Length;
            // The whole stream is read into one array, so its length must fit an int.
            if ( size > Int32.MaxValue ) throw new Exception( "Stream too large." ); // limit

            // make sure we can read from the beginning of the stream
            long oldPos = stream.Seek( 0, SeekOrigin.Current );
            stream.Seek( 0, SeekOrigin.Begin );

            // allocate a byte buffer to hold stream data
            var data = new byte[size];
            // A single Read must return the full length. A shorter read throws instead of looping.
            if ( stream.Read( data, 0, (int)size ) != (int)size ) throw new IOException( "Unable to read stream data." );

            // reset the stream back to its original position
            stream.Seek( oldPos, SeekOrigin.Begin );

            // call the calc methods
            Calc( data );
        }

        /// <summary>
        /// Calculates the Adler-32 checksum of data, continuing from the current checksum,
        /// and stores the result as the checksum.
        /// </summary>
        /// <param name="data">Data to add to the checksum.</param>
        public void Calc( string data )
        {
            BeginBlock();
            Add( data );
            EndBlock();
        }

        /// <summary>
        /// Calculates the Adler-32 checksum of data, continuing from the current checksum,
        /// and stores the result as the checksum.
        /// </summary>
        /// <param name="data">Data to add to the checksum.</param>
        public void Calc( Array data )
        {
            BeginBlock();
            Add( data );
            EndBlock();
        }

        /// <summary>
        /// Begins calculation of a new Adler-32 block, starting from the current checksum value.
        /// </summary>
        public void BeginBlock()
        {
            // Each block continues from the previous result: the low 16 bits seed s1 and the high
            // 16 bits seed s2. Successive Calc calls therefore chain, and their order changes the
            // result.
            m_s1 = m_checksum & 0xffff;
            m_s2 = ( m_checksum >> 16 ) & 0xffff;
            m_count = 0;
        }

        /// <summary>
        /// Finalizes calculation of an Adler-32 CRC. I.e. the CRC replaces the current checksum value.
        /// </summary>
        public void EndBlock()
        {
            // When m_count is 0, the sums were just reduced or were seeded from a reduced
            // checksum, so no modulo is needed.
            if ( m_count > 0 )
            {
                m_s1 %= Base;
                m_s2 %= Base;
            }
            // s2 goes in the high word and s1 in the low word. Both are below 65521 here, so each
            // fits in 16 bits.
            m_checksum = ( m_s2 << 16 ) | m_s1;
        }

        /// <summary>
        /// Calculates the Adler-32 checksum of the next data bytes (no checksum is saved).
        /// </summary>
        /// <param name="data">Data to add.</param>
        public void Add( Array data )
        {
            // Works on the raw memory bytes of any primitive array, in the machine's byte order. A
            // char contributes 2 bytes, an int 4 and a long 8.
            for ( int i = 0; i < Buffer.ByteLength( data ); i++ )
            {
                m_s1 += Buffer.GetByte( data, i );
                m_s2 += m_s1;
                m_count++;

                // Reduces every MaxCount bytes so the sums never overflow.
                if ( m_count >= MaxCount )
                {
                    m_s1 %= Base;
                    m_s2 %= Base;
                    m_count = 0;
                }
            }
        }

        /// <summary>
        /// Adds data to the existing checksum.
        /// </summary>
        /// <param name="data">Data to add.</param>
        public void Add( short data )
        {
            Add( new short[] { data } );
        }

        /// <summary>
        /// Adds data to the existing checksum.
        /// </summary>
        /// <param name="data">Data to add.</param>
        public void Add( ushort data )
        {
            Add( new ushort[] { data } );
        }

        /// <summary>
        /// Adds data to the existing checksum.
        /// </summary>
        /// <param name="data">Data to add.</param>
        public void Add( int data )
        {
            Add( new int[] { data } );
        }

        /// <summary>
        /// Adds data to the existing checksum.
        /// </summary>
        /// <param name="data">Data to add.</param>
        public void Add( uint data )
        {
            Add( new uint[] { data } );
        }

        /// <summary>
        /// Adds data to the existing checksum.
        /// </summary>
        /// <param name="data">Data to add.</param>
        public void Add( long data )
        {
            Add( new long[] { data } );
        }

        /// <summary>
        /// Adds data to the existing checksum.
        /// </summary>
        /// <param name="data">Data to add.</param>
        public void Add( ulong data )
        {
            Add( new ulong[] { data } );
        }

        /// <summary>
        /// Adds data to the existing checksum.
        /// </summary>
        /// <param name="data">Data to add.</param>
        public void Add( string data )
        {
            // Each char adds two bytes, so "ab" adds 4 bytes.
            Add( data.ToCharArray() );
        }

        /// <summary>
        /// Adds data to the existing checksum.
        /// </summary>
        /// <param name="data">Data to add.</param>
        /// <param name="nLength">Length the data is padded or trimmed to.</param>
        public void Add( string data, int nLength )
        {
            // pad the data with nulls to the required length or trim
            if ( data.Length < nLength )
            {
                // Nulls pad the string to the fixed width the header writes. For example, a 3-char
                // name padded to 25 adds 50 bytes.
                data = data.PadRight( nLength, '\0' );
            }
            else if ( data.Length > nLength )
            {
                data = data.Substring( 0, nLength );
            }

            // add the data
            Add( data );
        }
        #endregion
    }
    #endregion
}
