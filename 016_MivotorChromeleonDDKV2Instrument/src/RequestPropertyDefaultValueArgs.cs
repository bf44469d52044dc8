using System;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components {
    /// <summary>
    /// Used to provide arguments for the <see cref="IPumpDescription.RequestPropertyDefaultValue"/> event.
    /// </summary>
    public class RequestPropertyDefaultValueArgs : System.ComponentModel.CancelEventArgs {
        /// <summary>
        /// All members read and write through the core arguments, so a value set here reaches
        /// whoever holds the core object.
        /// </summary>
        private RequestPropertyDefaultValueArgsCore m_CoArgs;

        /// <summary>
        /// Only code in this assembly creates these arguments, each wrapping an existing core
        /// object. The inherited Cancel flag is held by this object and is not forwarded to the
        /// core.
        /// </summary>
        internal RequestPropertyDefaultValueArgs(RequestPropertyDefaultValueArgsCore coArgs) {
            m_CoArgs = coArgs;
          }

        /// <summary>
        /// Gets the property whose default value is to be set.
        /// </summary>
        public IProperty Property {
            get { return m_CoArgs.Property; }
        }

        /// <summary>
        /// Gets the default value for this property
        /// </summary>
        public double NumericDefaultValue {
            get { return m_CoArgs.NumericDefaultValue; }
        }

        /// <summary>
        /// Sets the default value
        /// </summary>
        /// <param name="value">Default value to set.</param>
        public void SetDefaultValue(double value) {
            m_CoArgs.SetDefaultValue(value);
        }

        /// <summary>
        /// Gets the index of the gradient data grid row that contains the specified gradient symbol.
        /// </summary>
        /// <remarks>
        /// Type <see cref="IIndexedSymbol"/> is related to this symbol and can be
        /// used in a way similar to array indexes.
        /// This allows plotters and event handlers to refer to symbol values 
        /// independent of the index of the row where the value is displayed.
        /// </remarks>
        public int RowIndex {
            // The row index refers to the grid row that shows the symbol. Handlers should use it
            // to address indexed symbols rather than assume a row position.
            get { return m_CoArgs.RowIndex; }
        }
    }
}
