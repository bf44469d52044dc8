using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Brimerel.Janus.IO
{
	#region Storage

	/// <summary>
	/// Used as the base class for both memory based or on-disk compound file storages.
	/// </summary>
	public abstract class Storage : IEnumerable<StorageInfo>, IDisposable
	{
		#region Properties
		/// <summary>
		/// Gets a value that determines whether the storage has been disposed.
		/// </summary>
		public abstract bool IsDisposed
		{
			get;
		}

		/// <summary>
		/// Gets value that determines whether the storage is a read only storage.
		/// </summary>
		public virtual bool CanRead
		{
			// Set by derived classes from the access mode they were opened with.
			get;
			protected set;
		}

		/// <summary>
		/// Gets value that determines whether the storage is a write only storage.
		/// </summary>
		public virtual bool CanWrite
		{
			get;
			protected set;
		}

		/// <summary>
		/// Gets the names of all child storages belong to this storage.
		/// </summary>
		public virtual string[] StorageNames
		{
			get
			{
				if ( IsDisposed ) throw new ObjectDisposedException( null );

				// Built by enumerating all elements. MemoryStorage overrides this with a direct
				// dictionary read.
				return EnumElements( StorageType.Storage );
			}
		}

		/// <summary>
		/// Gets the names of all child streams belong to this storage.
		/// </summary>
		public virtual string[] StreamNames
		{
			get
			{
				if ( IsDisposed ) throw new ObjectDisposedException( null );

				return EnumElements( StorageType.Stream );
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Determines if the storage contains a specific child storage.
		/// </summary>
		/// <param name="name">Name of the child storage to look for.</param>
		/// <returns>true if the child storage exists in the storage; otherwise, false.</returns>
		public virtual bool ContainsStorage( string name )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );

			return ContainsElement( name, StorageType.Storage );
		}

		/// <summary>
		/// Determines if the storage contains a specific child stream.
		/// </summary>
		/// <param name="name">Name of the child stream to look for.</param>
		/// <returns>true if the child stream exists in the storage; otherwise, false.</returns>
		public virtual bool ContainsStream( string name )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );

			return ContainsElement( name, StorageType.Stream );
		}

		/// <summary>
		/// Creates and opens a child storage with the specified name.
		/// </summary>
		/// <param name="name">Name of the child storage to create.</param>
		/// <returns>The new storage object.</returns>
		public abstract Storage CreateStorage( string name );

		/// <summary>
		/// Creates a new, empty stream.
		/// </summary>
		/// <param name="name">Name of the stream to create.</param>
		/// <returns>An opened stream for writing the new stream's contents.</returns>
		public abstract Stream CreateStream( string name );

		/// <summary>
		/// Opens an existing child storage with the specified name.
		/// </summary>
		/// <param name="name">Name of the storage to open.</param>
		/// <param name="access">File access mode for the storage.</param>
		/// <returns>The opened storage object.</returns>
		public abstract Storage OpenStorage( string name, FileAccess access );

		/// <summary>
		/// Opens an existing stream with the specified name.
		/// </summary>
		/// <param name="name">Name of the existing stream to open.</param>
		/// <param name="access">Access mode for the stream.</param>
		/// <returns>The stream matching the specified parameters.</returns>
		public abstract Stream OpenStream( string name, FileAccess access );

		/// <summary>
		/// Closes the storage object, commits changes and frees all associated memory and other resources.
		/// </summary>
		public virtual void Close()
		{
			// Close and Dispose are the same operation.
			Dispose();
		}

		/// <summary>
		/// Copys the storage and all content inside the storage to another storage.
		/// </summary>
		/// <param name="dest">Destination storage to hold the content.</param>
		public void CopyTo( Storage dest )
		{
			// first copy all sub storages to dest
			foreach ( string name in StorageNames )
			{
				// Recursive, depth first: each child storage is copied whole before the streams of
				// this level. The destination must be writable and must not already hold these
				// names when it rejects duplicates, as MemoryStorage does.
				using ( Storage storage = OpenStorage( name, FileAccess.Read ) )
				{
					using ( Storage dstStorage = dest.CreateStorage( name ) )
					{
						storage.CopyTo( dstStorage );
					}
				}
			}

			// then copy all sub streams to dest
			foreach ( string name in StreamNames )
			{
				// Source streams open read-only. Each destination stream is disposed right after
				// copying, which is when a MemoryStorage destination stores its data.
				using ( Stream stream = OpenStream( name, FileAccess.Read ) )
				{
					using ( Stream dstStream = dest.CreateStream( name ) )
					{
						CopyStream( stream, dstStream );
					}
				}
			}
		}

		/// <summary>
		/// Flushes changes to its source or store.
		/// </summary>
		public abstract void Flush();

		/// <summary>
		/// Deletes an element in the storage by name.
		/// </summary>
		/// <param name="name">Name of the storage or stream to delete.</param>
		public abstract void Delete( string name );

		/// <summary>
		/// Renames an element in the storage.
		/// </summary>
		/// <param name="oldName">Original name of the storage or stream to rename.</param>
		/// <param name="newName">New name of the storage or stream.</param>
		public abstract void Rename( string oldName, string newName );

		/// <summary>
		/// Checks if the storage contains an element with specific type and name within this storage.
		/// </summary>
		/// <param name="name">Name of the element to look for.</param>
		/// <param name="type">Type of the element to look for.</param>
		/// <returns>true if the storage contains the element; otherwise, false.</returns>
		protected bool ContainsElement( string name, StorageType type )
		{
			// Linear scan over the enumerator. Names compare with ordinal, case-sensitive string
			// equality.
			return this.Any( info => info.Type == type && info.Name == name );
		}

		/// <summary>
		/// Enumerates all elements in a storage with specific type.
		/// </summary>
		/// <param name="type">Type of the elements to enumerate.</param>
		/// <returns>Array of enumerated elements.</returns>
		protected string[] EnumElements( StorageType type )
		{
			return this.Where( info => info.Type == type ).Select( info => info.Name ).ToArray();
		}

		/// <summary>
		/// Copys content of a stream to another stream.
		/// </summary>
		/// <param name="source">Source stream for copying content.</param>
		/// <param name="dest">Destination stream to hold copied content.</param>
		private void CopyStream( Stream source, Stream dest )
		{
			var buf = new byte[1000];

			int count;
			// Copies in 1000-byte chunks until Read returns 0; a 2500-byte source takes three
			// writes.
			while ( ( count = source.Read( buf, 0, buf.Length ) ) > 0 )
			{
				dest.Write( buf, 0, count );
			}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="Storage"/> class.
		/// </summary>
		protected Storage()
		{
		}
		#endregion

		#region Destructor
		/// <summary>
		/// Finalizes an instance of the <see cref="Storage"/> class.
		/// </summary>
		~Storage()
		{
			// The finalizer passes false, so derived classes release only what is safe without
			// other managed objects.
			Dispose( false );
		}
		#endregion

		#region IEnumerable<StorageInfo> Members
		/// <summary>
		/// Gets an enumerator for enumerating through all storages and streams in the storage file.
		/// </summary>
		/// <returns>The enumerator.</returns>
		public abstract IEnumerator<StorageInfo> GetEnumerator();
		#endregion

		#region IEnumerable Members
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Releases all resources used by the class.
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
			// Finalization is suppressed so that Dispose(bool) does not run again from the
			// finalizer.
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Releases resources used by the class.
		/// </summary>
		/// <param name="disposing">true if the class is being disposed; otherwise, false.</param>
		protected abstract void Dispose( bool disposing );
		#endregion
	}
	#endregion
}
