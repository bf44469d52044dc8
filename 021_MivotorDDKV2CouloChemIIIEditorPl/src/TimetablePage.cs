/*
 * Provides the detector's timetable grid, whose columns come from
 * DetectorConfiguration.PropertiesInGrid, and validates it whenever a cell changes or the page is
 * entered. In pulse mode each row's E1 pulse width and acquisition delay are checked with
 * PulseModeConstraintChecker. When a row sets only one of the two, the other comes from the latest
 * earlier row of the same channel, or otherwise from the method's timetable steps. The DC mode
 * path performs no checks, and page entry skips validation while no detector channel is activated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.CouloChemIII.EditorPlugIn
{
    internal class TimetablePage : DetectorTimeTablePage
    {
        #region Construction

        public TimetablePage(IDetector detector, DetectorConfiguration detectorConfiguration)
            : base(detector, detectorConfiguration.PropertiesInGrid)
        {
            InitializeComponent();

            m_DetectorConfiguration = detectorConfiguration;

            // Each cell edit reruns the full grid check for the current mode.
            this.GridCellValueChanged += new EventHandler<GridCellValueChangedEventArgs>(Grid_CellValueChanged);

        }
        #endregion

        #region Overriden methods

        protected override void OnInitializePage()
        {
            if (m_DetectorConfiguration.PulseMode)
            {
                ((IPageHelpSupport)this.Page).TopicId = Mivotor.Chromeleon.Help.HelpTopicId.DDKEcdPulseModeTimeTable;
                // Pulse mode hides the channel column in the grid.
                this.ShowChannelColumn = false;
            }
            else
            {
                ((IPageHelpSupport)this.Page).TopicId = Mivotor.Chromeleon.Help.HelpTopicId.DDKECDwithIntegrCellTimeTable;
            }
            // Validation also runs each time the page is entered, so the rule is rechecked even
            // without a cell edit.
            this.Page.Component.PageEnterEvent += new EventHandler<PageEnterArgs>(Component_PageEnterEvent);
        }

        void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            // With no activated channels there is nothing to check; GetNumberOfActivatedChannels
            // also returns 0 when EditMethod or the channel list is null.
            if (GetNumberOfActivatedChannels() <= 0)
            {
                return;
            }

            if (m_DetectorConfiguration.PulseMode)
            {
                DoGridChecksPulseMode();
            }
            else
            {
                DoGridChecksDCMode();
            }
        }

        #endregion
        private void Grid_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
        {
            if (m_DetectorConfiguration.PulseMode)
            {
                DoGridChecksPulseMode();
            }
            else
            {
                DoGridChecksDCMode();
            }
        }

        #region DC Mode/Pulse Mode check

        /// <summary>
        /// Rows are checked in the order GetGridRowValues returns them. The loop stops at the first
        /// failing row, so later rows are not checked in that pass. A row with neither value
        /// passes, since both stay null.
        /// </summary>
        private void DoGridChecksPulseMode()
        {
            IList<ChannelTimeGridRowValues> rowValueList = this.GetGridRowValues();

            foreach (ChannelTimeGridRowValues rowValues in rowValueList)
            {
                INumericSymbolValue symvalPulseWidth1 = FindSymbolValue(rowValues, SymbolName.E1_PulseWidth) as INumericSymbolValue;
                INumericSymbolValue symvalAcqusitionDelay = FindSymbolValue(rowValues, SymbolName.AcquisitionDelay) as INumericSymbolValue;

                // A row that sets only one of the two values is paired with the other value in
                // effect for that channel at the row's time.
                if ((symvalPulseWidth1 != null) && (symvalAcqusitionDelay == null))
                {
                    symvalAcqusitionDelay = FindPreviousSymbolValue(rowValueList, rowValues.Channel, SymbolName.AcquisitionDelay, rowValues.Time.Minutes) as INumericSymbolValue;
                }
                if ((symvalPulseWidth1 == null) && (symvalAcqusitionDelay != null))
                {
                    symvalPulseWidth1 = FindPreviousSymbolValue(rowValueList, rowValues.Channel, SymbolName.E1_PulseWidth, rowValues.Time.Minutes) as INumericSymbolValue;
                }

                if (!PulseModeConstraintChecker.CheckAcquisitionDelay(symvalPulseWidth1, symvalAcqusitionDelay))
                {
                    return;
                }
            }
        }

        private void DoGridChecksDCMode()
        {
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Returns the first value in the row whose symbol name matches exactly, or null.
        /// </summary>
        static private ISymbolValue FindSymbolValue(ChannelTimeGridRowValues rowValues, string symbolName)
        {
            foreach (ISymbolValue symbolValue in rowValues.Values)
            {
                // a cell might be empty, i.e. no symbol value
                if ((symbolValue != null) && (symbolValue.Symbol.Name == symbolName))
                {
                    return symbolValue;
                }
            }

            return null;
        }

        /// <summary>
        /// Keeps the value from the latest row of the same channel whose time is at least the best
        /// time so far and strictly below timeStep. So the current row's own time is excluded, and
        /// of two equal times the later row wins. Example: rows at 0, 1.5 and 3 minutes with delays
        /// at 0 and 1.5, checked at 3, give the 1.5 value. Times below zero never match because the
        /// search starts at 0.
        /// </summary>
        private ISymbolValue FindPreviousSymbolValue(IList<ChannelTimeGridRowValues> rowValueList, IChannelDescription channel, string symbolName, double timeStep)
        {
            ISymbolValue retVal = null;
            double currentTime = 0;
            foreach (ChannelTimeGridRowValues rowValues in rowValueList)
            {
                if (rowValues.Channel != channel)
                    continue;

                if ((rowValues.Time.Minutes >= currentTime) && (rowValues.Time.Minutes < timeStep))
                {
                    ISymbolValue value = FindSymbolValue(rowValues, symbolName);
                    if (value != null)
                    {
                        retVal = value;
                        currentTime = rowValues.Time.Minutes;
                    }
                }
            }

            if (retVal == null)
            {
                // As a fallback, the channel's property symbol is addressed by its dotted path
                // under the detector symbol.
                string fullSymbolName = channel.Name + "." + symbolName;
                ISymbol symbol = base.Detector.Symbol.Child(fullSymbolName);
                retVal = GetInitialSymbolValue(symbol);
            }

            return retVal;
        }

        /// <summary>
        /// Scans every time step of the edit timetable stage without stopping, so it returns the
        /// value from the last matching property step found, or null when the symbol has none.
        /// </summary>
        private ISymbolValue GetInitialSymbolValue(ISymbol symbol)
        {
            ISymbolValue retVal = null;
            foreach (ITimeStep timeStep in this.EditMethod.Stages.GetStage(SeparationMethodStage.EditTimetable).TimeSteps)
            {
                foreach (ISymbolStep step in timeStep.SymbolSteps)
                {
                    IPropertyStep propertyStep = step as IPropertyStep;
                    if (propertyStep != null)
                    {
                        if (symbol == step.Symbol)
                        {
                            retVal = propertyStep.SymbolValue;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Counts the detector channels that the edit method reports as activated.
        /// </summary>
        private int GetNumberOfActivatedChannels()
        {
            int channelCount = 0;
            if ((this.EditMethod != null) && (base.Detector.Channels != null))
            {
                IMethodQueries methodQueries = this.EditMethod.Queries;
                for (int i = 0; i < base.Detector.Channels.Count; i++)
                {
                    if (methodQueries.IsChannelActivated(base.Detector.Channels[i]))
                    {
                        channelCount++;
                    }
                }
            }

            return channelCount;
        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimetablePage));
            this.SuspendLayout();
            // 
            // TimetablePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TimetablePage";
            this.TableTitle = "&Parameter switching";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Shared with the other pages; read here only for PulseMode and, through the base
        /// constructor, for the grid columns.
        /// </summary>
        private readonly DetectorConfiguration m_DetectorConfiguration;
    }
}
