/*
 * Links two numeric fields of an instrument method editor page and keeps a rule between their
 * values. BinaryConstraintController checks a list of caller-supplied pairwise conditions.
 * MinMaxController requires the upper value to be at least the lower value plus a minimum span.
 * Each controller creates a child editor component under the given parent and hooks its page
 * enter, leave and validation events. Between page enter and page leave, every validation of
 * either symbol value reruns the check. A check clears both values' constraint errors, and on a
 * violation it sets one shared message on both values and returns that message, which makes page
 * validation fail.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Controller for binary constraint tests
    /// </summary>
    public class BinaryConstraintController
    {
        private PropertyStepController m_FirstValueController;
        private PropertyStepController m_SecondValueController;
        /// <summary>
        /// Starts empty, so until callers add entries through Constraints every check passes; list
        /// order decides which message is reported when several conditions fail.
        /// </summary>
        private List<BinaryConstraint> m_Constraints = new List<BinaryConstraint>();
        /// <summary>
        /// The child component created by CreateComponent; its page events drive all checking, and
        /// CreateController resolves symbol paths against its Symbol.
        /// </summary>
        private IEditorComponent m_Component;


        /// <summary>
        /// Creates an new BinaryConstraintController
        /// </summary>
        /// <param name="parentComponent"></param>
        /// <param name="symbol"></param>
        /// <param name="firstValueController"></param>
        /// <param name="secondValueController"></param>
        public BinaryConstraintController(IEditorComponent parentComponent, Symbols.Client.ISymbol symbol, PropertyStepController firstValueController, PropertyStepController secondValueController)
        {
            // All arguments are checked before CreateComponent runs, so a rejected call adds no
            // child component to the parent.
            if (parentComponent == null)
            {
                throw new ArgumentNullException("parentComponent");
            }
            if (symbol == null)
            {
                throw new ArgumentNullException("symbol");
            }
            if (firstValueController == null)
            {
                throw new ArgumentNullException("firstValueController");
            }
            if (secondValueController == null)
            {
                throw new ArgumentNullException("secondValueController");
            }

            m_FirstValueController = firstValueController;
            m_SecondValueController = secondValueController;

            // The passed-in controllers are stored as given; only the page events of the new child
            // component are wired to them.
            CreateComponent(parentComponent, symbol);
        }


        /// <summary>
        /// Creates an new BinaryConstraintController
        /// </summary>
        /// <param name="parentComponent"></param>
        /// <param name="symbol"></param>
        /// <param name="firstValueControl"></param>
        /// <param name="secondValueControl"></param>
        /// <param name="firstValueSymbolPath"></param>
        /// <param name="secondValueSymbolPath"></param>
        public BinaryConstraintController(IEditorComponent parentComponent, Symbols.Client.ISymbol symbol, Control firstValueControl, Control secondValueControl, string firstValueSymbolPath, string secondValueSymbolPath)
        {
            if (parentComponent == null)
            {
                throw new ArgumentNullException("parentComponent");
            }
            if (symbol == null)
            {
                throw new ArgumentNullException("symbol");
            }
            if (firstValueControl == null)
            {
                throw new ArgumentNullException("firstValueControl");
            }
            if (secondValueControl == null)
            {
                throw new ArgumentNullException("secondValueControl");
            }
            if (firstValueSymbolPath == null)
            {
                throw new ArgumentNullException("firstValueSymbolPath");
            }
            if (secondValueSymbolPath == null)
            {
                throw new ArgumentNullException("secondValueSymbolPath");
            }

            //Create a parent component
            CreateComponent(parentComponent, symbol);

            //Create two controllers for the two controls
            m_FirstValueController = CreateController(firstValueSymbolPath, firstValueControl);
            // Both controllers are built against m_Component, so CreateComponent must run before
            // these calls; each path is resolved as a child of the component's symbol.
            m_SecondValueController = CreateController(secondValueSymbolPath, secondValueControl);
        }

        /// <summary>
        /// Returns lower than constraint.
        /// </summary>
        static public Func<double, double, bool> LowerThanConstraint
        {
            get
            {
                // Each get returns a new delegate; a NaN operand makes the comparison false, which
                // CheckConstraints treats as a violation.
                return (
                    (double first, double second) =>
                    {
                        // Example: (2, 3) gives true and passes; (3, 3) gives false and reports
                        // the constraint's message.
                        return first < second;
                    }
                    );
            }
        }

        /// <summary>
        /// Returns lower or equal constraint.
        /// </summary>
        static public Func<double, double, bool> LowerOrEqualConstraint
        {
            get
            {
                return (
                    (double first, double second) =>
                    {
                        // Example: (3, 3) gives true, so equal values pass here but fail
                        // LowerThanConstraint.
                        return first <= second;
                    }
                    );
            }
        }

        /// <summary>
        /// Returns greater than constraint.
        /// </summary>
        static public Func<double, double, bool> GreaterThanConstraint
        {
            get
            {
                return (
                    (double first, double second) =>
                    {
                        // Example: (5, 4) gives true; (4, 4) or (3, 4) give false and count as a
                        // violation.
                        return first > second;
                    }
                    );
            }
        }

        /// <summary>
        /// Returns a  greater or equal constraint.
        /// </summary>
        static public Func<double, double, bool> GreaterOrEqualConstraint
        {
            get
            {
                return (
                    (double first, double second) =>
                    {
                        // Example: (4, 4) and (5, 4) pass; (3, 4) fails.
                        return first >= second;
                    }
                    );
            }
        }

        /// <summary>
        /// Gets the first value controller
        /// </summary>
        public PropertyStepController FirstValueController
        {
            get
            {
                // The controller given to the first constructor, or the one built from the first
                // control and path in the second.
                return m_FirstValueController;
            }
        }

        /// <summary>
        /// Gets the second value controller
        /// </summary>
        public PropertyStepController SecondValueController
        {
            get
            {
                return m_SecondValueController;
            }
        }
        /// <summary>
        /// Gets the list of constraints
        /// </summary>
        public IList<BinaryConstraint> Constraints
        {
            get
            {
                // Returns the live list rather than a copy, so entries added or removed through it
                // take effect on the next check.
                return m_Constraints;
            }
        }

        /// <summary>
        /// Requires m_Component to be set already; the result of Symbol.Child is discarded, so the
        /// call matters only for the check named below.
        /// </summary>
        private PropertyStepTextController CreateController(string symbolPath, Control control)
        {
            if (symbolPath == null)
            {
                throw new ArgumentNullException("symbolPath");
            }
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            //Check whether the symbol is defined in the definition
            m_Component.Symbol.Child(symbolPath);

            //Now create the PropertyStepController corresponding to the control
            return new PropertyStepTextController(m_Component, control, symbolPath);
        }

        /// <summary>
        /// Each controller instance adds exactly one child component to the parent; the three
        /// handlers subscribed here are not removed anywhere in this class.
        /// </summary>
        private void CreateComponent(IEditorComponent parentComponent, Symbols.Client.ISymbol symbol)
        {
            m_Component = parentComponent.CreateComponent(symbol);
            m_Component.PageValidationEvent += new EventHandler<PageValidationArgs>(m_Component_PageValidationEvent);
            m_Component.PageEnterEvent += new EventHandler<PageEnterArgs>(m_Component_PageEnterEvent);
            m_Component.PageLeaveEvent += new EventHandler<PageLeaveArgs>(m_Component_PageLeaveEvent);
            parentComponent.Children.Add(m_Component);
        }

        /// <summary>
        /// While the page is shown, any validation of either value reruns the check, so both
        /// fields' errors update as the user edits; values that are null are skipped.
        /// </summary>
        private void m_Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            RegisterDataValidationEvent(m_FirstValueController);
            RegisterDataValidationEvent(m_SecondValueController);
        }

        /// <summary>
        /// Removes the subscriptions made on page enter, so edits on a page that is not shown no
        /// longer trigger checks.
        /// </summary>
        private void m_Component_PageLeaveEvent(object sender, PageLeaveArgs e)
        {
            UnregisterDataValidationEvent(m_FirstValueController);
            UnregisterDataValidationEvent(m_SecondValueController);
        }

        private void m_Component_PageValidationEvent(object sender, PageValidationArgs e)
        {
            // activeFirst is true only when the first controller's component reports IsActive as
            // false; a null IsActive counts as not false.
            bool activeFirst = (m_FirstValueController.EditorComponent.IsActive.HasValue && m_FirstValueController.EditorComponent.IsActive.Value == false);
            bool activeSecond = (m_SecondValueController.EditorComponent.IsActive.HasValue && m_SecondValueController.EditorComponent.IsActive.Value == false);

            // If either component is explicitly inactive, the page passes without any check and
            // earlier constraint errors are left as they were.
            if (!activeFirst && !activeSecond)
            {
                string message = CheckConstraints();
                if (message != null)
                {
                    // Only this path makes page validation fail; checks started from value
                    // validation just mark the values.
                    e.Fail(message);
                }
            }
        }

        private void RegisterDataValidationEvent(PropertyStepController controller)
        {
            if (controller.SymbolValue != null)
            {
                controller.SymbolValue.OnValidation += new EventHandler<Symbols.ValidationEventArgs>(SymbolValue_OnValidation);
            }
        }

        private void UnregisterDataValidationEvent(PropertyStepController controller)
        {
            if (controller.SymbolValue != null)
            {
                // Removing with a method group drops one matching subscription and does nothing if
                // none exists.
                controller.SymbolValue.OnValidation -= SymbolValue_OnValidation;
            }
        }

        private void SymbolValue_OnValidation(object sender, Symbols.ValidationEventArgs e)
        {
            // The returned message is discarded; only the errors set or cleared on the two symbol
            // values matter here.
            CheckConstraints();
        }

        /// <summary>
        /// Returns null both when the controller has no symbol value and when that value is not
        /// numeric.
        /// </summary>
        private Symbols.INumericSymbolValue SymbolValue(PropertyStepController controller)
        {
            if (controller.SymbolValue != null)
            {
                return controller.SymbolValue as Symbols.INumericSymbolValue;
            }
            return null;
        }

        private string CheckConstraints()
        {
            Symbols.INumericSymbolValue firstSymbolValue = SymbolValue(m_FirstValueController);
            Symbols.INumericSymbolValue secondSymbolValue = SymbolValue(m_SecondValueController);
            if (firstSymbolValue != null)
            {
                // Errors are cleared before any early return, so a stale message from an earlier
                // check disappears even when no comparison is made.
                firstSymbolValue.ConstraintError.ResetError();
            }

            if (secondSymbolValue != null)
            {
                secondSymbolValue.ConstraintError.ResetError();
            }

            // A missing or non-numeric value disables the comparison; the check then passes.
            if (firstSymbolValue == null || secondSymbolValue == null)
            {
                return null;
            }

            // A value that already failed its own validation is not compared, so only its own
            // error shows.
            if (firstSymbolValue.ValidationState.Failed || secondSymbolValue.ValidationState.Failed)
            {
                return null;
            }

            double? firstValue = firstSymbolValue.Value;
            double? secondValue = secondSymbolValue.Value;
            // If either value is empty, no constraint is evaluated and the check passes.
            if (firstValue.HasValue && secondValue.HasValue)
            {
                foreach (BinaryConstraint constraint in m_Constraints)
                {
                    // A false result is a violation; the first failing constraint wins and later
                    // ones are not evaluated. Example: with LowerThanConstraint and values 5 and
                    // 3, the condition is false, both fields get its message and it is returned.
                    if (constraint.Condition(firstValue.Value, secondValue.Value) == false)
                    {
                        firstSymbolValue.ConstraintError.SetError(constraint.ErrorMessage);
                        secondSymbolValue.ConstraintError.SetError(constraint.ErrorMessage);
                        return constraint.ErrorMessage;
                    }
                }
            }

            return null;
        }


    }


    /// <summary>
    /// Controller for MinMax limit tests
    /// </summary>
    public class MinMaxController
    {
        private PropertyStepTextController m_LowerLimitController;
        private PropertyStepTextController m_UpperLimitController;
        private IEditorComponent m_Component;
        /// <summary>
        /// Zero lets the upper limit equal the lower limit; a larger span demands a gap between
        /// them.
        /// </summary>
        private double m_MinimumValueSpan = 0.0;
        /// <summary>
        /// Filled from resources by InitErrorMessages in every constructor; the property setter can
        /// replace it later.
        /// </summary>
        private string m_LimitConstraintErrorMessage;

        /// <summary>
        /// Constructs an new MinMaxController
        /// </summary>
        /// <param name="parentComponent"></param>
        /// <param name="symbol"></param>
        /// <param name="lowerLimitController"></param>
        /// <param name="upperLimitController"></param>
        public MinMaxController(IEditorComponent parentComponent, Symbols.Client.ISymbol symbol, PropertyStepTextController lowerLimitController, PropertyStepTextController upperLimitController)
        {
            // Validated before anything is created, so a rejected call adds no child component to
            // the parent.
            if (parentComponent == null)
            {
                throw new ArgumentNullException("parentComponent");
            }
            if (symbol == null)
            {
                throw new ArgumentNullException("symbol");
            }
            if (lowerLimitController == null)
            {
                throw new ArgumentNullException("lowerLimitController");
            }
            if (upperLimitController == null)
            {
                throw new ArgumentNullException("upperLimitController");
            }

            m_LowerLimitController = lowerLimitController;
            m_UpperLimitController = upperLimitController;

            CreateComponent(parentComponent, symbol);
            // Runs after the component exists; the message is only read during checks.
            InitErrorMessages();
        }



        /// <summary>
        /// Constructs an new MinMaxController
        /// </summary>
        /// <param name="parentComponent"></param>
        /// <param name="structure"></param>
        /// <param name="lowerLimitControl"></param>
        /// <param name="upperLimitControl"></param>
        public MinMaxController(IEditorComponent parentComponent, Symbols.Client.IStruct structure, Control lowerLimitControl, Control upperLimitControl)
        {
            if (parentComponent == null)
            {
                throw new ArgumentNullException("parentComponent");
            }
            if (structure == null)
            {
                throw new ArgumentNullException("structure");
            }
            if (lowerLimitControl == null)
            {
                throw new ArgumentNullException("lowerLimitControl");
            }
            if (upperLimitControl == null)
            {
                throw new ArgumentNullException("upperLimitControl");
            }

            // The structure serves as the component's symbol, and its children named LowerLimit
            // and UpperLimit are bound to the two controls below.
            CreateComponent(parentComponent, structure);

            // Needs m_Component from the previous line, because CreateController resolves the path
            // against its symbol.
            m_LowerLimitController = CreateController("LowerLimit", lowerLimitControl);
            m_UpperLimitController = CreateController("UpperLimit", upperLimitControl);

            InitErrorMessages();
        }

        /// <summary>
        /// Constructs an new MinMaxController
        /// </summary>
        /// <param name="parentComponent"></param>
        /// <param name="symbol"></param>
        /// <param name="lowerLimitControl"></param>
        /// <param name="upperLimitControl"></param>
        /// <param name="lowerLimitSymbolPath"></param>
        /// <param name="upperLimitSymbolPath"></param>
        public MinMaxController(IEditorComponent parentComponent, Symbols.Client.ISymbol symbol, Control lowerLimitControl, Control upperLimitControl, string lowerLimitSymbolPath, string upperLimitSymbolPath)
        {
            if (parentComponent == null)
            {
                throw new ArgumentNullException("parentComponent");
            }
            if (symbol == null)
            {
                throw new ArgumentNullException("symbol");
            }
            if (lowerLimitControl == null)
            {
                throw new ArgumentNullException("lowerLimitControl");
            }
            if (upperLimitControl == null)
            {
                throw new ArgumentNullException("upperLimitControl");
            }
            if (lowerLimitSymbolPath == null)
            {
                throw new ArgumentNullException("lowerLimitSymbolPath");
            }
            if (upperLimitSymbolPath == null)
            {
                throw new ArgumentNullException("upperLimitSymbolPath");
            }

            CreateComponent(parentComponent, symbol);

            // The component must exist first; each path is resolved under the given symbol.
            m_LowerLimitController = CreateController(lowerLimitSymbolPath, lowerLimitControl);
            m_UpperLimitController = CreateController(upperLimitSymbolPath, upperLimitControl);

            InitErrorMessages();
        }

        /// <summary>
        /// Same pattern as the other controller class: requires m_Component to be set, discards the
        /// result of Symbol.Child and binds the control to the path.
        /// </summary>
        private PropertyStepTextController CreateController(string symbolPath, Control textBox)
        {
            if (symbolPath == null)
            {
                throw new ArgumentNullException("symbolPath");
            }
            if (textBox == null)
            {
                throw new ArgumentNullException("textBox");
            }

            //Check whether the symbol is defined in the definition
            m_Component.Symbol.Child(symbolPath);

            //Now create the PropertyStepController corresponding to the control
            return new PropertyStepTextController(m_Component, textBox, symbolPath);
        }

        private void CreateComponent(IEditorComponent parentComponent, Symbols.Client.ISymbol symbol)
        {
            m_Component = parentComponent.CreateComponent(symbol);
            m_Component.PageValidationEvent += new EventHandler<PageValidationArgs>(m_Component_PageValidationEvent);
            m_Component.PageEnterEvent += new EventHandler<PageEnterArgs>(m_Component_PageEnterEvent);
            m_Component.PageLeaveEvent += new EventHandler<PageLeaveArgs>(m_Component_PageLeaveEvent);
            parentComponent.Children.Add(m_Component);
        }

        private void InitErrorMessages()
        {
            // Resets to the resource text; a message set earlier through the property would be
            // overwritten if this ran again.
            m_LimitConstraintErrorMessage = Properties.Resources.LimitsOutOfRange;
        }

        /// <summary>
        /// Gets the lower limit controller
        /// </summary>
        public PropertyStepTextController LowerLimitController
        {
            get
            {
                return m_LowerLimitController;
            }
        }

        /// <summary>
        /// Gets the upper limit controller
        /// </summary>
        public PropertyStepTextController UpperLimitController
        {
            get
            {
                return m_UpperLimitController;
            }
        }

        /// <summary>
        /// Gets or sets the minimum value span
        /// </summary>
        public double MinimumValueSpan
        {
            get
            {
                return m_MinimumValueSpan;
            }
            set
            {
                // An unchanged value returns without rechecking; NaN never equals anything, so it
                // always reaches the NaN test.
                if (value == m_MinimumValueSpan)
                {
                    return;
                }
                if (Double.IsNaN(value))
                {
                    throw new ArgumentException("Not a valid value", "value");
                }
                // Zero is accepted despite the message; only values below zero are rejected.
                if (value < 0.0)
                {
                    throw new ArgumentException("Must be a positive value", "value");
                }

                m_MinimumValueSpan = value;
                // Rechecks at once, so both fields' errors reflect the new span without waiting
                // for page validation.
                CheckConstraints();
            }
        }

        /// <summary>
        /// Gets or sets limit constraint error message
        /// </summary>
        public string LimitConstraintErrorMessage
        {
            get
            {
                return m_LimitConstraintErrorMessage;
            }
            set
            {
                // No null or equality test here; every assignment reruns the check, so a shown
                // error picks up the new text.
                m_LimitConstraintErrorMessage = value;
                CheckConstraints();
            }
        }
        /// <summary>
        /// Subscribes to validation of both limit values while the page is shown, so editing either
        /// limit rechecks the pair.
        /// </summary>
        private void m_Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            RegisterDataValidationEvent(m_LowerLimitController);
            RegisterDataValidationEvent(m_UpperLimitController);
        }

        /// <summary>
        /// Undoes the page-enter subscriptions so that edits made while the page is hidden trigger
        /// no check.
        /// </summary>
        private void m_Component_PageLeaveEvent(object sender, PageLeaveArgs e)
        {
            UnregisterDataValidationEvent(m_LowerLimitController);
            UnregisterDataValidationEvent(m_UpperLimitController);
        }

        private void m_Component_PageValidationEvent(object sender, PageValidationArgs e)
        {
            // activeLower is true only when IsActive explicitly reports false; a null IsActive
            // does not set it.
            bool activeLower = (m_LowerLimitController.EditorComponent.IsActive.HasValue && m_LowerLimitController.EditorComponent.IsActive.Value == false);
            bool activeUpper = (m_UpperLimitController.EditorComponent.IsActive.HasValue && m_UpperLimitController.EditorComponent.IsActive.Value == false);

            // Either component being explicitly inactive skips the check, and the page passes with
            // earlier errors left as they were.
            if (!activeLower && !activeUpper)
            {
                string message = CheckConstraints();
                if (message != null)
                {
                    // Fails page validation with the same text that was set on both limit values.
                    e.Fail(message);
                }
            }
        }

        private void RegisterDataValidationEvent(PropertyStepTextController controller)
        {
            if (controller.SymbolValue != null)
            {
                controller.SymbolValue.OnValidation += new EventHandler<Symbols.ValidationEventArgs>(SymbolValue_OnValidation);
            }
        }

        private void UnregisterDataValidationEvent(PropertyStepTextController controller)
        {
            if (controller.SymbolValue != null)
            {
                controller.SymbolValue.OnValidation -= SymbolValue_OnValidation;
            }
        }

        /// <summary>
        /// Triggered by validation of either limit; the returned message is ignored and only the
        /// errors set on the values count.
        /// </summary>
        private void SymbolValue_OnValidation(object sender, Symbols.ValidationEventArgs e)
        {
            CheckConstraints();
        }

        /// <summary>
        /// Returns null for a missing value and for a non-numeric one; the explicit is test gives
        /// the same result as the as cast alone.
        /// </summary>
        private Symbols.INumericSymbolValue SymbolValue(PropertyStepTextController controller)
        {
            if (controller.SymbolValue == null)
            {
                return null;
            }
            if (!(controller.SymbolValue is Symbols.INumericSymbolValue))
            {
                return null;
            }
            return controller.SymbolValue as Symbols.INumericSymbolValue;
        }

        private string CheckConstraints()
        {
            Symbols.INumericSymbolValue lowerLimitSymbolValue = SymbolValue(m_LowerLimitController);
            Symbols.INumericSymbolValue upperLimitSymbolValue = SymbolValue(m_UpperLimitController);
            // Both errors are cleared first, so a previous violation disappears even when the
            // comparison below is skipped.
            if (lowerLimitSymbolValue != null)
            {
                lowerLimitSymbolValue.ConstraintError.ResetError();
            }

            if (upperLimitSymbolValue != null)
            {
                upperLimitSymbolValue.ConstraintError.ResetError();
            }

            // With either limit missing or non-numeric, no comparison is made and the check
            // passes.
            if (lowerLimitSymbolValue == null || upperLimitSymbolValue == null)
            {
                return null;
            }

            // Compares only when both limits report successful validation; otherwise their own
            // validation errors stand alone.
            if (lowerLimitSymbolValue.ValidationState.Success && upperLimitSymbolValue.ValidationState.Success)
            {
                // Lifted nullable arithmetic: if either Value is null the comparison is false and
                // no error is set. Example: lower 10, span 2 and upper 11 gives 11 < 12, a
                // violation; upper 12 passes.
                if (upperLimitSymbolValue.Value < (lowerLimitSymbolValue.Value + m_MinimumValueSpan))
                {
                    string message = m_LimitConstraintErrorMessage;
                    lowerLimitSymbolValue.ConstraintError.SetError(message);
                    upperLimitSymbolValue.ConstraintError.SetError(message);
                    // Both limits carry the same message, and the caller decides whether it fails
                    // the page.
                    return message;
                }
            }

            return null;
        }


    }
}
