using System;
using System.IO;
using System.Runtime.InteropServices;
using Brimerel.Janus.Win32;

namespace Brimerel.Janus.IO
{
	#region COMStream

	/// <summary>
	/// Wrapper to use .NET stream as COM IStream.
	/// </summary>
	public class COMStream : IStream, IDisposable
	{
		#region Fields
		/// <summary>
		/// The wrapped stream. Disposing this wrapper also disposes the stream, so the caller hands
		/// over ownership. IsDisposed tests whether this field is null.
		/// </summary>
		private Stream m_stream;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="COMStream"/> class.
		/// </summary>
		/// <param name="stream">The .NET stream to wrap.</param>
		public COMStream( Stream stream )
		{
			if ( stream == null ) throw new ArgumentNullException( "stream" );
			m_stream = stream;
		}
		#endregion

		#region Destructor
		/// <summary>
		/// Finalizes an instance of the <see cref="COMStream"/> class.
		/// </summary>
		~COMStream()
		{
			// Nothing is released from the finalizer. The wrapped stream is a managed object that
			// may already be finalized, so only an explicit Dispose closes it.
			Dispose( false );
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets a value that determines whether the storage has been disposed.
		/// </summary>
		public bool IsDisposed
		{
			get
			{
				return m_stream == null;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Releases resources used by the class.
		/// </summary>
		/// <param name="disposing">true if the class is being disposed; otherwise, false.</param>
		protected void Dispose( bool disposing )
		{
			// Guarded so that a second Dispose call does not touch the null stream.
			if ( disposing && !IsDisposed )
			{
				m_stream.Dispose();
				m_stream = null;
			}
		}
		#endregion

		#region ISequentialStream Members

		/// <summary>
		/// Reads the specified number of bytes from the stream object into memory.
		/// </summary>
		/// <param name="pv">Specifies the buffer into which the stream data is read.</param>
		/// <param name="cb">Length of the buffer into which the stream data is to be read.</param>
		/// <returns>The actual number of bytes read into the buffer.</returns>
		public int Read( ArrayWithOffset pv, int cb )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );

			// COM passes the caller's buffer with a start offset. Up to cb bytes go into it from
			// that offset, so offset + cb must fit within the array.
			byte[] buffer = pv.GetArray() as byte[];
			int offset = pv.GetOffset();
			if ( buffer == null ) throw new NotSupportedException( "Only byte arrays are supported." );

			// Returns whatever the stream delivers, which may be fewer than cb bytes; 0 means the
			// end of the stream.
			return m_stream.Read( buffer, offset, cb );
		}

		/// <summary>
		/// Writes the specified number of bytes from the buffer at the current disk pointer.
		/// </summary>
		/// <param name="pv">Specifies the data to be written to the stream.</param>
		/// <param name="cb">Length of the data in the <paramref name="pv"/> buffer.</param>
		/// <returns>The actual number of bytes written to the stream.</returns>
		public int Write( ArrayWithOffset pv, int cb )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );

			byte[] buffer = pv.GetArray() as byte[];
			int offset = pv.GetOffset();
			if ( buffer == null ) throw new NotSupportedException( "Only byte arrays are supported." );

			m_stream.Write( buffer, offset, cb );
			// Stream.Write writes all bytes or throws, so cb is reported as the written count.
			return cb;
		}
		#endregion

		#region IStream Members
		/// <summary>
		/// Changes the seek pointer to a new location relative to the beginning of the stream, to the end of the stream, or to the current seek pointer.
		/// </summary>
		/// <param name="dlibMove">The displacement to be added to the location indicated by the dwOrigin parameter.</param>
		/// <param name="dwOrigin">The origin for the displacement specified in dlibMove.</param>
		/// <returns>The new seek pointer value.</returns>
		public long Seek( long dlibMove, StreamSeek dwOrigin )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );

			SeekOrigin origin;
			// COM origins map one-to-one onto .NET origins. For example, End with dlibMove -10
			// lands 10 bytes before the end.
			switch ( dwOrigin )
			{
				case StreamSeek.Set:
					origin = SeekOrigin.Begin;
					break;

				case StreamSeek.Current:
					origin = SeekOrigin.Current;
					break;

				case StreamSeek.End:
					origin = SeekOrigin.End;
					break;

				default:
					throw new ArgumentException( "Unknown StreamSeek type." );
			}

			return m_stream.Seek( dlibMove, origin );
		}

		/// <summary>
		/// Changes the size of the stream object.
		/// </summary>
		/// <param name="libNewSize">New size in bytes of the stream object.</param>
		public void SetSize( long libNewSize )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );

			m_stream.SetLength( libNewSize );
		}

		/// <summary>
		/// Copies a specified number of bytes from the current seek pointer to another stream object.
		/// </summary>
		/// <param name="pstm">A reference to the destination stream.</param>
		/// <param name="cb">The number of bytes to copy from the source stream.</param>
		/// <param name="pcbRead">The actual number of bytes read from the source.</param>
		/// <returns>The actual number of bytes written to the destination.</returns>
		public long CopyTo( IStream pstm, long cb, out long pcbRead )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Ensures that any changes made to a stream object that is open in transacted mode are reflected in the parent storage.
		/// </summary>
		/// <param name="grfCommitFlags">Allows for control of the way the changes are committed.</param>
		public void Commit( StgCommit grfCommitFlags )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );

			// There is no transaction here. Committing only flushes the wrapped stream, whatever
			// the flags.
			m_stream.Flush();
		}

		/// <summary>
		/// Discards all changes that have been made to a transacted stream object since the last <see cref="Commit"/> call.
		/// </summary>
		public void Revert()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Restricts access to a specified range of bytes in the stream.
		/// </summary>
		/// <param name="libOffset">The byte offset for the beginning of the range.</param>
		/// <param name="cb">The length, in bytes, of the range to restrict.</param>
		/// <param name="dwLockType">
		/// The requested restrictions on accessing the range.
		/// Pass one of the values from the LOCKTYPE enumeration.
		/// </param>
		public void LockRegion( long libOffset, long cb, LockType dwLockType )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Removes the access restriction on a range of bytes previously restricted with <see cref="LockRegion"/>.
		/// </summary>
		/// <param name="libOffset">The byte offset for the beginning of the range.</param>
		/// <param name="cb">The length, in bytes, of the range to restrict.</param>
		/// <param name="dwLockType">
		/// The access restrictions previously placed on the range.
		/// Pass one of the values from the LOCKTYPE enumeration.
		/// </param>
		public void UnlockRegion( long libOffset, long cb, LockType dwLockType )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Retrieves the STATSTG structure for this stream.
		/// </summary>
		/// <param name="pstatstg">A pointer to a STATSTG structure where this method places information about this stream.</param>
		/// <param name="grfStatFlag">
		/// Specifies that this method does not return some of the fields in the STATSTG structure, thus saving a memory allocation operation.
		/// Values are taken from the <see cref="StatFlag"/> enumeration.
		/// </param>
		public void Stat( out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, StatFlag grfStatFlag )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Creates a new stream object with its own seek pointer that references the same bytes as the original stream.
		/// </summary>
		/// <returns>The cloned stream object.</returns>
		public IStream Clone()
		{
			throw new NotImplementedException();
		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Releases all resources used by the class.
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}
		#endregion
	}
	#endregion
}
