// Stand-in for ole32's structured storage (see Win32.cs): IStorage, IStream and IEnumSTATSTG
// over OpenMcdf's storages and streams.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace Brimerel.Janus.Win32
{
    internal sealed class McdfStorage : IStorage, IDisposable
    {
        private readonly OpenMcdf.RootStorage m_root;
        private readonly OpenMcdf.Storage m_storage;
        private readonly StgMode m_mode;
        private readonly string m_name;

        internal McdfStorage(OpenMcdf.RootStorage root, OpenMcdf.Storage storage, StgMode mode, string name)
        {
            m_root = root;
            m_storage = storage;
            m_mode = mode;
            m_name = name;
        }

        internal static FileAccess Access(StgMode mode)
        {
            switch ((StgMode)((int)mode & 0xF))
            {
                case StgMode.Write:
                    return FileAccess.Write;
                case StgMode.ReadWrite:
                    return FileAccess.ReadWrite;
                default:
                    return FileAccess.Read;
            }
        }

        /// <summary>
        /// This stub replaces an existing element of the same name whatever grfMode says; ole32
        /// does that only with STGM_CREATE and otherwise fails with STG_E_FILEALREADYEXISTS.
        /// </summary>
        public IStream CreateStream(string pwcsName, StgMode grfMode, int reserved1, int reserved2)
        {
            if (m_storage.ContainsEntry(pwcsName))
            {
                m_storage.Delete(pwcsName);
            }
            return new McdfStream(m_storage.CreateStream(pwcsName), grfMode, pwcsName);
        }

        public IStream OpenStream(string pwcsName, IntPtr reserved1, StgMode grfMode, int reserved2)
        {
            return new McdfStream(m_storage.OpenStream(pwcsName), grfMode, pwcsName);
        }

        /// <summary>
        /// Likewise an existing element is deleted here in any mode, where ole32 replaces it only
        /// with STGM_CREATE.
        /// </summary>
        public IStorage CreateStorage(string pwcsName, StgMode grfMode, int reserved1, int reserved2)
        {
            if (m_storage.ContainsEntry(pwcsName))
            {
                m_storage.Delete(pwcsName);
            }
            return new McdfStorage(m_root, m_storage.CreateStorage(pwcsName), grfMode, pwcsName);
        }

        public IStorage OpenStorage(string pwcsName, IStorage pstgPriority, StgMode grfMode, IntPtr snbExclude, int reserved)
        {
            return new McdfStorage(m_root, m_storage.OpenStorage(pwcsName), grfMode, pwcsName);
        }

        public void CopyTo(int ciidExclude, ref Guid rgiidExclude, IntPtr snbExclude, IStorage pstgDest)
        {
            McdfStorage dest = pstgDest as McdfStorage;
            if (dest == null)
            {
                throw new NotSupportedException();
            }
            m_storage.CopyTo(dest.m_storage);
        }

        /// <summary>
        /// Throws in this stub; ole32 moves or copies the element into the destination storage.
        /// </summary>
        public void MoveElementsTo(string pwcsName, IStorage pstgDest, string pwcsNewName, StgMove grfFlags)
        {
            throw new NotSupportedException();
        }

        public void Commit(StgCommit grfCommitFlags)
        {
            m_root.Flush(true);
        }

        /// <summary>
        /// Throws in this stub; in transacted mode ole32 discards the changes made since the last
        /// commit.
        /// </summary>
        public void Revert()
        {
            throw new NotSupportedException();
        }

        public IEnumSTATSTG EnumElements(int reserved1, IntPtr reserved2, int reserved3)
        {
            return new McdfEnumerator(m_storage.EnumerateEntries().ToList());
        }

        public void DestroyElement(string pwcsName)
        {
            m_storage.Delete(pwcsName);
        }

        /// <summary>OpenMcdf has no rename: the element is copied under the new name, then deleted.</summary>
        public void RenameElement(string pwcsOldName, string pwcsNewName)
        {
            OpenMcdf.EntryInfo info;
            if (!m_storage.TryGetEntryInfo(pwcsOldName, out info))
            {
                throw new FileNotFoundException(pwcsOldName);
            }
            if (info.Type == OpenMcdf.EntryType.Storage)
            {
                m_storage.OpenStorage(pwcsOldName).CopyTo(m_storage.CreateStorage(pwcsNewName));
            }
            else
            {
                using (Stream from = m_storage.OpenStream(pwcsOldName))
                using (Stream to = m_storage.CreateStream(pwcsNewName))
                {
                    from.CopyTo(to);
                }
            }
            m_storage.Delete(pwcsOldName);
        }

        /// <summary>
        /// Ignores its arguments in this stub, so no element times are stored, unlike ole32.
        /// </summary>
        public void SetElementTimes(string pwcsName, ref FILETIME pctime, ref FILETIME patime, ref FILETIME pmtime)
        {
        }

        /// <summary>
        /// The class id is not stored in this stub; ole32 keeps it and returns it from Stat.
        /// </summary>
        public void SetClass(ref Guid clsid)
        {
        }

        public void SetStateBits(int grfStateBits, int grfMask)
        {
        }

        public void Stat(out STATSTG pstatstg, StatFlag grfStatFlag)
        {
            pstatstg = new STATSTG
            {
                type = (int)StgType.Storage,
                grfMode = (int)m_mode,
                pwcsName = grfStatFlag == StatFlag.NoName ? null : m_name,
            };
        }

        /// <summary>Closing the root storage writes and closes the file.</summary>
        public void Dispose()
        {
            if (ReferenceEquals(m_root, m_storage))
            {
                m_root.Dispose();
            }
        }
    }

    internal sealed class McdfStream : IStream, IDisposable
    {
        private readonly Stream m_stream;
        private readonly StgMode m_mode;
        private readonly string m_name;

        internal McdfStream(Stream stream, StgMode mode, string name)
        {
            m_stream = stream;
            m_mode = mode;
            m_name = name;
        }

        public int Read(ArrayWithOffset pv, int cb)
        {
            return m_stream.Read((byte[])pv.GetArray(), pv.GetOffset(), cb);
        }

        public int Write(ArrayWithOffset pv, int cb)
        {
            m_stream.Write((byte[])pv.GetArray(), pv.GetOffset(), cb);
            return cb;
        }

        public long Seek(long dlibMove, StreamSeek dwOrigin)
        {
            return m_stream.Seek(dlibMove, dwOrigin == StreamSeek.Set ? SeekOrigin.Begin : dwOrigin == StreamSeek.Current ? SeekOrigin.Current : SeekOrigin.End);
        }

        public void SetSize(long libNewSize)
        {
            m_stream.SetLength(libNewSize);
        }

        public long CopyTo(IStream pstm, long cb, out long pcbRead)
        {
            byte[] buffer = new byte[cb];
            int read = m_stream.Read(buffer, 0, (int)cb);
            pcbRead = read;
            return pstm.Write(new ArrayWithOffset(buffer, 0), read);
        }

        public void Commit(StgCommit grfCommitFlags)
        {
            m_stream.Flush();
        }

        public void Revert()
        {
            throw new NotSupportedException();
        }

        public void LockRegion(long libOffset, long cb, LockType dwLockType)
        {
        }

        public void UnlockRegion(long libOffset, long cb, LockType dwLockType)
        {
        }

        public void Stat(out STATSTG pstatstg, StatFlag grfStatFlag)
        {
            pstatstg = new STATSTG
            {
                type = (int)StgType.Stream,
                grfMode = (int)m_mode,
                cbSize = m_stream.Length,
                pwcsName = grfStatFlag == StatFlag.NoName ? null : m_name,
            };
        }

        /// <summary>
        /// Throws in this stub; ole32 returns a new stream over the same data with its own seek
        /// pointer.
        /// </summary>
        public IStream Clone()
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
            m_stream.Dispose();
        }
    }

    internal sealed class McdfEnumerator : IEnumSTATSTG
    {
        private readonly List<OpenMcdf.EntryInfo> m_entries;
        private int m_next;

        internal McdfEnumerator(List<OpenMcdf.EntryInfo> entries)
        {
            m_entries = entries;
        }

        public int Next(int celt, STATSTG[] rgelt, out int pceltFetched)
        {
            pceltFetched = 0;
            while (pceltFetched < celt && m_next < m_entries.Count)
            {
                OpenMcdf.EntryInfo e = m_entries[m_next++];
                rgelt[pceltFetched++] = new STATSTG
                {
                    pwcsName = e.Name,
                    type = (int)(e.Type == OpenMcdf.EntryType.Storage ? StgType.Storage : StgType.Stream),
                    cbSize = e.Length,
                };
            }
            return pceltFetched == celt ? WinError.S_OK : WinError.S_FALSE;
        }

        public int Skip(int celt)
        {
            m_next += celt;
            return m_next <= m_entries.Count ? WinError.S_OK : WinError.S_FALSE;
        }

        public void Reset()
        {
            m_next = 0;
        }

        public IEnumSTATSTG Clone()
        {
            return new McdfEnumerator(m_entries) { m_next = m_next };
        }
    }
}
