using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Can be used in value validation of coordinate value pairs like they can be typed into 
    /// gradient grid cells to evaluate if the typed values fit together.
    /// </summary>
    /// <example>
    /// The <see cref="BinaryConstraint"/> class can be used in the following way, 
    /// to determine if a value that is typed for % Flow Rate / Run time pairs
    /// is consistent with a fixed pump parameters.
    /// In this example the fictive pump has a maximum flow rate of 12 ml/min.
    /// Therefore Flow Rate / Time pairs must always have a low product, otherwise they 
    /// are of no value to this pump.
    /// <code language="cs">
    /// const int MaxTotalFlow = 12000; // The maximum flow rate of the fictive pump in ul/min.
    /// IProperty pumpFlowRateUnitProperty = flowRateProperty.EffectiveUnitProperty;
    /// BinaryConstraint constraintFlowRate = new BinaryConstraint(delegate(double flow, double time)
    /// {
    ///    double tim = time;
    ///    if (((IUnit)timeProperty.EffectiveUnitProperty.Range).Symbol == ((IUnit)TimeProperty.Units).TIMEUNIT_MIN)
    ///       tim = tim * 60;
    ///    double value = flow * tim;
    ///    return (value <= MaxTotalFlow);
    /// }, "The entered flow rate is too high for this combination of run time.");
    /// 
    /// description.Columns.Add(flowRateProperty, timeProperty, constraintFlowRate);
    /// </code>
    /// </example>
    public class BinaryConstraint
    {
        /// <summary>
        /// Both fields are set through the validating properties, so after construction the
        /// condition is never null and the message is never null or empty.
        /// </summary>
        private Func<double, double, bool> m_Condition;
        private string m_ErrorMessage;

        /// <summary>
        /// Creates an instance of class <see cref="BinaryConstraint"/>.
        /// </summary>
        /// <param name="condition">Condition to test.</param>
        /// <param name="errorMessage">Error message displayed, if condition fails.</param>
        public BinaryConstraint(Func<double, double, bool> condition, string errorMessage)
        {
            // Going through the properties makes the constructor throw the same
            // ArgumentNullException as the setters, for a null condition or a null or empty
            // message.
            this.Condition = condition;
            this.ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Gets or sets the condition to test.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when an attempt is made to set null.</exception>
        public Func<double, double, bool> Condition
        {
            get { return m_Condition; }
            set
            {
                // The condition receives both values of a pair and returns true when they fit
                // together.
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                m_Condition = value;
            }
        }

        /// <summary>
        /// Gets or sets the error message displayed, if condition fails.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when an attempt is made to set null.</exception>
        public string ErrorMessage
        {
            get { return m_ErrorMessage; }
            set
            {
                // An empty message is rejected as well as null, in both cases with
                // ArgumentNullException.
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentNullException(nameof(value));
                m_ErrorMessage = value;
            }
        }
    }
}
