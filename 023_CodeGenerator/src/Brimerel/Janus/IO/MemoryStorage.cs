using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Brimerel.Janus.IO
{
	#region MemoryStorage

	/// <summary>
	/// Provides compound file emulation of compound files in an XML structure using the standard .NET framwork.
	/// </summary>
	public class MemoryStorage : Storage
	{
		#region Fields
		/// <summary>
		/// Child storages and streams are keyed by name, and names are unique within each
		/// dictionary. Serialize and the enumerator both follow dictionary order.
		/// </summary>
		private readonly Dictionary<string, MemoryStorage> m_storages = new Dictionary<string, MemoryStorage>();
		/// <summary>
		/// Stream contents are held as whole byte arrays. A new stream appears here only once its
		/// MemoryStreamEx is disposed.
		/// </summary>
		private readonly Dictionary<string, byte[]> m_streams = new Dictionary<string, byte[]>();
		private bool m_disposed;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="MemoryStorage"/> class.
		/// </summary>
		/// <param name="name">Name of the storage.</param>
		public MemoryStorage( string name ) : this( name, FileAccess.ReadWrite )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MemoryStorage"/> class.
		/// </summary>
		/// <param name="name">Name of the storage.</param>
		/// <param name="access">Access mode for opening the storage.</param>
		public MemoryStorage( string name, FileAccess access )
		{
			Name = name;
			// Write-only access leaves CanRead false, so the open calls refuse. Read-only access
			// leaves CanWrite false, so create, delete and rename refuse.
			CanRead = ( access == FileAccess.Read || access == FileAccess.ReadWrite );
			CanWrite = ( access == FileAccess.Write || access == FileAccess.ReadWrite );
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the name of the storage.
		/// </summary>
		public string Name
		{
			get;
			private set;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Gets the data of the specified stream.
		/// </summary>
		/// <param name="name">Name of the stream to get the data of.</param>
		/// <returns>Array of bytes containing the data of the stream.</returns>
		public byte[] GetStreamData( string name )
		{
			// Throws KeyNotFoundException for an unknown name rather than returning null.
			return m_streams[name];
		}

		/// <summary>
		/// Serializes the storage to a stream.
		/// </summary>
		/// <param name="stream">Stream to write the XML to.</param>
		public void Serialize( Stream stream )
		{
			// Disposing the writer flushes the XML into the stream.
			using ( XmlWriter writer = XmlWriter.Create( stream ) )
			{
				Serialize( writer );
			}
		}

		/// <summary>
		/// Serializes the storage to an XML stream.
		/// </summary>
		/// <param name="writer">Writer receiving the XML.</param>
		public void Serialize( XmlWriter writer )
		{
			// write the contents of this storage out to the xml stream
			writer.WriteStartElement( "Storage" );
			// Layout is a Storage element with a Name attribute, holding nested Storage elements
			// and then Stream elements with base64 content. Deserialize accepts the children in
			// any order.
			writer.WriteAttributeString( "Name", Name );

			// write all substorages
			foreach ( var pair in m_storages )
			{
				pair.Value.Serialize( writer );
			}

			// write all streams
			foreach ( var pair in m_streams )
			{
				writer.WriteStartElement( "Stream" );
				writer.WriteAttributeString( "Name", pair.Key );
				// Bytes are written as base64; for example, the three bytes 1, 2, 3 become "AQID".
				// An empty stream writes no content.
				writer.WriteBase64( pair.Value, 0, pair.Value.Length );
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Reconstructs the storage by deserializing a stream from the XML format.
		/// </summary>
		/// <param name="stream">Stream holding the XML.</param>
		public void Deserialize( Stream stream )
		{
			using ( XmlReader reader = XmlReader.Create( stream ) )
			{
				Deserialize( reader );
			}
		}

		/// <summary>
		/// Reconstructs the storage by deserializing an XML stream.
		/// </summary>
		/// <param name="reader">Reader supplying the XML.</param>
		public void Deserialize( XmlReader reader )
		{
			// clear all current storages and streams
			m_storages.Clear();
			// Existing children are dropped first, so the result holds only what the XML contains.
			m_streams.Clear();

			// read the root "storage" node and deserialize its contents
			reader.MoveToContent();
			// The XML declaration that Serialize writes is skipped, so the reader sits on the
			// root Storage element. Its Name attribute replaces this storage's name.
			DeserializeStorage( reader );
		}
		#endregion

		#region Storage Members
		/// <summary>
		/// Gets a value that determines whether the storage has been disposed.
		/// </summary>
		public override bool IsDisposed
		{
			get
			{
				return m_disposed;
			}
		}

		/// <summary>
		/// Gets the names of all child storages belong to this storage.
		/// </summary>
		public override string[] StorageNames
		{
			get
			{
				if ( IsDisposed ) throw new ObjectDisposedException( null );

				return m_storages.Keys.ToArray();
			}
		}

		/// <summary>
		/// Gets the names of all child streams belong to this storage.
		/// </summary>
		public override string[] StreamNames
		{
			get
			{
				if ( IsDisposed ) throw new ObjectDisposedException( null );

				return m_streams.Keys.ToArray();
			}
		}

		/// <summary>
		/// Determines if the storage contains a specific child storage.
		/// </summary>
		/// <param name="name">Name of the child storage to look for.</param>
		/// <returns>true if the child storage exists in the storage; otherwise, false.</returns>
		public override bool ContainsStorage( string name )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );

			return m_storages.ContainsKey( name );
		}

		/// <summary>
		/// Determines if the storage contains a specific child stream.
		/// </summary>
		/// <param name="name">Name of the child stream to look for.</param>
		/// <returns>true if the child stream exists in the storage; otherwise, false.</returns>
		public override bool ContainsStream( string name )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );

			return m_streams.ContainsKey( name );
		}

		/// <summary>
		/// Creates and opens a child storage with the specified name in an open CompoundFile.
		/// </summary>
		/// <param name="name">Name of the child storage to create.</param>
		/// <returns>The new storage object.</returns>
		public override Storage CreateStorage( string name )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );
			if ( !CanWrite ) throw new NotSupportedException( "The storage does not support writing." );

			// Duplicate names are rejected rather than replacing the existing child.
			if ( ContainsStorage( name ) ) throw new Exception( "Storage already exists." );

			var storage = new MemoryStorage( name, FileAccess.ReadWrite );
			m_storages.Add( name, storage );

			return storage;
		}

		/// <summary>
		/// Creates a new, empty stream within a <see cref="Storage"/> object.
		/// </summary>
		/// <param name="name">Name of the stream to create.</param>
		/// <returns>An opened stream for writing the new stream's contents.</returns>
		public override Stream CreateStream( string name )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );
			if ( !CanWrite ) throw new NotSupportedException( "The storage does not support writing." );

			// A stream counts as existing only once the stream that created it has been disposed.
			if ( ContainsStream( name ) ) throw new Exception( "Stream already exists." );

			// Nothing is added to m_streams yet. The data is stored under this name when the
			// returned stream is disposed.
			return new MemoryStreamEx( this, name );
		}

		/// <summary>
		/// Opens an existing child storage with the specified name in an open CompoundFile.
		/// </summary>
		/// <param name="name">Name of the storage to open.</param>
		/// <param name="access">File access mode for the storage.</param>
		/// <returns>The opened storage object.</returns>
		public override Storage OpenStorage( string name, FileAccess access )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );
			if ( !CanRead ) throw new NotSupportedException( "The storage does not support reading." );

			if ( !ContainsStorage( name ) ) throw new Exception( "Storage does not exist." );

			var storage = m_storages[name];
			// Dispose only sets a flag on this shared child object, so reopening clears the flag.
			// The same instance is returned on every open, for example after CopyTo's using block
			// has disposed it.
			storage.m_disposed = false;

			return storage;
		}

		/// <summary>
		/// Opens an existing stream with the specified name in a <see cref="Storage"/>.
		/// </summary>
		/// <param name="name">Name of the existing stream to open.</param>
		/// <param name="access">Access mode for the stream.</param>
		/// <returns>The stream matching the specified parameters.</returns>
		public override Stream OpenStream( string name, FileAccess access )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );
			if ( !CanRead ) throw new NotSupportedException( "The storage does not support reading." );

			if ( !ContainsStream( name ) ) throw new Exception( "Stream does not exist." );
			// Existing streams open read-only. To change data, delete the stream and create it
			// again.
			if ( access != FileAccess.Read ) throw new NotSupportedException( "Only supports opening existing streams as read-only." );

			// The stream wraps the stored array directly. Disposing it writes a copy of its
			// contents back under the same name.
			return new MemoryStreamEx( this, name, m_streams[name] );
		}

		/// <summary>
		/// Flushes changes; a memory storage holds everything in memory, so there is nothing to write.
		/// </summary>
		public override void Flush()
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );
		}

		/// <summary>
		/// Deletes a child storage or stream by name.
		/// </summary>
		/// <param name="name">Name of the storage or stream to delete.</param>
		public override void Delete( string name )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );
			if ( !CanWrite ) throw new NotSupportedException( "The storage does not support writing." );

			if ( ContainsStorage( name ) ) m_storages.Remove( name );
			else if ( ContainsStream( name ) ) m_streams.Remove( name );
			else throw new Exception( "Storage or stream does not exist." );
		}

		/// <summary>
		/// Renames a child storage or stream.
		/// </summary>
		/// <param name="oldName">Current name of the storage or stream.</param>
		/// <param name="newName">New name of the storage or stream.</param>
		public override void Rename( string oldName, string newName )
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );
			if ( !CanWrite ) throw new NotSupportedException( "The storage does not support writing." );

			if ( ContainsStorage( oldName ) )
			{
				var storage = m_storages[oldName];
				m_storages.Add( newName, storage );
				m_storages.Remove( oldName );
				storage.Name = newName;
			}
			else if ( ContainsStream( oldName ) )
			{
				var stream = m_streams[oldName];
				m_streams.Add( newName, stream );
				m_streams.Remove( oldName );
			}
			else throw new Exception( "Storage or stream does not exist." );
		}

		/// <summary>
		/// Gets an enumerator for enumerating through all storages and streams in the compound file.
		/// </summary>
		/// <returns>The enumerator.</returns>
		public override IEnumerator<StorageInfo> GetEnumerator()
		{
			if ( IsDisposed ) throw new ObjectDisposedException( null );

			return new Enumerator( this );
		}

		/// <summary>
		/// Releases resources used by the class.
		/// </summary>
		/// <param name="disposing">true if the class is being disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			// Only flags the storage. Children and stream data stay in memory and become usable
			// again through OpenStorage.
			m_disposed = true;
		}
		#endregion

		#region Deserialization Private Helpers
		private void DeserializeStorage( XmlReader reader )
		{
			// Expects the reader on a Storage start element. On return, the reader is past this
			// element's end tag.
			if ( reader.NodeType != XmlNodeType.Element || reader.Name != "Storage" ) throw new Exception( "Storage node not found" );

			// read the storage name
			string name = reader.GetAttribute( "Name" );
			if ( name == null ) throw new Exception( "Storage name attribute not found." );

			// update the node's name
			Name = name;

			// A self-closing Storage element has no children and no separate end element.
			if ( !reader.IsEmptyElement ) // is empty if Elem/
			{
				// read the first element
				reader.Read();

				// read all child elements
				while ( !reader.EOF && reader.NodeType == XmlNodeType.Element )
				{
					// figure which children element type to deserialize
					switch ( reader.Name )
					{
						// Children must follow one another directly as elements. Any other node
						// type ends the loop and must then be this element's end tag.
						case "Storage":
							// The child gets read-write access and takes its name from its own
							// Name attribute. A duplicate child name throws from Dictionary.Add.
							var storage = new MemoryStorage( null );
							storage.DeserializeStorage( reader );
							m_storages.Add( storage.Name, storage );
							break;

						case "Stream":
							// read the stream name
							name = reader.GetAttribute( "Name" );
							if ( name == null ) throw new Exception( "Stream name attribute not found." );

							// read the contents
							var buffer = new List<byte>();
							var read = new byte[1000];
							int count;
							// Decodes 1000 bytes at a time until 0 is returned, which also moves
							// the reader past the Stream end tag. A 2500-byte stream takes three
							// chunks: 1000, 1000 and 500.
							while ( ( count = reader.ReadElementContentAsBase64( read, 0, read.Length ) ) > 0 )
							{
								for ( int i = 0; i < count; i++ ) buffer.Add( read[i] );
							}

							m_streams.Add( name, buffer.ToArray() );
							break;

						default:
							throw new Exception( "Unknown element found." );
					}
				}

				// we should be at the end element; if not, something wrong happen
				if ( reader.NodeType != XmlNodeType.EndElement ) throw new Exception( "End element not found." );
			}

			// Moves past the end tag, or past the self-closing element, so the parent's loop sees
			// the next sibling.
			reader.Read();
		}
		#endregion

		#region MemoryStreamEx
		/// <summary>
		/// Memory stream with name indicator and commits changes as soon as the stream is disposed automatically.
		/// </summary>
		private class MemoryStreamEx : MemoryStream
		{
			private readonly MemoryStorage m_storage;
			private readonly string m_name;

			/// <summary>
			/// Initializes a new instance of the <see cref="MemoryStreamEx"/> class.
			/// </summary>
			/// <param name="storage">The storage the stream belongs to.</param>
			/// <param name="name">Name of the stream.</param>
			public MemoryStreamEx( MemoryStorage storage, string name )
			{
				m_storage = storage;
				m_name = name;
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="MemoryStreamEx"/> class.
			/// </summary>
			/// <param name="storage">The storage the stream belongs to.</param>
			/// <param name="name">Name of the stream.</param>
			/// <param name="buffer">Initial buffer of the stream.</param>
			public MemoryStreamEx( MemoryStorage storage, string name, byte[] buffer ) : base( buffer )
			{
				m_storage = storage;
				m_name = name;
			}

			/// <summary>
			/// Gets the name of the stream.
			/// </summary>
			public string Name
			{
				get
				{
					return m_name;
				}
			}

			/// <summary>
			/// Stores the stream's data in the owning storage and releases the stream.
			/// </summary>
			/// <param name="disposing">true if the stream is being disposed; otherwise, false.</param>
			protected override void Dispose( bool disposing )
			{
				// Runs on every dispose, including streams opened read-only, so the entry is
				// always replaced by a copy of the current contents. The owning storage is locked
				// while the entry is replaced.
				lock ( m_storage )
				{
					// update the data on disposing
					m_storage.m_streams[m_name] = ToArray();
				}

				base.Dispose( disposing );
			}
		}
		#endregion

		#region Enumerator
		/// <summary>
		/// Enumerates all storages and streams in a MemoryStorage.
		/// </summary>
		private class Enumerator : IEnumerator<StorageInfo>
		{
			private MemoryStorage m_storage;
			private int m_index;

			/// <summary>
			/// Initializes a new instance of the <see cref="Enumerator"/> class.
			/// </summary>
			/// <param name="storage">The storage to enumerate.</param>
			public Enumerator( MemoryStorage storage )
			{
				m_storage = storage;
				m_index = -1;
			}

			private bool IsValid
			{
				get
				{
					// Storages come first, then streams. With 2 storages and 3 streams, indexes 0
					// and 1 are storages and 2 to 4 are streams.
					return m_index >= 0 && m_index < m_storage.m_storages.Count + m_storage.m_streams.Count;
				}
			}

			#region IEnumerator<StorageInfo> Members
			/// <summary>
			/// Gets the current item in the collection.
			/// </summary>
			public StorageInfo Current
			{
				get
				{
					if ( !IsValid ) throw new InvalidOperationException();

					StorageInfo info;
					// ElementAt walks the dictionary from the start each time, so each Current
					// costs time in proportion to the index.
					if ( m_index < m_storage.m_storages.Count ) info = new StorageInfo( m_storage.m_storages.ElementAt( m_index ).Key, StorageType.Storage );
					else info = new StorageInfo( m_storage.m_streams.ElementAt( m_index - m_storage.m_storages.Count ).Key, StorageType.Stream );

					return info;
				}
			}

			/// <summary>
			/// Advances the enumerator to the next element of the collection.
			/// </summary>
			/// <returns>
			/// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
			/// </returns>
			public bool MoveNext()
			{
				m_index++;
				return IsValid;
			}

			/// <summary>
			/// Sets the enumerator to its initial position, which is before the first element in the collection.
			/// </summary>
			public void Reset()
			{
				m_index = -1;
			}
			#endregion

			#region IEnumerator Members
			object System.Collections.IEnumerator.Current
			{
				get
				{
					return Current;
				}
			}
			#endregion

			#region IDisposable Members
			/// <summary>
			/// Releases all resources used by the object.
			/// </summary>
			public void Dispose()
			{
				// nothing to dispose here
			}
			#endregion
		}
		#endregion
	}
	#endregion
}
