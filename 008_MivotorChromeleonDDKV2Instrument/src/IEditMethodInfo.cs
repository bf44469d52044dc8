using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions
{
    /// <summary>
    /// Read-only timing view of the method, with events for stage changes.
    /// </summary>
    public interface IEditMethodInfo
    {
        /// <summary>
        /// Gets the runtime of the current method (as it would appear in the ChromeleonClient or MethodSet sequence)
        /// </summary>
        /// <returns>The derived runtime.</returns>
        /// <remarks>This method calculates the timings of all stages from the preceding stage.  The derived timing is not stored anywhere.</remarks>
        MethodTimeRange GetMethodRunTime();

        /// <summary>
        /// Raised when a stage is inserted or removed.
        /// </summary>
        event EventHandler<StageListChangedArgs> StageListChanged;

        /// <summary>
        /// GetMethodRunTime is derived and not stored, so handlers must call it again after this
        /// fires.
        /// </summary>
        event EventHandler<StageTimePropertyChangedArgs> StageTimePropertyChanged;
    }
}
