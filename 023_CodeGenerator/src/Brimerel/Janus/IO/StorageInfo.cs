namespace Brimerel.Janus.IO
{
	#region StorageInfo

	/// <summary>
	/// Provides the ability to programmatically examine in a simple structure what is inside a storage file, in the form of a set of substorages and/or a set of streams.
	/// </summary>
	public sealed class StorageInfo
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="StorageInfo"/> class.
		/// </summary>
		/// <param name="name">Name of the storage or stream.</param>
		/// <param name="type">Type of the storage info.</param>
		public StorageInfo( string name, StorageType type )
		{
			// Name and type are fixed at construction and exposed read-only.
			Name = name;
			Type = type;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the name of the storage or stream.
		/// </summary>
		public string Name
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the type of the storage info.
		/// </summary>
		public StorageType Type
		{
			get;
			private set;
		}
		#endregion
	}
	#endregion
}
