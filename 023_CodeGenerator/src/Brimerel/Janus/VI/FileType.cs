namespace Brimerel.Janus.VI
{
    /// <summary>The file type stored in a file header.</summary>
    public enum FileType : ushort
    {
        Unknown = 0,
        Inst = 1,
        Seq = 2,
        Raw = 3,
    }
}
