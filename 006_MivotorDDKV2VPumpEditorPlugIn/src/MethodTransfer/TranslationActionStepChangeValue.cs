/*
 * Records one change to a numeric method step: where the step lives (stage name, time, occurrence
 * index), which symbol path it uses, and the new value. The before and after texts are captured
 * once, at construction. Execute later finds the step again by those keys and writes the value,
 * while Description shows both texts to the user.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.VPump.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer
{
    /// <summary>
    /// Method transfer action that changes the numeric value of a symbol step.
    /// </summary>
    internal class TranslationActionStepChangeValue : IMethodTransferAction
    {
        /// <summary>
        /// The step object itself is not kept. These three fields, together with SymbolPath, are
        /// what Execute uses to locate the step again.
        /// </summary>
        readonly string m_StageName;
        readonly MethodTime m_Time;
        readonly int m_NumOccurrenceInTimeStep;

        internal readonly string SymbolPath;
        internal readonly double? Value;
        readonly string m_Description;
        readonly string m_Description2;
        internal readonly INumericProperty Symbol;
        private readonly bool m_bShowUiDescription;
        internal TranslationActionStepChangeValue(ISymbolStep step, INumericProperty symbol, double? numericValueToSet,
                                            int numOccurrenceInTimeStep, bool bShowUiDescription = true)
        {
            m_StageName = step.TimeStep.Stage.Name;
            m_Time = step.TimeStep.Time;
            SymbolPath = symbol.Path;
            Symbol = symbol;
            Value = numericValueToSet;
            m_NumOccurrenceInTimeStep = numOccurrenceInTimeStep;

            // The old description comes from the step's own symbol and current value. The new
            // description comes from the target symbol and the value to set.
            INumericProperty oldSymbol = step.Symbol as INumericProperty;
            double? doubleValue = MethodTranslationHelper.ExtractDoubleValue(step);
            m_Description = PropertyAndValueToString(oldSymbol, doubleValue);
            m_Description2 = PropertyAndValueToString(Symbol, Value);

            m_bShowUiDescription = bShowUiDescription;
        }

        #region IMethodTransferAction Members

        public string Description
        {
            get
            {
                if (m_bShowUiDescription)
                {
                    // The resource format receives the time as argument 0, the old text as 1 and
                    // the new text as 2.
                    return (string.Format(Resources.TranslateAssignment, m_Time, m_Description, m_Description2));
                }
                else
                {
                    // When bShowUiDescription is false, the action still executes but presents an
                    // empty description.
                    return (string.Empty);
                }
            }
        }

        #endregion

        /// <summary>
        /// Executes the translation, will look up the parameter and check whether the value has been changed
        /// </summary>
        /// <param name="editMethod"></param>
        /// <returns>true - if an actual method change has been done, false otherwise (no change)</returns>
        internal bool Execute(IEditMethod editMethod)
        {           
            foreach (IStage aStage in editMethod.Stages)
            {
                if (aStage.Name == m_StageName)
                {
                    foreach (ITimeStep aTimeStep in aStage.TimeSteps)
                    {
                        // cnt is reset for each time step and only counts steps whose path
                        // matches. m_NumOccurrenceInTimeStep is therefore a zero-based index among
                        // same-path steps within one time step. For example, with two steps on the
                        // same path at one time, index 1 targets the second.
                        int cnt = 0;
                        if (aTimeStep.Time == m_Time)
                        {
                            foreach (ISymbolStep aSymbolStep in aTimeStep.SymbolSteps)
                            {
                                if (aSymbolStep.Symbol.Path == SymbolPath)
                                {
                                    //only set the required parameter, example retentiontime but not baseline injection time
                                    if (cnt == m_NumOccurrenceInTimeStep)
                                    {
                                        double? doubleValue = MethodTranslationHelper.ExtractDoubleValue(aSymbolStep);
                                        // Nullable comparison: a null current value against 2.0
                                        // counts as different and is written. null against null
                                        // counts as equal and is skipped.
                                        if (doubleValue != Value)
                                        {
                                            MethodTranslationHelper.SetDoubleValue(aSymbolStep, Value);
                                            // Returns after the first write, so a call changes at
                                            // most one step.
                                            return(true);
                                        }
                                    }
                                    cnt++;
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no stage, time, path and occurrence match, or when the matched step
            // already holds Value.
            return (false);
        }

        private string PropertyAndValueToString(INumericProperty numericProperty, double? value)
        {
            // UseUnits makes the formatted value carry its unit; the result reads as the path, a
            // space, then the value.
            NumericFormatInfo info = new NumericFormatInfo();
            info.UseUnits = true;
            string VStr = numericProperty.DataType.ToString(value, info);

            return numericProperty.Path + " " + VStr;
        }
    }

}
