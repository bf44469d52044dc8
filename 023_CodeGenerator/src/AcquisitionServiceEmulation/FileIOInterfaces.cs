/*
 * Declares the file-IO library's surface for the acquisition emulation: open flags, the outcome
 * codes of preparing a run, raw files, sequence files with their rows, and a proxy that prepares,
 * refreshes and closes the files of one run. IFileIOProxy.Initialize takes the sequence, raw file,
 * method and simulation file paths and reports the result as a PrepareRunErrorCode. The raw file,
 * sequence and row types are IDisposable, so holders can release them with using blocks as well as
 * through Close.
 */
using System;

namespace AcquisitionServiceEmulation
{
    /// <summary>How a raw or sequence file is opened; the values match the file-IO library's own OpenFlag.</summary>
    public enum OpenFlag
    {
        Read = 0,
        Create = 1,
        CreateUnique = 2,
    }

    /// <summary>The outcome of preparing the files of a run.</summary>
    public enum PrepareRunErrorCode
    {
        /// <summary>
        /// OK is 0, so default(PrepareRunErrorCode) and an uninitialized field both read as
        /// success. The other members are numbered on from it, NotExecutedYet = 1 up to
        /// PrepareRunCommandFailed = 13. Inserting a member shifts every later number, which
        /// matters wherever the codes are stored or compared as integers.
        /// </summary>
        OK = 0,
        NotExecutedYet,
        MissingMethodFile,
        MissingSequencePath,
        MissingRawFilePath,
        RawFileAlreadyExists,
        CouldNotCreateRawFile,
        WrongRawFileName,
        CouldNotCreateSequence,
        EmptySequencePath,
        CouldNotUpdateRawFileSequence,
        CouldNotUpdateRawFileMethod,
        CouldNotSaveRawFile,
        PrepareRunCommandFailed,
    }

    /// <summary>A raw file of the file-IO library.</summary>
    public interface IRawFile : IDisposable
    {
        /// <summary>
        /// Write-only: holders can set whether changes are kept but cannot read the setting back.
        /// </summary>
        bool ShouldSaveChanges { set; }
        string FileName { get; }
        bool IsOpen { get; }
        bool Open(string name, OpenFlag flag);
        bool RefreshViewOfFile();
        bool Save(bool inAcquisition);
        bool StoreMethod(string methodFilename, string[] descriptions, string[] storageNames);
        bool UpdateSequenceRow(ISequenceRow row);
        /// <summary>
        /// Close sits beside Dispose from IDisposable, so a raw file can be closed and still be
        /// disposed afterwards.
        /// </summary>
        void Close();
    }

    /// <summary>A sequence file of the file-IO library.</summary>
    public interface ISequence : IDisposable
    {
        int ColumnConfiguration { get; set; }
        /// <summary>
        /// ErrorCode and ErrorMessage are read next to IsError. The operations below report success
        /// as bool, so these properties are where a failure's details are found.
        /// </summary>
        int ErrorCode { get; }
        string ErrorMessage { get; }
        string FileName { get; }
        bool IsError { get; }
        int RowCount { get; }
        string TrayConfiguration { get; set; }
        int AddRow(ISequenceRow row);
        void Close();
        bool DeleteRow(int index);
        /// <summary>
        /// Column widths and type-to-column positions are 16-bit, so widths and positions passed in
        /// must fit in Int16.
        /// </summary>
        Int16 GetColumnWidth(int index);
        ISequenceRow GetRow(int index);
        Int16 GetTypeToColumnPosition(int index);
        string GetUserColumnLabel(int index);
        bool InsertRow(int index, ISequenceRow row);
        bool Open(string name, OpenFlag flag);
        bool RemoveAll();
        bool Save();
        bool SetColumnWidth(int index, Int16 width);
        bool SetTypeToColumnPosition(int index, Int16 position);
        bool SetUserColumnLabel(int index, string label);
        bool UpdateRow(int index, ISequenceRow row);
    }

    /// <summary>A row of a sequence.</summary>
    public interface ISequenceRow : IDisposable
    {
        /// <summary>
        /// Besides the typed fields, a row exposes ReflectedObject as a plain object that is read
        /// and set as it stands.
        /// </summary>
        object ReflectedObject { get; set; }
        string Barcode { get; set; }
        string CalibrationFile { get; set; }
        string CalibrationLevel { get; set; }
        string Comment { get; set; }
        double DilutionFactor { get; set; }
        double InjectionVolume { get; set; }
        string InstrumentMethodFile { get; set; }
        double ISTDAmount { get; set; }
        string Path { get; set; }
        string ProcessingMethodFile { get; set; }
        string RawFile { get; set; }
        int Revision { get; set; }
        int RowNumber { get; set; }
        string SampleId { get; set; }
        string SampleName { get; set; }
        double SampleVolume { get; set; }
        double SampleWeight { get; set; }
        string Vial { get; set; }
        /// <summary>
        /// User text columns are reached by index and not by fixed properties. SetUserText reports
        /// through its bool whether the text was accepted.
        /// </summary>
        string GetUserText(int index);
        bool SetUserText(int index, string text);
    }
}

namespace AcquisitionServiceEmulation.FileIOAccess
{
    /// <summary>Prepares, refreshes and closes the raw and sequence files of a run.</summary>
    public interface IFileIOProxy
    {
        /// <summary>
        /// Returns a code and not a bool, so callers can tell which step of preparing the run
        /// failed.
        /// </summary>
        PrepareRunErrorCode Initialize(string sequencePath, string rawFilePath, string methodPath, string simFileName);
        string SequencePath { get; }
        bool Refresh();
        bool SaveAndClose();
        bool Finalize();
    }
}
