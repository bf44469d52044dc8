/*
 * Adapts a managed Storage to the COM IStorage interface. Creating, opening, deleting and renaming
 * elements and committing are forwarded to the wrapped Storage, with each child returned in a new
 * COMStorage or COMStream. The remaining interface members throw NotImplementedException. Dispose
 * disposes the wrapped Storage once, and every forwarding member afterwards throws
 * ObjectDisposedException.
 */
using System;
using System.IO;
using Brimerel.Janus.Win32;

namespace Brimerel.Janus.IO
{

  // Class to wrap a Storage and make it accessible from COM
  public class COMStorage : IStorage, IDisposable
  {
    /// <summary>
    /// Null marks the disposed state, which IsDisposed tests.
    /// </summary>
    Storage m_storage;

    public COMStorage(Storage storage)
    {
      if (storage == null)
        throw new ArgumentNullException("stream");
      m_storage = storage;
    }

    ~COMStorage()
    {
      Dispose(false);
    }

    #region Private Fields
    #endregion

    #region Properties
    public bool IsDisposed
    {
      get { return m_storage == null; }
    }
    #endregion

    #region Methods
    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only an explicit Dispose releases the wrapped Storage; when called from the finalizer with
    /// false, nothing happens.
    /// </summary>
    protected void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (!IsDisposed)
        {
          m_storage.Dispose();
          m_storage = null;
        }
      }
    }

    FileAccess GetFileAccess(StgMode mode)
    {
      // Keeps only the low four bits, which hold the access mode, so share and create flags are
      // ignored; e.g. ReadWrite | ShareExclusive becomes ReadWrite. Direct maps to Read, the
      // inverse of how CompoundFile maps Read access.
      mode &= (StgMode)0xF;
      switch (mode)
      {
        case StgMode.Direct:
          return FileAccess.Read;
        case StgMode.Write:
          return FileAccess.Write;
        case StgMode.ReadWrite:
          return FileAccess.ReadWrite;
        default:
          throw new ArgumentException("Unknown StgMode.");
      }
    }
    #endregion

    #region IStorage Members

    public IStream CreateStream(string pwcsName, StgMode grfMode, int reserved1, int reserved2)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      // grfMode is not consulted; the new stream gets whatever mode the wrapped Storage's
      // CreateStream uses.
      return new COMStream(m_storage.CreateStream(pwcsName));
    }

    public IStream OpenStream(string pwcsName, IntPtr reserved1, StgMode grfMode, int reserved2)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      FileAccess access = GetFileAccess(grfMode);
      return new COMStream(m_storage.OpenStream(pwcsName, access));
    }

    public IStorage CreateStorage(string pwcsName, StgMode grfMode, int reserved1, int reserved2)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      return new COMStorage(m_storage.CreateStorage(pwcsName));
    }

    public IStorage OpenStorage(string pwcsName, IStorage pstgPriority, StgMode grfMode, IntPtr snbExclude, int reserved)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      FileAccess access = GetFileAccess(grfMode);
      return new COMStorage(m_storage.OpenStorage(pwcsName, access));
    }

    public void CopyTo(int ciidExclude, ref Guid rgiidExclude, IntPtr snbExclude, IStorage pstgDest)
    {
      throw new NotImplementedException();
    }

    public void MoveElementsTo(string pwcsName, IStorage pstgDest, string pwcsNewName, StgMove grfFlags)
    {
      throw new NotImplementedException();
    }

    public void Commit(StgCommit grfCommitFlags)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      // The commit flags are ignored; any commit becomes a Flush of the wrapped storage.
      m_storage.Flush();
    }

    public void Revert()
    {
      throw new NotImplementedException();
    }

    public IEnumSTATSTG EnumElements(int reserved1, IntPtr reserved2, int reserved3)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      throw new NotImplementedException();
    }

    public void DestroyElement(string pwcsName)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      m_storage.Delete(pwcsName);
    }

    public void RenameElement(string pwcsOldName, string pwcsNewName)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      m_storage.Rename(pwcsOldName, pwcsNewName);
    }

    public void SetElementTimes(string pwcsName, ref System.Runtime.InteropServices.ComTypes.FILETIME pctime, ref System.Runtime.InteropServices.ComTypes.FILETIME patime, ref System.Runtime.InteropServices.ComTypes.FILETIME pmtime)
    {
      throw new NotImplementedException();
    }

    public void SetClass(ref Guid clsid)
    {
      throw new NotImplementedException();
    }

    public void SetStateBits(int grfStateBits, int grfMask)
    {
      throw new NotImplementedException();
    }

    public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, StatFlag grfStatFlag)
    {
      throw new NotImplementedException();
    }

    #endregion
  }
}
