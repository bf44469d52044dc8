namespace Mivotor.DDK.V2.ASAP.EditorPlugIn
{
    /// <summary>
    /// The inject modes of the autosampler, numbered as the values of the device's InjectMode
    /// property. Unknown stands for a value the device does not name.
    /// </summary>
    public enum InjectMode
    {
        Unknown = -1,
        Pullfull = 0,
        PullPartial,
        Pushfull,
        PushSeqfull,
        PushPartial,
        PushPartialLS,
        PushSeqPartial,
        PushSeqPartialLS,
        PushCap,
        PushSeqCap,
        PushConc,
        PushSeqConc,
        PushSim,
        UserProg
    }
}
