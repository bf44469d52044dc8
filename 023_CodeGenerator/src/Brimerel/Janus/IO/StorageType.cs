namespace Brimerel.Janus.IO
{
    /// <summary>The kind of an element of a storage.</summary>
    public enum StorageType
    {
        Storage = 1,
        Stream = 2,
    }
}
