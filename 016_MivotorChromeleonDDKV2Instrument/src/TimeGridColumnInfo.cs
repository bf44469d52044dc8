using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Describes one time grid column: a property, or a command when no property is set, plus its
    /// heading.
    /// </summary>
    public class TimeGridColumnInfo
    {
        #region Properties
        /// <summary>
        /// Gets or sets the symbol acting as a column source in the grid.
        /// </summary>
        public IProperty Property { get; set; }

        /// <summary>
        /// Gets or sets the display name of the column.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the command acting as a column source in the grid when no <see cref="Property"/> is set.
        /// </summary>
        public ICommand Command { get; set; }

        internal TimeGridColumnInfoCore GetWrappedInfo()
        {
            // Property takes precedence, and Command is used only when Property is null. If both
            // are null, the wrapper receives a null command.
            if (Property == null)
            {
                return new TimeGridColumnInfoCore(Command, DisplayName);
            }
            else
            {
                return new TimeGridColumnInfoCore(Property, DisplayName);
            }
        }

        internal static IEnumerable<TimeGridColumnInfoCore> GetWrappedInfos(IEnumerable<TimeGridColumnInfo> infos)
        {
            // The Select is lazy, so each info is wrapped when the result is enumerated. Changes
            // made to an info before that are still picked up.
            return infos.Select(info => info.GetWrappedInfo());
        }
        #endregion Properties
    }
}
