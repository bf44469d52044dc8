/*
 * Binds a NumericUpDown to an instrument property symbol. Initialize must run first: it creates
 * the text controller that reads and writes the value, and it sets the spin range from the
 * symbol's numeric type. Validation and edit-text updates are overridden to accept the literal
 * "Off" and to keep invalid text in place.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Specialized <see cref="System.Windows.Forms.NumericUpDown"/> control which reads and writes its value from and to an instrument symbol string.
    /// </summary>
    public class PropertyStepNumericUpDown : NumericUpDown, IInitPage, ISupportEditorComponent
    {
        private string m_SymbolPath;
        private PropertyStepTextController m_Controller;

        /// <summary>
        /// Constructs a new PropertyStepNumericUpDown instance.
        /// </summary>
        public PropertyStepNumericUpDown()
            : base()
        {
            m_SymbolPath = string.Empty;
        }

        /// <summary>
        /// Symbol path of the symbol relative to the symbol of the page component.
        /// </summary>
        [Category("Data")]
        [Description("Specifies the symbol path of the symbol relative to the symbol of the page component.")]
        public string SymbolPath
        {
            get { return m_SymbolPath; }
            set { m_SymbolPath = value; }
        }

        /// <summary>
        /// Accesses the controller object containing the model for the component.
        /// </summary>
        [Browsable(false)]
        public PropertyStepTextController Controller
        {
            get { return m_Controller; }
        }

        #region IInitPage Members

        /// <summary>
        /// Must be called before EditorComponent is read, because that getter uses the controller
        /// created here.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Controller = new PropertyStepTextController(page.Component, this, m_SymbolPath);

            // Set the increment, decimal places depending on the used value type.
            var numericProperty = page.Component.Symbol.Child(SymbolPath) as Symbols.Client.INumericProperty;
            if (numericProperty != null)
            {
                var valueType = numericProperty.ValueType as Symbols.Client.ITypeNumeric;
                if (valueType != null)
                {
                    InitRange(valueType.Range);
                }
            }
        }

        #endregion

        /// <summary>
        /// A null range leaves the current limits unchanged.
        /// </summary>
        private void InitRange(Symbols.IRange<double> range)
        {
            if (range != null)
            {
                decimal min = (decimal)range.Minimum;
                decimal max = (decimal)range.Maximum;
                int minDigits = GetDecimalDigitsCount(min);
                int maxDigits = GetDecimalDigitsCount(max);

                // Uses the finer of the two bounds. For example, a range of 0 to 10.5 gives 0 and
                // 1 digit, so DecimalPlaces is 1 and Increment is 0.1.
                DecimalPlaces = Math.Max(minDigits, maxDigits);
                Increment = DecimalPlaces == 0 ? 1 : 0.1M;
                Minimum = min;
                Maximum = max;
            }

        }

        /// <summary>
        /// Counts the digits after the decimal point of the fractional part. For 2.25 the fraction
        /// is 0.25, its text is "0.25", and the length minus 2 for the leading "0." gives 2.
        /// </summary>
        private static int GetDecimalDigitsCount(decimal number)
        {
            decimal frac = (Math.Abs(number)) % 1;
            if (frac == 0)
            {
                return 0;
            }
            else
            {
                int len = frac.ToString().Length - 2;
                if (len < 0)
                {
                    len = 0;
                }
                if (len > 10)
                {//The maximum number of decimal places displayed in a NumericUpDown is 10.
                    len = 10;
                }

                return len;
            }
        }

        #region ISupportEditorComponent Members

        public IEditorComponent EditorComponent
        {
            get { return ((PropertyStepController)m_Controller).EditorComponent; }
        }

        #endregion

        #region NumericUpDown overrides

        protected override void OnValidating(CancelEventArgs e)
        {
            // "Off", in any letter case, bypasses the numeric check. Any other text cancels
            // validation, so focus stays, unless it parses and lies within Minimum to Maximum
            // inclusive.
            if (!string.Equals(Text, "Off", StringComparison.InvariantCultureIgnoreCase))
            {
                e.Cancel = !IsTextValid();
            }
            else
            {
                Minimum = 0;
            }
            base.OnValidating(e);
        }

        protected override void UpdateEditText()
        {
            // For "Off" or "0", base formatting is skipped so the typed text is kept as it is.
            if (string.Equals(Text, "Off", StringComparison.InvariantCultureIgnoreCase) || string.Equals(Text, "0", StringComparison.InvariantCultureIgnoreCase))
            {
                Minimum = 0;
                return;
            }

            // Skipping the base call leaves invalid text in place for the user to correct. Select
            // is posted with BeginInvoke so it runs after the current message, and BeginInvoke
            // needs a window handle.
            if (IsHandleCreated && !IsTextValid())
            {
                BeginInvoke(new Action(Select));
                return;
            }

            base.UpdateEditText();
        }

        private bool IsTextValid()
        {
            decimal val;
            // Parses with the current culture, and both bounds are inclusive.
            return decimal.TryParse(Text, out val) && (val >= Minimum) && (val <= Maximum);
        }
        #endregion

    }
}
