using System;

namespace AcquisitionServiceEmulation.FileIO
{
    /// <summary>
    /// Class to wrap Thermofisher.Foundation.IO.SequenceRow class. Implements ISequenceRow. The
    /// driver uses the COM object through this interface.
    /// </summary>
    internal class SequenceRowWrapper : ReflectionBase, ISequenceRow
    {
        /// <summary>
        /// SequenceRow object constructor
        /// </summary>
        internal SequenceRowWrapper()
        {
            // This creates a fresh row object. The ReflectedObject setter can later replace it
            // with one obtained elsewhere.
            m_reflectedType = m_reflectedAssembly.GetType("BrimerelFisher.Foundation.IO.SequenceRow");
            m_reflectedObject = Activator.CreateInstance(m_reflectedType);
        }

        /// <summary>
        /// The wrapped SequenceRow COM object.
        /// </summary>
        public object ReflectedObject
        {
            // The object is exposed so RawFileWrapper.UpdateSequenceRow can hand the library
            // object itself to the raw file.
            get
            {
                return m_reflectedObject;
            }
            set
            {
                // The old object is replaced without being disposed. Dispose then handles only the
                // object held at that time.
                m_reflectedObject = value;
            }
        }

        /// <summary>
        /// The raw file barcode
        /// </summary>
        public string Barcode
        {
            get
            {
                // String getters concatenate with an empty string, so a null property comes back
                // as "" and never as null.
                return String.Empty + ExecuteGetProperty(m_reflectedObject, "Barcode");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "Barcode", value);
            }
        }

        /// <summary>
        /// Fully qualified path to the file containing Quan calibration data
        /// </summary>
        public string CalibrationFile
        {
            get
            {
                return String.Empty + ExecuteGetProperty(m_reflectedObject, "CalibrationFile");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "CalibrationFile", value);
            }
        }

        /// <summary>
        /// Label name for the level in Quan calibration data
        /// </summary>
        public string CalibrationLevel
        {
            get
            {
                return String.Empty + ExecuteGetProperty(m_reflectedObject, "CalibrationLevel");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "CalibrationLevel", value);
            }
        }

        /// <summary>
        /// The raw file comment
        /// </summary>
        public string Comment
        {
            get
            {
                return String.Empty + ExecuteGetProperty(m_reflectedObject, "Comment");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "Comment", value);
            }
        }

        /// <summary>
        /// Dilution factor for Quan samples
        /// </summary>
        public double DilutionFactor
        {
            get
            {
                // Numeric getters unbox directly, so the library must return a boxed double. A
                // null value throws NullReferenceException, and any other numeric type throws
                // InvalidCastException.
                return (double)ExecuteGetProperty(m_reflectedObject, "DilutionFactor");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "DilutionFactor", value);
            }
        }        
        
        /// <summary>
        /// Amount injected to run. Used in Quan analysis results.
        /// </summary>
        public double InjectionVolume
        {
            get
            {
                // The unboxing rule of DilutionFactor applies: the value must be a boxed double.
                return (double)ExecuteGetProperty(m_reflectedObject, "InjectionVolume");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "InjectionVolume", value);
            }
        }

        /// <summary>
        /// Filename of the instrument method associated with the sample.
        /// </summary>
        public string InstrumentMethodFile
        {
            get
            {
                return String.Empty + ExecuteGetProperty(m_reflectedObject, "InstrumentMethodFile");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "InstrumentMethodFile", value);
            }
        }

        /// <summary>
        /// Amount of ISTD in the sample.
        /// </summary>
        public double ISTDAmount
        {
            get
            {
                // The unboxing rule of DilutionFactor applies: the value must be a boxed double.
                return (double)ExecuteGetProperty(m_reflectedObject, "ISTDAmount");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "ISTDAmount", value);
            }
        }

        /// <summary>
        /// Folder path of where the raw file resides.
        /// </summary>
        public string Path
        {
            get
            {
                return String.Empty + ExecuteGetProperty(m_reflectedObject, "Path");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "Path", value);
            }
        }

        /// <summary>
        /// Name of processing method file.
        /// </summary>
        public string ProcessingMethodFile
        {
            get
            {
                return String.Empty + ExecuteGetProperty(m_reflectedObject, "ProcessingMethodFile");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "ProcessingMethodFile", value);
            }
        }

        /// <summary>
        /// Name of the raw file in the row.
        /// </summary>
        public string RawFile
        {
            get
            {
                return String.Empty + ExecuteGetProperty(m_reflectedObject, "RawFile");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "RawFile", value);
            }
        }

        /// <summary>
        /// Revision number of the current raw file
        /// </summary>
        public int Revision
        {
            get
            {
                // The value is unboxed as int, so a boxed short or long from the library throws
                // InvalidCastException.
                return (int)ExecuteGetProperty(m_reflectedObject, "Revision");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "Revision", value);
            }
        }

        /// <summary>
        /// Number assigned to this row.
        /// </summary>
        public int RowNumber
        {
            get
            {
                // The value is unboxed as int, with the same rule as Revision.
                return (int)ExecuteGetProperty(m_reflectedObject, "RowNumber");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "RowNumber", value);
            }
        }

        /// <summary>
        /// Unique identifier for the sample in the row.
        /// </summary>
        public string SampleId
        {
            get
            {
                return String.Empty + ExecuteGetProperty(m_reflectedObject, "SampleId");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "SampleId", value);
            }
        }

        /// <summary>
        /// User assigned name of the sample in the row.
        /// </summary>
        public string SampleName
        {
            get
            {
                return String.Empty + ExecuteGetProperty(m_reflectedObject, "SampleName");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "SampleName", value);
            }
        }

        /// <summary>
        /// Amount of sample in volume units.
        /// </summary>
        public double SampleVolume
        {
            get
            {
                // The unboxing rule of DilutionFactor applies: the value must be a boxed double.
                return (double)ExecuteGetProperty(m_reflectedObject, "SampleVolume");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "SampleVolume", value);
            }
        }

        /// <summary>
        /// Amount of sample in weight units.
        /// </summary>
        public double SampleWeight
        {
            get
            {
                // The unboxing rule of DilutionFactor applies: the value must be a boxed double.
                return (double)ExecuteGetProperty(m_reflectedObject, "SampleWeight");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "SampleWeight", value);
            }
        }

        /// <summary>
        /// Location of sample on the autosampler tray.
        /// </summary>
        public string Vial
        {
            get
            {
                return String.Empty + ExecuteGetProperty(m_reflectedObject, "Vial");
            }
            set
            {
                ExecuteSetProperty(m_reflectedObject, "Vial", value);
            }
        }

        /// <summary>
        /// Gets the user defined text.
        /// </summary>
        /// <param name="index">The index, 0 based.</param>
        /// <returns>The user text at the specified location.</returns>
        public string GetUserText(int index)
        {
            // The index is passed unchecked, so any range rule is the library's. A null result
            // comes back as an empty string.
            object[] param = new object[] { index };
            return String.Empty + ExecuteFunction(m_reflectedObject, "GetUserText", param);
        }

        /// <summary>
        /// Sets the user text at the specified index location.
        /// </summary>
        /// <param name="index">The index, 0 based.</param>
        /// <param name="text">The text to store.</param>
        /// <returns>True if operation succeeds.</returns>
        public bool SetUserText(int index, string text)
        {
            object[] param = new object[] { index, text };
            // Success is reported only when the library returns true or 1. A null result reads as
            // false.
            object returnValue = String.Empty + ExecuteFunction(m_reflectedObject, "SetUserText", param);
            return GetBooleanFromComValue(returnValue);
        }
    }
}
