using System;

namespace AcquisitionServiceEmulation.FileIO
{
    /// <summary>
    /// Class to wrap Thermofisher.Foundation.IO.RawFile class. Implements IRawFile.
    /// The driver uses this to access the COM object.
    /// </summary>
    internal class RawFileWrapper : ReflectionBase, IRawFile
    {
        /// <summary>
        /// This is the library's own enum type. Open needs it to turn the local OpenFlag into a
        /// value the library method accepts.
        /// </summary>
        private Type m_openFlagType;

        /// <summary>
        /// RawFile COM object wrapper constructor
        /// </summary>
        internal RawFileWrapper()
        {
            // Types are looked up by name in the reflected assembly. If the name is not found,
            // GetType returns null and CreateInstance throws ArgumentNullException.
            m_reflectedType = m_reflectedAssembly.GetType("BrimerelFisher.Foundation.IO.RawFile");
            m_openFlagType = m_reflectedAssembly.GetType("BrimerelFisher.Foundation.IO.OpenFlag");
            m_reflectedObject = Activator.CreateInstance(m_reflectedType);
        }

        /// <summary>
        /// RawFile COM object wrapper constructor
        /// </summary>
        /// <param name="fileName">Name of RAW file to open</param>
        internal RawFileWrapper(string fileName)
        {
            m_reflectedType = m_reflectedAssembly.GetType("BrimerelFisher.Foundation.IO.RawFile");
            m_openFlagType = m_reflectedAssembly.GetType("BrimerelFisher.Foundation.IO.OpenFlag");
            // The file name goes to the library type's one-argument constructor.
            m_reflectedObject = Activator.CreateInstance(m_reflectedType, new object[] { fileName });
        }

        /// <summary>
        /// Turns file save on and off
        /// </summary>
        /// <value>True to save changes, false to close without saving</value>
        public bool ShouldSaveChanges
        {
            set
            {
                ExecuteSetProperty(m_reflectedObject, "ShouldSaveChanges", value);
            }
        }   
        
        /// <summary>
        /// Name of the file.
        /// </summary>
        public string FileName
        {
            get
            {
                // Concatenation turns a null result into an empty string.
                return String.Empty + ExecuteGetProperty(m_reflectedObject, "FileName");
            }
        }

        /// <summary>
        /// Whether the file is open.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return GetBooleanFromComValue(ExecuteGetProperty(m_reflectedObject, "IsOpen"));
            }
        }

        /// <summary>
        /// Opens a new RawFile object, or an existing RawFile for writing, or a read-only file.
        /// </summary>
        /// <param name="name">Name of file to open.</param>
        /// <param name="flag">The file open mode.</param>
        /// <returns>True if file opened successfully.</returns>
        public bool Open(string name, OpenFlag flag)
        {
            // The flag is mapped by its integer value, so both enums must keep the same numeric
            // members. For example, a local flag of value 2 becomes the library member of value 2.
            object[] param = new object[] { name, Enum.ToObject(m_openFlagType, (int)flag) };
            // The result is turned into a string so GetBooleanFromComValue accepts both
            // "True"/"False" and "1"/"0". A null result becomes "" and reads as false.
            object returnValue = String.Empty + ExecuteFunction(m_reflectedObject, "Open", param);
            return GetBooleanFromComValue(returnValue);
        }

        /// <summary>
        /// Refreshes the view of the file (used for partial file reads)
        /// </summary>
        /// <returns>True if file read successfully</returns>
        public bool RefreshViewOfFile()
        {
            object[] param = new object[] { };
            // Return handling is the same as in Open. Anything other than true or 1 is reported as
            // false.
            object returnValue = String.Empty + ExecuteFunction(m_reflectedObject, "RefreshViewOfFile", param);
            return GetBooleanFromComValue(returnValue);
        }
        
        /// <summary>
        /// Saves the file and sets the revision number
        /// </summary>
        /// <param name="inAcquisition">Whether the file is saved during acquisition.</param>
        public bool Save(bool inAcquisition)
        {
            object[] param = new object[] { inAcquisition };
            object returnValue = String.Empty + ExecuteFunction(m_reflectedObject, "Save", param);
            return GetBooleanFromComValue(returnValue);
        }

        /// <summary>
        /// Stores a Program Method in a Raw File
        /// </summary>
        /// <param name="methodFilename">The path to the Program Method file.</param>
        /// <param name="descriptions">Array of method descriptions to store.</param>
        /// <param name="storageNames">Array of storage names for the methods.</param>
        public bool StoreMethod(string methodFilename, string[] descriptions, string[] storageNames)
        {
            object[] param = new object[] { methodFilename, descriptions, storageNames };
            object returnValue = String.Empty + ExecuteFunction(m_reflectedObject, "StoreMethod", param);
            return GetBooleanFromComValue(returnValue);
        }

        /// <summary>
        /// Is used to update the sequence row to file.
        /// </summary>
        /// <param name="row">The sequence row object. This object contains a sequence parameters.</param>
        /// <returns>True if row updated</returns>
        public bool UpdateSequenceRow(ISequenceRow row)
        {
            // The library receives the wrapped object, not the wrapper. The row must not be null,
            // and its ReflectedObject must be the library's own row object.
            object[] param = new object[] { row.ReflectedObject };
            object returnValue = String.Empty + ExecuteFunction(m_reflectedObject, "UpdateSequenceRow", param);
            return GetBooleanFromComValue(returnValue);
        }

        /// <summary>
        /// Closes the file.
        /// </summary>
        public void Close()
        {
            object[] param = new object[] { };
            // The return value is discarded, so Close reports neither success nor failure.
            object returnValue = String.Empty + ExecuteFunction(m_reflectedObject, "Close", param);
        }
    }
}
