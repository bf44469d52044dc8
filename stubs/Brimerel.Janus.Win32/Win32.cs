// Stand-in for the maker's Win32 interop library (Brimerel.Janus.Win32): the structured-storage
// interfaces, flags and the two OLE32 entry points that 023's compound-file code calls. ole32 does
// not exist here, so compound files are handed on to the OpenMcdf package.
using System;
using System.Runtime.InteropServices;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace Brimerel.Janus.Win32
{
    [Flags]
    public enum StgMode
    {
        Direct = 0x0,
        Read = 0x0,
        Write = 0x1,
        ReadWrite = 0x2,
        ShareExclusive = 0x10,
        Create = 0x1000,
    }

    [Flags]
    public enum StgCommit
    {
        Default = 0,
    }

    public enum StgMove
    {
        Move = 0,
        Copy = 1,
    }

    public enum StatFlag
    {
        Default = 0,
        NoName = 1,
    }

    public enum StgType
    {
        Storage = 1,
        Stream = 2,
    }

    public enum StreamSeek
    {
        Set = 0,
        Current = 1,
        End = 2,
    }

    public enum LockType
    {
        Write = 1,
        Exclusive = 2,
        OnlyOnce = 4,
    }

    public static class WinError
    {
        public const int S_OK = 0;
        public const int S_FALSE = 1;
    }

    public interface IStream
    {
        int Read(ArrayWithOffset pv, int cb);
        int Write(ArrayWithOffset pv, int cb);
        long Seek(long dlibMove, StreamSeek dwOrigin);
        void SetSize(long libNewSize);
        long CopyTo(IStream pstm, long cb, out long pcbRead);
        void Commit(StgCommit grfCommitFlags);
        void Revert();
        void LockRegion(long libOffset, long cb, LockType dwLockType);
        void UnlockRegion(long libOffset, long cb, LockType dwLockType);
        void Stat(out STATSTG pstatstg, StatFlag grfStatFlag);
        IStream Clone();
    }

    public interface IEnumSTATSTG
    {
        int Next(int celt, STATSTG[] rgelt, out int pceltFetched);
        int Skip(int celt);
        void Reset();
        IEnumSTATSTG Clone();
    }

    public interface IStorage
    {
        IStream CreateStream(string pwcsName, StgMode grfMode, int reserved1, int reserved2);
        IStream OpenStream(string pwcsName, IntPtr reserved1, StgMode grfMode, int reserved2);
        IStorage CreateStorage(string pwcsName, StgMode grfMode, int reserved1, int reserved2);
        IStorage OpenStorage(string pwcsName, IStorage pstgPriority, StgMode grfMode, IntPtr snbExclude, int reserved);
        void CopyTo(int ciidExclude, ref Guid rgiidExclude, IntPtr snbExclude, IStorage pstgDest);
        void MoveElementsTo(string pwcsName, IStorage pstgDest, string pwcsNewName, StgMove grfFlags);
        void Commit(StgCommit grfCommitFlags);
        void Revert();
        IEnumSTATSTG EnumElements(int reserved1, IntPtr reserved2, int reserved3);
        void DestroyElement(string pwcsName);
        void RenameElement(string pwcsOldName, string pwcsNewName);
        void SetElementTimes(string pwcsName, ref FILETIME pctime, ref FILETIME patime, ref FILETIME pmtime);
        void SetClass(ref Guid clsid);
        void SetStateBits(int grfStateBits, int grfMask);
        void Stat(out STATSTG pstatstg, StatFlag grfStatFlag);
    }

    /// <summary>The compound-file entry points of ole32, on OpenMcdf.</summary>
    public static class OLE32
    {
        /// <summary>
        /// Unlike ole32's StgCreateDocfile, which makes a temporary file when the name is null and
        /// fails on an existing file unless Create is set, this stub passes the name to OpenMcdf's
        /// RootStorage.Create with no mode flags, always in version 3 format; grfMode reaches only
        /// McdfStorage.
        /// </summary>
        public static IStorage StgCreateDocfile(string pwcsName, StgMode grfMode, int reserved)
        {
            OpenMcdf.RootStorage root = OpenMcdf.RootStorage.Create(pwcsName, OpenMcdf.Version.V3, OpenMcdf.StorageModeFlags.None);
            return new McdfStorage(root, root, grfMode, System.IO.Path.GetFileName(pwcsName));
        }

        /// <summary>
        /// pstgPriority and snbExclude are ignored here, whereas ole32 opens from a priority
        /// storage when one is given and leaves out the elements that snbExclude names.
        /// </summary>
        public static IStorage StgOpenStorage(string pwcsName, IntPtr pstgPriority, StgMode grfMode, IntPtr snbExclude, int reserved)
        {
            System.IO.FileAccess access = McdfStorage.Access(grfMode);
            OpenMcdf.RootStorage root = OpenMcdf.RootStorage.Open(pwcsName, System.IO.FileMode.Open, access, OpenMcdf.StorageModeFlags.None);
            return new McdfStorage(root, root, grfMode, System.IO.Path.GetFileName(pwcsName));
        }
    }
}
