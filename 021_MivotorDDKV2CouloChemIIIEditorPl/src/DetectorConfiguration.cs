/*
 * Reads a detector's symbol tree once, at construction, and turns it into fixed flags and a column
 * list that the editor pages consult. The Mode value picks between two sets of grid columns. Child
 * symbols and counts of readable channels or devices set the cell, temperature and relay flags.
 * The static IsECDChannel and IsRelayDevice tests classify symbols here and for callers elsewhere,
 * and DisplayName looks up column captions by property name in the chosen list. Nothing is
 * recomputed after construction, so a changed symbol tree needs a new instance.
 */
using System.Collections.Generic;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.CouloChemIII.EditorPlugIn
{
    internal class DetectorConfiguration
    {
        #region Properties

        /// <summary>
        /// True when the Mode value is 1.0 or more; it selects the eleven-column pulse list instead
        /// of the three-column DC list.
        /// </summary>
        public bool PulseMode { get; private set; }
        public bool DualCellAvailable { get; private set; }
        public bool GuardCellAvailable { get; private set; }
        public bool TempControlAvailable { get; private set; }
        public bool HasRelayDevices { get; private set; }

        /// <summary>
        /// Grid columns in display order; filled only in the constructor, from one of two fixed
        /// lists, with GainRange last in both.
        /// </summary>
        public List<ChannelGridColumnInfo> PropertiesInGrid { get; private set; }
        public double[] DataCollectionRateValues { get; private set; }

        #endregion

        #region Construction

        public DetectorConfiguration(ISymbol deviceSymbol)
        {
            this.PulseMode = this.DualCellAvailable = this.GuardCellAvailable = this.TempControlAvailable = this.HasRelayDevices = false;
            this.PropertiesInGrid = new List<ChannelGridColumnInfo>();

            // A null Mode value compares false against 1.0, so it falls through to the DC column
            // list.
            double? modeSymVal = (deviceSymbol.Child(SymbolName.Mode) as INumericProperty).Value;
            if (modeSymVal >= 1.0)
            {
                this.PulseMode = true;
                this.PropertiesInGrid.Add(new ChannelGridColumnInfo(SymbolName.E1_Potential, Resource.ColumnName_E1_Potential));
                this.PropertiesInGrid.Add(new ChannelGridColumnInfo(SymbolName.E1_PulseWidth, Resource.ColumnName_E1_PulseWidth));
                this.PropertiesInGrid.Add(new ChannelGridColumnInfo(SymbolName.AcquisitionDelay, Resource.ColumnName_AcquisitionDelay));
                this.PropertiesInGrid.Add(new ChannelGridColumnInfo(SymbolName.E2_Potential, Resource.ColumnName_E2_Potential));
                this.PropertiesInGrid.Add(new ChannelGridColumnInfo(SymbolName.E2_PulseWidth, Resource.ColumnName_E2_PulseWidth));
                this.PropertiesInGrid.Add(new ChannelGridColumnInfo(SymbolName.E3_Potential, Resource.ColumnName_E3_Potential));
                this.PropertiesInGrid.Add(new ChannelGridColumnInfo(SymbolName.E3_PulseWidth, Resource.ColumnName_E3_PulseWidth));
                this.PropertiesInGrid.Add(new ChannelGridColumnInfo(SymbolName.E4_Potential, Resource.ColumnName_E4_Potential));
                this.PropertiesInGrid.Add(new ChannelGridColumnInfo(SymbolName.E4_PulseWidth, Resource.ColumnName_E4_PulseWidth));
                this.PropertiesInGrid.Add(new ChannelGridColumnInfo(SymbolName.FilterConstantPulse, Resource.ColumnName_FilterConstantPulse));
                this.PropertiesInGrid.Add(new ChannelGridColumnInfo(SymbolName.GainRange, Resource.ColumnName_GainRange));
            }
            else
            {
                this.PropertiesInGrid.Add(new ChannelGridColumnInfo(SymbolName.Potential, Resource.ColumnName_Potential));
                this.PropertiesInGrid.Add(new ChannelGridColumnInfo(SymbolName.FilterConstant, Resource.ColumnName_FilterConstant));
                this.PropertiesInGrid.Add(new ChannelGridColumnInfo(SymbolName.GainRange, Resource.ColumnName_GainRange));
            }

            // The SecondCell value is never read; dual cell also needs more than one readable
            // channel that IsECDChannel accepts. Example: SecondCell present, one ECD channel at
            // ReadOnly and one below it gives a count of 1, so the flag stays false.
            if (deviceSymbol.Child(SymbolName.SecondCell) is INumericProperty)
            {
                int numChannels = 0;
                foreach (ISymbol symbol in deviceSymbol.ChildrenOfType(SymbolType.Channel))
                {
                    // Channels whose audit level is below ReadOnly are not counted.
                    if ((symbol.AuditLevel >= AuditLevel.ReadOnly) && IsECDChannel(symbol))
                        ++numChannels;
                }

                if (numChannels > 1)
                {
                    this.DualCellAvailable = true;
                }
            }

            // Only the presence of a numeric TempCtrl child matters, not its value.
            if (deviceSymbol.Child(SymbolName.TempCtrl) is INumericProperty)
            {
                this.TempControlAvailable = true;
            }

            INumericProperty guardCellSymbol = deviceSymbol.Child(SymbolName.GuardCell) as INumericProperty;
            if (guardCellSymbol != null)
            {
                double? guardCell = guardCellSymbol.Value;
                // A null guard cell value compares false, so the flag stays false; only 1.0 or
                // more sets it.
                if (guardCell >= 1.0)
                {
                    this.GuardCellAvailable = true;
                }
            }

            int numRelays = 0;
            foreach (ISymbol symbol in deviceSymbol.ChildrenOfType(SymbolType.Device))
            {
                if ((symbol.AuditLevel >= AuditLevel.ReadOnly) && IsRelayDevice(symbol))
                    ++numRelays;
            }
            // Needs at least one readable relay device.
            if (numRelays > 0)
            {
                this.HasRelayDevices = true;
            }

            // Fixed choices that do not depend on the device symbol.
            this.DataCollectionRateValues = new double[] { 2, 5, 10, 20, 30, 60 };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Linear search of PropertiesInGrid that returns the caption of the first column whose
        /// property name matches exactly, or null when none does, such as Potential in pulse mode.
        /// </summary>
        public string DisplayName(string propertyName)
        {
            string ret = null;

            foreach (ChannelGridColumnInfo info in PropertiesInGrid)
            {
                if (info.PropertyName == propertyName)
                {
                    ret = info.DisplayName;
                    break;
                }
            }

            return ret;
        }

        #endregion

        #region Static member functions

        /// <summary>
        /// A channel counts as ECD if it has either a Potential or an E1_Potential child, so both
        /// DC and pulse channels qualify; a symbol that is not a channel returns false.
        /// </summary>
        public static bool IsECDChannel(ISymbol symbol)
        {
            bool bRetCode = false;
            if (symbol is IChannel)
            {
                if (symbol.Child(SymbolName.Potential) != null)
                {
                    bRetCode = true;
                }
                if (symbol.Child(SymbolName.E1_Potential) != null)
                {
                    bRetCode = true;
                }
            }

            return bRetCode;
        }

        /// <summary>
        /// A device qualifies only when it has both a Duration and a State child.
        /// </summary>
        public static bool IsRelayDevice(ISymbol symbol)
        {
            bool bRetCode = false;
            if (symbol is IDevice)
            {
                if (symbol.Child(SymbolName.Duration) != null
                    && symbol.Child(SymbolName.State) != null)
                {
                    bRetCode = true;
                }
            }

            return bRetCode;
        }
        #endregion
    }
}
