using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions
{
    /// <summary>
    /// Gives access to the channel editor, and raises an event once that editor has been created.
    /// </summary>
    public interface IChannelDescriptionExtensions
    {
        /// <summary>
        /// The channel editor
        /// </summary>
        IChannelEditor GetChannelEditor();

        /// <summary>
        /// The IChannelEditor have been created
        /// </summary>
        event EventHandler OnChannelEditorCreated;
    }
}
