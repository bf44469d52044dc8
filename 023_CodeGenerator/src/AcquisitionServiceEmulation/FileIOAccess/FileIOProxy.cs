/*
 * Prepares the files a simulated acquisition run needs and removes them afterwards. Initialize
 * writes a temporary sequence file holding one row that names the simulation file and the
 * instrument method. When a raw file path is given, it also creates that raw file and stores the
 * row and the method in it. The open raw file and the sequence path live in fields shared by
 * Refresh, SaveAndClose and Finalize; the last two close the raw file and delete the temporary
 * sequence file. Both initialization paths call Finalize first, so a second Initialize discards
 * the files of the first.
 */
using System.IO;
using AcquisitionServiceEmulation.FileIO;

namespace AcquisitionServiceEmulation.FileIOAccess
{
    internal class FileIOProxy : IFileIOProxy
    {
        #region Private Fields
        /// <summary>
        /// Handle to the raw file.
        /// </summary>
        private IRawFile m_rawFile;

        /// <summary>
        /// In the intialization sequence file name and path is not defined, and is completed
        /// by the file i/o framework.
        /// </summary>
        private string m_sequencePath;

        /// <summary>
        /// In case of acquisition simulation error this string is used
        /// to properly remove the raw file, which would be left obsolete, because it remains full
        /// of zeroing.
        /// </summary>
        private const string CorruptedRawFileName = "_CORRUPTED.raw";

        /// <summary>
        /// A raw file's extension.
        /// </summary>
        private const string RawFileExtension = ".raw";
        #endregion

        #region IFileIOProxy Members

        public PrepareRunErrorCode Initialize(string sequencePath, string rawFilePath, string methodPath, string simFileName)
        {
            PrepareRunErrorCode retVal = PrepareRunErrorCode.OK;

            // A null or empty raw path selects the overload that writes only the sequence file and
            // creates no raw file.
            if (string.IsNullOrEmpty(rawFilePath))
            {
                retVal = InitializeInternal(sequencePath, methodPath, simFileName);
            }
            else
		    {
                retVal = InitializeInternal(sequencePath, rawFilePath, methodPath, simFileName);
            }

            if (retVal != PrepareRunErrorCode.OK)
            {
                // When a raw file object exists, its own FileName is used for cleanup; if creation
                // never got that far, the caller's path is kept.
                rawFilePath = m_rawFile != null ? m_rawFile.FileName : rawFilePath;

                //release files on error, if any were used
                Finalize();

                // Finalize has just closed the raw file and deleted the temporary sequence file.
                // On any failure code, a file at the raw path is deleted next, or failing that its
                // _CORRUPTED variant.
                if (!string.IsNullOrEmpty(rawFilePath))
                {
                    //if we have the corrupted file then we need to remove it as well
                    if (File.Exists(rawFilePath))
                    {
                        File.Delete(rawFilePath);
                        rawFilePath = string.Empty;
                    }
                    else
                    {
                        //replace the ".raw" extension with "_CORRUPTED.raw"
                        int index = rawFilePath.LastIndexOf(RawFileExtension);
                        // For C:\runs\a.raw the index is 9, giving C:\runs\a_CORRUPTED.raw. A path
                        // without .raw gives -1, and one starting with it gives 0, so no second
                        // delete is tried.
                        if (index > 0)
                        {
                            rawFilePath = rawFilePath.Substring(0, index);
                            rawFilePath += CorruptedRawFileName;

                            if (File.Exists(rawFilePath))
                            {
                                File.Delete(rawFilePath);
                                rawFilePath = string.Empty;
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        private PrepareRunErrorCode InitializeInternal(string sequencePath, string rawFilePath,
                                                       string methodPath, string simFileName)
        {
            //release files on error, if any were used
            Finalize();

            // The checks run in this order and the first failure is returned. Only the parent
            // folders of the sequence and raw paths must exist, not the files themselves.
            if (!File.Exists(methodPath))
            {
                return PrepareRunErrorCode.MissingMethodFile;
            }

            if (!Directory.Exists(Path.GetDirectoryName(sequencePath)))
            {
                return PrepareRunErrorCode.MissingSequencePath;
            }

            if (!Directory.Exists(Path.GetDirectoryName(rawFilePath)))
            {
                return PrepareRunErrorCode.MissingRawFilePath;
            }

            //need to check for existing raw file because Brimerel.Foundation.IO.OpenFlag.Create doesn't
            if (File.Exists(rawFilePath))
            {
                return PrepareRunErrorCode.RawFileAlreadyExists;
            }

            // From here on, an early return leaves this raw file object open. Initialize releases
            // it through its own Finalize call on the failure path.
            m_rawFile = new RawFileWrapper();

            if (!m_rawFile.Open(rawFilePath, OpenFlag.Create))
            {
                return PrepareRunErrorCode.CouldNotCreateRawFile;
            }

            // The != operator compares strings exactly and case-sensitively, so a path naming the
            // same file with different casing or form still yields WrongRawFileName.
            if (m_rawFile.FileName != rawFilePath)
            {
                return PrepareRunErrorCode.WrongRawFileName;
            }

            ISequence sequence = new SequenceWrapper();
            if (!sequence.Open(sequencePath, OpenFlag.CreateUnique))
            {
                return PrepareRunErrorCode.CouldNotCreateSequence;
            }

            if (string.IsNullOrEmpty(sequence.FileName))
            {
                return PrepareRunErrorCode.EmptySequencePath;
            }

            // The completed name is read back and stored so that Finalize and SaveAndClose delete
            // exactly the file that was written, not the requested path.
            m_sequencePath = sequence.FileName;

            ISequenceRow row = new SequenceRowWrapper();
            // The row points at the simulation file as its raw file and at the folder of the
            // requested sequence path, not at the completed file name.
            row.RawFile = simFileName;
            row.InstrumentMethodFile = methodPath;
            row.Path = Path.GetDirectoryName(sequencePath);
            sequence.AddRow(row);

            if (!sequence.Save())
            {
                sequence.Close();
                return PrepareRunErrorCode.CouldNotCreateSequence;
            }

            sequence.Close();
            sequence.Dispose();

            // The same row object is pushed into the raw file only after the sequence has been
            // saved and closed. The method file follows with empty string arrays, and the raw file
            // is saved last.
            if (!m_rawFile.UpdateSequenceRow(row))
            {
                return PrepareRunErrorCode.CouldNotUpdateRawFileSequence;
            }

            if (!m_rawFile.StoreMethod(methodPath, new string[0], new string[0]))
            {
                return PrepareRunErrorCode.CouldNotUpdateRawFileMethod;
            }

            if (!m_rawFile.Save(true))
            {
                return PrepareRunErrorCode.CouldNotSaveRawFile;
            }

            return PrepareRunErrorCode.OK;
        }

        /// <summary>
        /// Follows the same steps as the four-argument overload but without a raw file. Unlike that
        /// overload, an empty FileName is not rejected and is stored as the sequence path.
        /// </summary>
        private PrepareRunErrorCode InitializeInternal(string sequencePath, string methodPath, string simFileName)
        {
            //release file handles on error, if any were allocated
            Finalize();

            if (!File.Exists(methodPath))
            {
                return PrepareRunErrorCode.MissingMethodFile;
            }

            if (!Directory.Exists(Path.GetDirectoryName(sequencePath)))
            {
                return PrepareRunErrorCode.MissingSequencePath;
            }

            ISequence sequence = new SequenceWrapper();
            if (!sequence.Open(sequencePath, OpenFlag.CreateUnique))
            {
                return PrepareRunErrorCode.CouldNotCreateSequence;
            }

            m_sequencePath = sequence.FileName;

            ISequenceRow row = new SequenceRowWrapper();
            row.RawFile = simFileName;
            row.InstrumentMethodFile = methodPath;
            row.Path = Path.GetDirectoryName(sequencePath);
            sequence.AddRow(row);

            if (!sequence.Save())
            {
                sequence.Close();
                return PrepareRunErrorCode.CouldNotCreateSequence;
            }

            sequence.Close();
            sequence.Dispose();

            return PrepareRunErrorCode.OK;
        }

        public string SequencePath
        {
            get { return m_sequencePath; }
        }

        public bool Refresh()
        {
            // Returns false when no raw file is held, e.g. after a sequence-only initialization or
            // after SaveAndClose or Finalize.
            bool retVal = false;
            if (m_rawFile != null)
            {
                retVal = m_rawFile.RefreshViewOfFile();
            }

            return retVal;
        }

        public bool SaveAndClose()
        {
            if (m_rawFile != null)
            {
                // this force saving all the changes made to the RAW file object 
                m_rawFile.ShouldSaveChanges = true;
                // The result of Save is not checked; SaveAndClose returns true whatever happens to
                // the raw file.
                m_rawFile.Save(false);

                m_rawFile.Close();
                m_rawFile.Dispose();
                m_rawFile = null;
            }

            // delete the temp sequence object
            if (File.Exists(m_sequencePath))
            {
                // File.Exists gives false for a null or empty path, so this delete is skipped
                // before any initialization and once the path has been cleared.
                File.Delete(m_sequencePath);
                m_sequencePath = string.Empty;
            }

            return true;
        }

        public bool Finalize()
        {
            if (m_rawFile != null)
            {
                // Close is called only while the file is open, but Dispose always runs, so a raw
                // file whose Open failed is still disposed without being closed.
                if (m_rawFile.IsOpen)
                {
                    m_rawFile.Close();
                }
                m_rawFile.Dispose();
                m_rawFile = null;
            }

            // delete the temp sequence object
            if (File.Exists(m_sequencePath))
            {
                File.Delete(m_sequencePath);
                m_sequencePath = string.Empty;
            }

            return true;
        }
        #endregion
    }
}
