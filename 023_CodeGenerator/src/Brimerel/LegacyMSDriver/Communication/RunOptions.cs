/*
 * Bit flags for a run, which may be OR-combined.
 */
using System;

namespace Brimerel.LegacyMSDriver.Communication
{
    [Flags]
    public enum RunOptions
    {
        None = 0,
        MethodUnchanged = 1
    }
}
