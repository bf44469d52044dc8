using System;
using System.IO;
using System.Linq;

namespace Brimerel.Janus.VI
{
    #region IDStamp
    /// <summary>
    /// Represents a stamp of issuer and time in the header of a Daltelix file or method. When the .RAW file or 
    /// method is created, the stamp indicates the user and creation time. When the .RAW file or method is modified, 
    /// the time stamp in the header changes. In data analysis, when the QuanMethod has been modified, the method header’s 
    /// change stamp indicates the user and the modified time.
    /// </summary>
    class IDStamp
    {
        #region Fields
        private const int NameLen = 25;
        private string m_userName;
        /// <summary>
        /// Field initializers run before every constructor body, so new stamps take the current
        /// local time and login name. The copy and load paths overwrite both.
        /// </summary>
        private DateTime m_time = DateTime.Now;
        private string m_loginName = System.Environment.UserName;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="IDStamp"/> class.
        /// </summary>
        public IDStamp()
        {
            // Names are cut to 25 chars, the width written to the file.
            if ( m_loginName.Length > NameLen ) m_loginName = m_loginName.Substring( 0, NameLen );
            m_userName = m_loginName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IDStamp"/> class.
        /// </summary>
        /// <param name="idstamp">Stamp to copy.</param>
        public IDStamp( IDStamp idstamp )
        {
            m_time = idstamp.m_time;
            m_loginName = idstamp.m_loginName;
            m_userName = idstamp.m_userName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IDStamp"/> class.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        public IDStamp( string userName )
        {
            // Only the user name is cut here. The login name is cut to 25 chars when it is saved
            // or added to a checksum.
            m_userName = userName;
            if ( userName.Length > NameLen ) m_userName = m_userName.Substring( 0, NameLen );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IDStamp"/> class.
        /// </summary>
        /// <param name="reader">Reader to load the stamp from.</param>
        public IDStamp( BinaryReader reader )
        {
            Load( reader );
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the time of the stamp.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                return m_time;
            }
        }

        /// <summary>
        /// Gets the login name of the stamp.
        /// </summary>
        public string LoginName
        {
            get
            {
                return m_loginName;
            }
        }

        /// <summary>
        /// Gets or sets the user name of the stamp, limited to its maximum length.
        /// </summary>
        public string UserName
        {
            get
            {
                return m_userName;
            }
            set
            {
                m_userName = value.Length <= NameLen ? value : value.Substring( 0, NameLen );
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads IDStamp from a binary stream.
        /// </summary>
        /// <param name="reader">Reader to load the stamp from.</param>
        public void Load( BinaryReader reader )
        {
            long nTime = reader.ReadInt64();
            // Stored as a FILETIME, which counts 100-ns ticks since 1601 in UTC. FromFileTime
            // converts it to local time.
            m_time = DateTime.FromFileTime( nTime );
            m_loginName = reader.ReadCharArray( IDStamp.NameLen );
            m_userName = reader.ReadCharArray( IDStamp.NameLen );
        }

        /// <summary>
        /// Saves IDStamp to a binary stream.
        /// </summary>
        /// <param name="writer">Writer to save the stamp to.</param>
        public void Save( BinaryWriter writer )
        {
            // ToFileTime throws for times before 1601 UTC.
            writer.Write( m_time.ToFileTime() );
            writer.WriteCharArray( m_loginName, IDStamp.NameLen );
            writer.WriteCharArray( m_userName, IDStamp.NameLen );
        }

        /// <summary>
        /// Adds the stamp's values to the running checksum.
        /// </summary>
        /// <param name="checksum">Checksum to add the values to.</param>
        public void AddToChecksum( Adler32 checksum )
        {
            // Same fields, order and widths as Save, so the checksum follows the written bytes.
            checksum.Add( m_time.ToFileTime() );
            checksum.Add( m_loginName, IDStamp.NameLen );
            checksum.Add( m_userName, IDStamp.NameLen );
        }
        #endregion
    }
    #endregion
}
