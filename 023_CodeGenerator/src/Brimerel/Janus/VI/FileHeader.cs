using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Brimerel.Janus.VI
{
    #region FileHeader
    /// <summary>
    /// Base helper class to manage header data, common in .RAW files and .MS method files. 
    /// </summary>
    class FileHeader
    {
        #region Fields
        /// <summary>
        /// Name of the header stream at the root. CalcChecksum skips this stream, so the checksum
        /// never covers itself.
        /// </summary>
        private const string StreamName = "LCQ Header";
        private const ushort FileID = 0xA101;
        private const string Signature = "Daltelix";
        /// <summary>
        /// These lengths are fixed char counts in the on-disk layout. With Unicode chars, each
        /// takes twice as many bytes.
        /// </summary>
        private const int SignatureLen = 16;
        private const short FileRevCurrent = 57;
        private const int DescriptionLen = 512;
        private ushort m_nFinnID;
        private string m_strFinnSig;
        private FileType m_filetype;
        private ushort m_nFileRev;
        private ushort m_nPad1;
        private IDStamp m_created;
        private uint m_nChecksum;
        private IDStamp m_changed;
        private ushort m_nChangeCount;
        private ushort m_nCalibCount;
        private uint m_hFile;
        private uint[] m_nReserved1 = new uint[15];
        private string m_strDescription;
        private uint m_nEnd;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FileHeader"/> class.
        /// </summary>
        /// <param name="userID">Name of the user creating the file.</param>
        /// <param name="filetype">Type of the file.</param>
        /// <param name="description">Description of the file.</param>
        public FileHeader( string userID, FileType filetype, string description )
        {
            // New headers always carry the current revision, which is at or above the threshold in
            // CheckChecksum.
            m_nFinnID = (ushort)FileID;
            m_strFinnSig = FileHeader.Signature;
            m_filetype = filetype;
            m_nFileRev = (ushort)FileRevCurrent;
            m_nPad1 = 0;
            m_created = new IDStamp( userID );
            // The change stamp starts as a copy of the creation stamp, with the same time and
            // names.
            m_changed = new IDStamp( this.m_created );
            m_nChecksum = 0;
            m_nChangeCount = 0;
            m_nCalibCount = 0;
            m_hFile = 0;
            Array.Clear( m_nReserved1, 0, m_nReserved1.Length );
            // Set through the property, so an over-long description is cut to DescriptionLen.
            Description = description;
            m_nEnd = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileHeader"/> class.
        /// </summary>
        /// <param name="storage">Storage to load the header from.</param>
        public FileHeader( Brimerel.Janus.IO.Storage storage )
        {
            Load( storage );
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the type of the file.
        /// </summary>
        public FileType FileType
        {
            get
            {
                return m_filetype;
            }
        }

        /// <summary>
        /// Gets the stamp of the file's creation.
        /// </summary>
        public IDStamp CreateStamp
        {
            get
            {
                return m_created;
            }
        }

        /// <summary>
        /// Gets the stamp of the file's last change.
        /// </summary>
        public IDStamp ChangeStamp
        {
            get
            {
                return m_changed;
            }
        }

        /// <summary>
        /// Gets the number of changes made to the file.
        /// </summary>
        public int ChangeCount
        {
            get
            {
                return m_nChangeCount;
            }
        }

        /// <summary>
        /// Gets the calibration count.
        /// </summary>
        public int CalibCount
        {
            get
            {
                return m_nCalibCount;
            }
        }

        /// <summary>
        /// Gets or sets the description of the file, limited to its maximum length.
        /// </summary>
        public string Description
        {
            get
            {
                return m_strDescription;
            }
            set
            {
                // Cut to 512 chars, the space the header reserves for the description.
                m_strDescription = value.Length <= DescriptionLen ? value : value.Substring( 0, DescriptionLen );
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads the file header information from a storage.
        /// </summary>
        /// <param name="storage">Storage object to load the file header information from.</param>
        public void Load( Brimerel.Janus.IO.Storage storage )
        {
            // Fields are read first, because the checksum check is computed from them and compared
            // with the stored m_nChecksum.
            using ( Stream stream = storage.OpenStream( StreamName, FileAccess.Read ) )
            {
                using ( BinaryReader reader = new BinaryReader( stream, System.Text.Encoding.Unicode ) )
                {
                    Load( reader );
                }
            }

            // ensure the validity of the file by checking its checksum
            CheckChecksum( storage );
        }

        /// <summary>
        /// Saves the file header information to a storage.
        /// </summary>
        /// <param name="storage">Storage object to hold the file header information.</param>
        public void Save( Brimerel.Janus.IO.Storage storage )
        {
            // The checksum is computed before the header stream exists. The header's own fields
            // enter it with 0 in place of the checksum.
            SaveChecksum( storage );

            using ( Stream stream = storage.CreateStream( StreamName ) )
            {
                using ( BinaryWriter writer = new BinaryWriter( stream, System.Text.Encoding.Unicode ) )
                {
                    Save( writer );
                }
            }
        }
        #endregion

        #region Serilaization Helper Methods
        /// <summary>
        /// Loads the file header information from a binary stream.
        /// </summary>
        /// <param name="reader">Reader to load the header from.</param>
        private void Load( BinaryReader reader )
        {
            // Read order must match Save exactly. The header is 1356 bytes: 40 leading bytes, two
            // 108-byte stamps with the 4-byte checksum between them, 68 bytes of counts and
            // reserved words, 1024 bytes of description and a 4-byte end value.
            m_nFinnID = reader.ReadUInt16();
            m_strFinnSig = reader.ReadCharArray( FileHeader.SignatureLen );
            // Both the ID and the signature must match before any other field is read.
            if ( m_nFinnID != FileID || m_strFinnSig != Signature ) throw new ApplicationException( "File is not a valid Xcalibur file." );

            m_filetype = (FileType)reader.ReadUInt16();
            m_nFileRev = reader.ReadUInt16();
            m_nPad1 = reader.ReadUInt16();

            m_created = new IDStamp( reader );
            m_nChecksum = reader.ReadUInt32();
            m_changed = new IDStamp( reader );

            m_nChangeCount = reader.ReadUInt16();
            m_nCalibCount = reader.ReadUInt16();
            m_hFile = reader.ReadUInt32();

            for ( int i = 0; i < m_nReserved1.Length; i++ )
            {
                m_nReserved1[i] = reader.ReadUInt32();
            }

            m_strDescription = reader.ReadCharArray( FileHeader.DescriptionLen );
            m_nEnd = reader.ReadUInt32();
        }

        /// <summary>
        /// Saves the file header information to a binary stream.
        /// </summary>
        /// <param name="writer">Writer to save the header to.</param>
        private void Save( BinaryWriter writer )
        {
            writer.Write( m_nFinnID );
            writer.WriteCharArray( m_strFinnSig, SignatureLen );
            writer.Write( (ushort)m_filetype );
            writer.Write( m_nFileRev );
            // Written as a short; the two bytes are the same as the ushort value.
            writer.Write( (short)m_nPad1 );

            m_created.Save( writer );
            writer.Write( m_nChecksum );
            m_changed.Save( writer );

            writer.Write( m_nChangeCount );
            writer.Write( m_nCalibCount );
            writer.Write( m_hFile );

            for ( int i = 0; i < m_nReserved1.Length; i++ )
            {
                writer.Write( m_nReserved1[i] );
            }

            writer.WriteCharArray( m_strDescription, DescriptionLen );
            writer.Write( m_nEnd );
        }

        /// <summary>
        /// Calculates the file's checksum and saves the value to the header structure.
        /// </summary>
        private void SaveChecksum( Brimerel.Janus.IO.Storage storage )
        {
            Adler32 checksum = CalcChecksum( storage );
            m_nChecksum = checksum.Checksum;
        }

        /// <summary>
        /// Calculates the file's checksum and checks against the file header structure.
        /// </summary>
        private void CheckChecksum( Brimerel.Janus.IO.Storage storage )
        {
            // Headers with a revision below 50 are accepted without comparing checksums.
            if ( m_nFileRev < 50 ) return;
            
            if ( CalcChecksum( storage ).Checksum != m_nChecksum )
            {
                throw new ApplicationException( "Checksum value does not match; the file may be corrupt." );
            }
        }

        /// <summary>
        /// Adds the file's header values to the running checksum.
        /// </summary>
        /// <param name="checksum">Checksum to add the header values to.</param>
        private void AddToChecksum( Adler32 checksum )
        {
            // Header fields are added in the same order and widths as Save writes them.
            checksum.BeginBlock();

            checksum.Add( m_nFinnID );
            checksum.Add( m_strFinnSig, SignatureLen );
            checksum.Add( (ushort)m_filetype );
            checksum.Add( m_nFileRev );
            checksum.Add( m_nPad1 );

            m_created.AddToChecksum( checksum );
            // m_nChecksum intentionally excluded
            checksum.Add( (uint)0 );
            m_changed.AddToChecksum( checksum );

            checksum.Add( m_nChangeCount );
            checksum.Add( m_nCalibCount );
            checksum.Add( m_hFile );
            // The 15 reserved words add 60 bytes.
            checksum.Add( m_nReserved1 );
            checksum.Add( m_strDescription, FileHeader.DescriptionLen );
            checksum.Add( m_nEnd );

            checksum.EndBlock();
        }

        private Adler32 CalcChecksum( Brimerel.Janus.IO.Storage storage )
        {
            // Covered in order: the header fields, then each root storage's name followed by the
            // name and contents of each of its direct streams. Root streams other than the header
            // add their contents only. Storages nested deeper are not included.
            Adler32 checksum = new Adler32();
            AddToChecksum( checksum );

            foreach ( Brimerel.Janus.IO.StorageInfo info in storage )
            {
                switch ( info.Type )
                {
                    case Brimerel.Janus.IO.StorageType.Storage:
                        // Each Calc chains from the previous value, so enumeration order is part
                        // of the result.
                        checksum.Calc( info.Name );

                        using ( Brimerel.Janus.IO.Storage child = storage.OpenStorage( info.Name, FileAccess.Read ) )
                        {
                            foreach ( Brimerel.Janus.IO.StorageInfo childInfo in child )
                            {
                                if ( childInfo.Type == Brimerel.Janus.IO.StorageType.Stream )
                                {
                                    checksum.Calc( childInfo.Name );
                                    checksum.Calc( child, childInfo.Name );
                                }
                            }
                        }
                        break;

                    case Brimerel.Janus.IO.StorageType.Stream:
                        if ( info.Name != StreamName ) checksum.Calc( storage, info.Name );
                        break;
                }
            }

            return checksum;
        }
        #endregion
    }
    #endregion
}
