/*
 * Wraps a file name so that two instances are equal when their names match in a case-insensitive,
 * current-culture comparison. Equals and GetHashCode follow the same rule, so equal instances also
 * hash alike.
 */
using System;

namespace Brimerel.Vanquish.VWD.Config
{
    public class VirtualFile
    {
        #region Members

        private string m_Name;

        #endregion Members

        #region Constructors

        /// <summary>
        /// Creates a new instance of VirtualFile
        /// </summary>
        public VirtualFile(string name)
        {
            m_Name = name;            
        }

        #endregion

        #region Properties

        /// <summary>
        /// File name of file
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        #endregion


        public override bool Equals(object obj)
        {
            VirtualFile vfile = obj as VirtualFile;
            if (vfile == null) 
            { 
                return false; 
            }

            // String.Compare with ignoreCase true returns 0 for "DATA.txt" and "data.TXT", and
            // also when both names are null.
            if (String.Compare(vfile.Name, Name, true) == 0)
            {
                return true;
            }
            return false;         
        }

        public override int GetHashCode()
        {
            // Hashing with the current-culture ignore-case comparer matches Equals, and a null
            // name hashes to 0.
            return m_Name == null ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(m_Name);
        }
    }
}
