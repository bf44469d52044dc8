using System;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// An interface representing a controller which determines whether the page component is enabled.
    /// </summary>
    public interface IPageEnableController
    {
        /// <summary>
        /// Gets whether the page component is enabled.
        /// </summary>
        bool Enabled { get; }
        /// <summary>
        /// Occurs when <see cref="Enabled"/> changes.
        /// </summary>
        event EventHandler<EventArgs> EnabledChanged;
    }
}
