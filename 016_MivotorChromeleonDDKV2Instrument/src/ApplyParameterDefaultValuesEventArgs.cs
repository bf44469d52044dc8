using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Contains event arguments to be passed when the command step's default values need to be applied.
    /// </summary>
    /// <seealso cref="CommandListGridControl">CommandListGridControl</seealso>
    public class ApplyParameterDefaultValuesEventArgs : EventArgs
    {
        /// <summary>
        /// The setter is internal, so only this assembly fills in the step and handlers only read
        /// it.
        /// </summary>
        public ICommandStep CommandStep { get; internal set; }
    }
}
