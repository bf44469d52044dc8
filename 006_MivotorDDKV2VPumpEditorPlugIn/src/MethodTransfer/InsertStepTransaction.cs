/*
 * Describes and carries out one pending method-transfer edit: putting a numeric symbol step, with
 * an optional value, into the time step at a given time of a named stage. The constructor only
 * stores its inputs. Description turns them into the text shown for the action. Execute is called
 * by the plug-in's execute-action handler with the editor component and applies them to that
 * component's edited method.
 */
using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.PumpComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using static Mivotor.DDK.V2.VPump.EditorPlugIn.Properties.Resources;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer
{
    class InsertStepTransaction : IMethodTransferAction
    {
        #region member
        private readonly string m_StageName;
        private readonly MethodTime m_Time;
        private readonly ISymbol m_Symbol;
        private readonly double? m_Value;
        /// <summary>
        /// When false, Description returns an empty string instead of a formatted text.
        /// </summary>
        private readonly bool m_bShowUiDescription;
        #endregion member

        internal InsertStepTransaction(string stageName, MethodTime time, ISymbol symbol, double? value, bool bShowUiDescription = true)
        {
            m_StageName = stageName;
            m_Time = time;
            m_Symbol = symbol;
            m_Value = value;
            m_bShowUiDescription = bShowUiDescription;
        }

        #region Implementation of IMethodTransferAction

        public string Description
        {
            get
            {
                if(m_bShowUiDescription)
                {
                    // if no value: better to use the symbol path than the value in the UI description
                    var printSettingValue = m_Symbol != null ? m_Symbol.Path : string.Empty;

                    // if a value is set, convert this value in a displayable text
                    if (m_Value.HasValue)
                    {
                        printSettingValue = PropertyAndValueToString(m_Symbol as INumericProperty, m_Value);
                    }

                    // The resource format string receives the symbol text, the stage name and the
                    // step time in minutes as format arguments 0, 1 and 2.
                    return string.Format(InsertStepDescription, printSettingValue, m_StageName, m_Time.Minutes);
                }

                return string.Empty;
            }
        }
        #endregion Implementation of IMethodTransferAction


        /// <summary>
        /// Returns true only when a step was inserted; a missing stage or time step, or a created
        /// step that is not a numeric property step, inserts nothing and gives false.
        /// </summary>
        internal bool Execute(IEditorComponent component)
        {
            foreach (IStage stage in component.EditMethod.Stages)
            {
                // Stage names are compared with ordinal, case-sensitive string equality.
                if (stage.Name.Equals(m_StageName))
                {
                    foreach (ITimeStep timeStep in stage.TimeSteps)
                    {
                        // Only a time step already at exactly this time is used; none is created
                        // when it is missing.
                        if (timeStep.Time == m_Time)
                        {
                            var symbolStep = component.EditMethod.CreateStep(m_Symbol, component);
                            var propertyStep = symbolStep as IPropertyStep;
                            // Either break leaves the time-step loop, and the break after that
                            // loop then ends the stage search, so the result is false.
                            if (propertyStep == null)
                                break;

                            var symbolValue = propertyStep.SymbolValue as INumericSymbolValue;
                            if (symbolValue == null)
                                break;

                            symbolValue.Value = m_Value;

                            // Index 0 puts the new step ahead of any steps already in that time
                            // step.
                            timeStep.SymbolSteps.Insert(0, symbolStep);

                            // stop after the first location has been modified
                            return true;
                        }
                    }

                    // break in case of incompatibility in driver version
                    break;
                }
            }

            return false;
        }


        /// <summary>
        /// The result is the property path, one space, then the value as the property's data type
        /// formats it with units enabled.
        /// </summary>
        private string PropertyAndValueToString(INumericProperty numericProperty, double? value)
        {
            var formatInfo = new NumericFormatInfo();
            formatInfo.UseUnits = true;
            string sValue = numericProperty.DataType.ToString(value, formatInfo);
            return numericProperty.Path + " " + sValue;
        }
    }
}
