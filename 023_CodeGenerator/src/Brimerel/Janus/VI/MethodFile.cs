using System.IO;
using Brimerel.Janus.VI;
using Brimerel.Janus.IO;

namespace Brimerel.Janus.VI
{
    #region MethodFile
    /// <summary>
    /// Provides direct compound files manipulation of methods.
    /// </summary>
    public static class MethodFile
    {
        #region Save
        /// <summary>
        /// Writes the instrument method to the specified file.
        /// </summary>
        /// <param name="filename">Path of the file to create.</param>
        /// <param name="methods">Methods to write.</param>
        public static void WriteInstMethod( string filename, MemoryStorage[] methods )
        {
            // calls other version with empty strings for userID and description
            WriteInstMethod( filename, string.Empty, string.Empty, methods );
        }

        /// <summary>
        /// Writes the instrument method to the specified file.
        /// </summary>
        /// <param name="filename">Path of the file to create.</param>
        /// <param name="userID">Name of the user writing the file.</param>
        /// <param name="description">Description of the file.</param>
        /// <param name="methods">Methods to write.</param>
        public static void WriteInstMethod( string filename, string userID, string description, MemoryStorage[] methods )
        {
            // write all of the methods to a new compound file
			using ( CompoundFileStorage storage = CompoundFile.Create( filename ) )
            {
                // Each method becomes a root storage named after it, holding that method's
                // streams.
                foreach ( MemoryStorage method in methods )
				{
					Save( storage, method );
				}

                // The header is saved last because its checksum covers every method storage, so
                // all of them must already be written.
                FileHeader header = new FileHeader( userID, FileType.Inst, description );
                header.Save( storage );
            }
        }
        
        private static void Save( CompoundFileStorage storage, MemoryStorage method )
        {
	        // create a sub storage to house the current method
            using ( Storage methodStorage = storage.CreateStorage( method.Name ) )
            {
				// now save the stream(s) to the storage
                foreach ( string stream in method.StreamNames )
                {
                    // Only direct streams are copied; substorages of a method are not written.
                    using ( Stream methodStream = methodStorage.CreateStream( stream ) )
                    {
                        // GetStreamData returns the stored array itself, which is written in one
                        // call.
                        byte[] data = method.GetStreamData( stream );
                        methodStream.Write( data, 0, data.Length );
                    }
                }
            }
        }
        #endregion
    }
    #endregion
}
