using System;

namespace Mivotor.DDK.V2.ASAP.EditorPlugIn
{
    /// <summary>
    /// Tells whether the inject mode chosen on the inject page is the user-defined program.
    /// </summary>
    public interface IInjectModeProvider
    {
        bool IsInjectModeUserDefinedProgram { get; }

        event EventHandler<EventArgs> InjectModeUserDefinedProgramChanged;
    }
}
