/*
 * Wraps OLE structured-storage files as the managed Storage and Stream types. The static
 * CompoundFile class creates or opens a root storage through OLE32, copies a whole file to or from
 * a memory storage, and releases COM objects. CompoundFileStorage forwards element creation,
 * opening, deletion, renaming, commit and enumeration to an IStorage, wrapping each child in a new
 * CompoundFileStorage or CompoundFileStream. Both wrapper classes read their access rights once
 * from Stat when built, open everything with exclusive sharing, and release their COM interface
 * through CompoundFile.Release when disposed. After disposal, most of their members throw
 * ObjectDisposedException.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Brimerel.Janus.Win32;
using IStream = Brimerel.Janus.Win32.IStream;
using IEnumSTATSTG = Brimerel.Janus.Win32.IEnumSTATSTG;

namespace Brimerel.Janus.IO
{
  public static class CompoundFile
  {
    public static CompoundFileStorage Create(string path)
    {
      // The Create flag replaces any existing file at the path; the root is opened for read and
      // write with exclusive sharing.
      IStorage storage = OLE32.StgCreateDocfile(path,
          StgMode.ReadWrite | StgMode.ShareExclusive | StgMode.Create, 0);

      return new CompoundFileStorage(storage);
    }

    public static CompoundFileStorage Open(string path, FileAccess access)
    {
      StgMode dwMode;
      // Read maps to Direct, the value that the CompoundFileStorage constructor later reads back
      // as read-only access. Any other FileAccess value throws before OLE32 is called.
      switch (access)
      {
        case FileAccess.Read:
          dwMode = StgMode.Direct;
          break;
        case FileAccess.Write:
          dwMode = StgMode.Write;
          break;
        case FileAccess.ReadWrite:
          dwMode = StgMode.ReadWrite;
          break;
        default:
          throw new ArgumentException("Unknown file access.");
      }
      dwMode |= StgMode.ShareExclusive;

      IStorage storage = OLE32.StgOpenStorage(path, IntPtr.Zero, dwMode, IntPtr.Zero, 0);

      return new CompoundFileStorage(storage);
    }

    public static CompoundFileStorage OpenRead(string path)
    {
      return Open(path, FileAccess.Read);
    }

    public static MemoryStorage ReadAll(string path)
    {
      MemoryStorage memStorage = new MemoryStorage(null);

      // The file is opened read-only and closed by the using block once its contents are copied,
      // so the returned memory copy no longer depends on the file.
      using (CompoundFileStorage storage = OpenRead(path))
      {
        storage.CopyTo(memStorage);
      }


      return memStorage;
    }

    /// <summary>Releases a COM object; a managed storage object that stands for one is disposed.</summary>
    internal static void Release(object comObject)
    {
      // A COM object has its runtime wrapper's reference count decremented; an object that is
      // neither a COM object nor IDisposable is left untouched.
      if (Marshal.IsComObject(comObject))
        Marshal.ReleaseComObject(comObject);
      else if (comObject is IDisposable)
        ((IDisposable)comObject).Dispose();
    }

    public static void WriteAll(string path, Storage contents)
    {
      // Create replaces any existing file, and the using block releases the root storage after the
      // copy.
      using (CompoundFileStorage storage = Create(path))
      {
        contents.CopyTo(storage);
      }
    }
  }

  public class CompoundFileStorage : Storage
  {
    /// <summary>
    /// The pointer must reference an object exposing IStorage. Otherwise the as cast yields null
    /// and the Stat call in the other constructor throws NullReferenceException.
    /// </summary>
    public CompoundFileStorage(IntPtr storage)
        : this(Marshal.GetObjectForIUnknown(storage) as IStorage)
    {
    }

    public CompoundFileStorage(IStorage storage)
    {
      BaseStorage = storage;

      System.Runtime.InteropServices.ComTypes.STATSTG sstg;
      // NoName skips fetching the element name, since only grfMode is used. Masking with 0xF keeps
      // the access bits: ReadWrite | ShareExclusive gives ReadWrite, so both CanRead and CanWrite
      // are true, while Write gives only CanWrite.
      BaseStorage.Stat(out sstg, StatFlag.NoName);
      StgMode access = (StgMode)(sstg.grfMode & 0xF);
      CanRead = ((access == StgMode.Direct) || (access == StgMode.ReadWrite));
      CanWrite = ((access == StgMode.Write) || (access == StgMode.ReadWrite));
    }

    ~CompoundFileStorage()
    {
      Dispose(false);
    }

    #region Private Fields

    #endregion

    private class Enumerator : System.Collections.Generic.IEnumerator<StorageInfo>
    {
      public Enumerator(IStorage storage)
      {
        // The COM enumerator is obtained when the Enumerator is built; Current stays null until
        // the first successful MoveNext.
        m_enumStat = storage.EnumElements(0, IntPtr.Zero, 0);
        m_info = null;
      }

      public StorageInfo Current
      {
        get
        {
          if (m_info == null)
            throw new InvalidOperationException();

          return m_info;
        }
      }

      public bool MoveNext()
      {
        System.Runtime.InteropServices.ComTypes.STATSTG[] statStg = new System.Runtime.InteropServices.ComTypes.STATSTG[1];
        bool validElement = false;
        int elementsFetched;
        // Fetches one entry at a time, skipping entries that are neither a storage nor a stream
        // and any with a null name. The loop stops at the first result other than S_OK, which ends
        // the enumeration.
        while (m_enumStat.Next(1, statStg, out elementsFetched) == WinError.S_OK)
        {
          if ((statStg[0].type == (int)StgType.Storage) ||
              (statStg[0].type == (int)StgType.Stream))
          {
            if (statStg[0].pwcsName != null)
            {
              validElement = true;
              break;
            }
          }
        }

        // At the end Current is cleared, so reading it afterwards throws
        // InvalidOperationException.
        if (!validElement)
          m_info = null;
        else
        {
          StorageType type;
          switch ((StgType)statStg[0].type)
          {
            case StgType.Storage:
              type = StorageType.Storage;
              break;
            case StgType.Stream:
              type = StorageType.Stream;
              break;
            default:
              // Not reached, since the loop above accepts only the two element types handled here.
              throw new Exception();
          }
          m_info = new StorageInfo(statStg[0].pwcsName, type);
        }

        return validElement;
      }

      public void Reset()
      {
        // Rewinds the COM enumerator and clears Current, so MoveNext must be called again before
        // Current is read.
        m_enumStat.Reset();
        m_info = null;
      }

      #region Private Fields

      IEnumSTATSTG m_enumStat;
      StorageInfo m_info;

      #endregion

      #region IEnumerator Members

      object System.Collections.IEnumerator.Current
      {
        get { return Current; }
      }

      #endregion

      #region IDisposable Members

      public void Dispose()
      {
        if (m_enumStat != null)
        {
          // The enumerator is released once and the field cleared, so repeated Dispose calls do
          // nothing.
          CompoundFile.Release(m_enumStat);
          m_enumStat = null;
        }
      }

      #endregion
    }

    #region Properties

    public IStorage BaseStorage { get; private set; }

    public override bool IsDisposed
    {
      get { return BaseStorage == null; }
    }
    #endregion

    #region Methods

    public override Storage CreateStorage(string name)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      // The new child is always opened for read and write with exclusive sharing, and the Create
      // flag replaces an existing element of the same name.
      IStorage storage = BaseStorage.CreateStorage(
          name,
          StgMode.ReadWrite | StgMode.ShareExclusive | StgMode.Create,
          0, 0);

      return new CompoundFileStorage(storage);
    }

    public override Stream CreateStream(string name)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      IStream stream = BaseStorage.CreateStream(
          name,
          StgMode.ReadWrite | StgMode.ShareExclusive | StgMode.Create,
          0, 0);

      return new CompoundFileStream(stream);
    }

    public override Storage OpenStorage(string name, FileAccess access)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      StgMode dwMode = GetStgMode(access);

      // Passing null for the priority storage and no exclusion list opens the element by name
      // alone.
      IStorage storage = BaseStorage.OpenStorage(
          name,
          null,
          dwMode,
          IntPtr.Zero, 0);

      return new CompoundFileStorage(storage);
    }

    public override Stream OpenStream(string name, FileAccess access)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      StgMode dwMode = GetStgMode(access);

      IStream stream = BaseStorage.OpenStream(
          name,
          IntPtr.Zero,
          dwMode,
          0);

      return new CompoundFileStream(stream);
    }

    public override void Flush()
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      BaseStorage.Commit(StgCommit.Default);
    }

    public override void Delete(string name)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      BaseStorage.DestroyElement(name);
    }

    public override void Rename(string oldName, string newName)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      BaseStorage.RenameElement(oldName, newName);
    }

    public override System.Collections.Generic.IEnumerator<StorageInfo> GetEnumerator()
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      return new Enumerator(BaseStorage);
    }
    #endregion

    #region IDisposable Members

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (!IsDisposed)
        {
          // Only explicit disposal releases the COM storage; the finalizer path, with disposing
          // false, does nothing.
          CompoundFile.Release(BaseStorage);
          BaseStorage = null;
        }
      }
    }
    #endregion

    /// <summary>
    /// Uses the same mapping as CompoundFile.Open and always adds exclusive sharing; e.g. Write
    /// becomes Write | ShareExclusive.
    /// </summary>
    private StgMode GetStgMode(FileAccess access)
    {
      StgMode dwMode;
      switch (access)
      {
        case FileAccess.Read:
          dwMode = StgMode.Direct;
          break;
        case FileAccess.Write:
          dwMode = StgMode.Write;
          break;
        case FileAccess.ReadWrite:
          dwMode = StgMode.ReadWrite;
          break;
        default:
          throw new ArgumentException("Unknown file access.");
      }

      return (dwMode | StgMode.ShareExclusive);
    }
  }

  public class CompoundFileStream : Stream
  {
    public CompoundFileStream(IntPtr stream)
        : this(Marshal.GetObjectForIUnknown(stream) as IStream)
    {
    }

    /// <summary>
    /// Access is read once from Stat and kept in readonly fields, so CanRead and CanWrite do not
    /// change for the life of this object.
    /// </summary>
    public CompoundFileStream(IStream stream)
    {
      BaseStream = stream;

      System.Runtime.InteropServices.ComTypes.STATSTG sstg;
      BaseStream.Stat(out sstg, StatFlag.NoName);
      StgMode access = (StgMode)(sstg.grfMode & 0xF);
      m_canRead = ((access == StgMode.Direct) || (access == StgMode.ReadWrite));
      m_canWrite = ((access == StgMode.Write) || (access == StgMode.ReadWrite));
    }

    #region Private Fields

    readonly bool m_canRead;
    readonly bool m_canWrite;
    #endregion

    #region Properties
    public IStream BaseStream { get; private set; }
    public bool IsDisposed
    {
      get { return BaseStream == null; }
    }
    #endregion

    #region Stream Members

    public override bool CanRead
    {
      get
      {
        if (IsDisposed)
          throw new ObjectDisposedException(null);

        return m_canRead;
      }
    }

    public override bool CanWrite
    {
      get
      {
        if (IsDisposed)
          throw new ObjectDisposedException(null);

        return m_canWrite;
      }
    }

    public override bool CanSeek
    {
      // Reports seeking as available even after disposal, unlike the other properties of this
      // class.
      get { return true; }
    }

    public override long Length
    {
      get
      {
        if (IsDisposed)
          throw new ObjectDisposedException(null);

        System.Runtime.InteropServices.ComTypes.STATSTG sstg;
        BaseStream.Stat(out sstg, StatFlag.NoName);
        // Each read makes a fresh Stat call, so the length reflects writes and SetLength calls
        // made through this stream.
        return sstg.cbSize;
      }
    }

    public override long Position
    {
      get
      {
        if (IsDisposed)
          throw new ObjectDisposedException(null);

        // A zero move from the current point returns the position without changing it.
        return BaseStream.Seek(0, StreamSeek.Current);
      }
      set
      {
        if (IsDisposed)
          throw new ObjectDisposedException(null);

        BaseStream.Seek(value, StreamSeek.Set);
      }
    }


    public override int Read(byte[] buffer, int offset, int count)
    {
      if (buffer == null)
        throw new ArgumentNullException("buffer");

      // The range check runs before the sign checks. With a buffer of 10, offset 8 and count 4,
      // the error is InvalidOperationException, not an argument error.
      if (offset + count > buffer.Length)
        throw new InvalidOperationException(
            "Offset + count must be withing range of buffer.");

      if (offset < 0)
        throw new ArgumentOutOfRangeException("offset");

      if (count < 0)
        throw new ArgumentOutOfRangeException("count");

      if (IsDisposed)
        throw new ObjectDisposedException(null);

      try
      {
        // ArrayWithOffset lets the COM call fill the managed buffer starting at offset. The number
        // of bytes actually read is returned, and any COM failure is rethrown as IOException with
        // the original as inner exception.
        return BaseStream.Read(new ArrayWithOffset(buffer, offset), count);
      }
      catch (Exception e)
      {
        throw new IOException("Error reading from COM stream.", e);
      }
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
      if (buffer == null)
        throw new ArgumentNullException("buffer");

      if (offset + count > buffer.Length)
        throw new InvalidOperationException(
            "Offset + count must be withing range of buffer.");

      if (offset < 0)
        throw new ArgumentOutOfRangeException("offset");

      if (count < 0)
        throw new ArgumentOutOfRangeException("count");

      if (IsDisposed)
        throw new ObjectDisposedException(null);

      // A zero count skips the COM call. A short write, e.g. 3 of 4 bytes, throws IOException.
      if (count > 0)
      {
        int written = 0;
        try
        {
          written = BaseStream.Write(new ArrayWithOffset(buffer, offset), count);
        }
        catch (Exception e)
        {
          throw new IOException("Error writing to COM stream.", e);
        }

        if (written != count)
          throw new IOException("Error writing to COM stream.");
      }
    }

    public override void SetLength(long value)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      try
      {
        BaseStream.SetSize(value);
      }
      catch (Exception e)
      {
        throw new IOException("Error setting COM stream size.", e);
      }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      StreamSeek dwOrigin;
      switch (origin)
      {
        case SeekOrigin.Begin:
          dwOrigin = StreamSeek.Set;
          break;
        case SeekOrigin.Current:
          dwOrigin = StreamSeek.Current;
          break;
        case SeekOrigin.End:
          dwOrigin = StreamSeek.End;
          break;
        default:
          // An origin outside the three known values is treated as Begin.
          dwOrigin = StreamSeek.Set;
          break;
      }

      try
      {
        return BaseStream.Seek(offset, dwOrigin);
      }
      catch (Exception e)
      {
        throw new IOException("Error seeking in COM stream.", e);
      }
    }

    public override void Flush()
    {
      if (IsDisposed)
        throw new ObjectDisposedException(null);

      // Read-only streams skip the commit, so Flush on them does nothing beyond the disposal
      // check.
      if (CanWrite)
      {
        try
        {
          BaseStream.Commit(StgCommit.Default);
        }
        catch (Exception e)
        {
          throw new IOException("Error flushing COM stream.", e);
        }
      }
    }
    #endregion

    #region IDisposable Members

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (!IsDisposed)
        {
          CompoundFile.Release(BaseStream);
          BaseStream = null;
        }
      }

      // base.Dispose runs on both paths, while the COM stream is released only when disposing is
      // true.
      base.Dispose(disposing);
    }
    #endregion
  }
}
