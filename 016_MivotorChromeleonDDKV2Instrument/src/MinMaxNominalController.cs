using System;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Properties;


namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
  /// <summary>
  /// This ia a class to handle three PropertyStepControllers, that reference to minimal, maximal and nominal value.
  /// It will check the constraints between the values.
  /// </summary>
  public class MinMaxNominalController
  {
    #region Attribute
    /// <summary>
    /// Reference to the controller responsible for the symbol lower limit
    /// </summary>
    private PropertyStepTextController m_LowerLimitController;

    /// <summary>
    /// Reference to the controller responsible for the symbol upper limit
    /// </summary>
    private PropertyStepTextController m_UpperLimitController;

    /// <summary>
    /// Reference to the controller responsible for the nominal value symbol
    /// </summary>
    private PropertyStepTextController m_NominalValueController;

    /// <summary>
    /// A reference to the editor component for this controller.
    /// </summary>
    private IEditorComponent m_Component;

    /// <summary>
    /// Defines the span between the lower and upper limit.
    /// </summary>
    private double m_MinimumValueSpan=0;

    /// <summary>
    /// Error message in case limit constraint failed
    /// </summary>
    string m_LimitConstraintErrorMessage;

    /// <summary>
    /// Error message in case value constraint failed
    /// </summary>
    string m_NominalValueConstraintErrorMessage;
    #endregion Attribute

    #region Constructor
    /// <summary>
    /// This instantiates an object of this class.
    /// It is used in the editor layout.
    /// </summary>
    /// <param name="parentComponent">The parent component</param>
    /// <param name="symbol">The symbol</param>
    /// <param name="lowerLimitController">The lower limit controller</param>
    /// <param name="upperLimitController">The upper limit controller</param>
    /// <param name="nominalValueController">The value controller</param>
    public MinMaxNominalController(IEditorComponent parentComponent, Symbols.Client.ISymbol symbol, PropertyStepTextController lowerLimitController, PropertyStepTextController upperLimitController, PropertyStepTextController nominalValueController)
    {
      // This overload uses the given controllers as they are. The other overloads build
      // controllers from symbol paths relative to the created component.
      if (parentComponent == null)
        throw new ArgumentNullException("parentComponent");
      if (symbol == null)
        throw new ArgumentNullException("symbol");
      if (lowerLimitController == null)
        throw new ArgumentNullException("lowerLimitController");
      if (upperLimitController == null)
        throw new ArgumentNullException("upperLimitController");
      if (nominalValueController == null)
        throw new ArgumentNullException("nominalValueController");

      m_LowerLimitController = lowerLimitController;
      m_UpperLimitController = upperLimitController;
      m_NominalValueController = nominalValueController;
      // CreateComponent also subscribes to the page validation, enter and leave events.
      CreateComponent(parentComponent, symbol);
      InitErrorMessages();
    }

    /// <summary>
    /// This instantiates an object of this class.
    /// The controllers are created for the child symbols "LowerLimit", "UpperLimit" and "Nominal".
    /// </summary>
    /// <param name="parentComponent">The editor component for the parent symbol</param>
    /// <param name="symbol">The symbol</param>
    /// <param name="lowerLimitControl">The control for the lower limit</param>
    /// <param name="upperLimitControl">The control for the upper limit</param>
    /// <param name="nominalValueControl">The control for the nominal value</param>
    public MinMaxNominalController(IEditorComponent parentComponent, Symbols.Client.ISymbol symbol, Control lowerLimitControl, Control upperLimitControl, Control nominalValueControl)
    {
      if (parentComponent == null)
        throw new ArgumentNullException("parentComponent");
      if (symbol == null)
        throw new ArgumentNullException("symbol");
      if (lowerLimitControl == null)
        throw new ArgumentNullException("lowerLimitControl");
      if (upperLimitControl == null)
        throw new ArgumentNullException("upperLimitControl");
      if (nominalValueControl == null)
        throw new ArgumentNullException("nominalValueControl");

      // Must come first, because CreateController reads m_Component.Symbol and passes m_Component
      // to each new controller.
      CreateComponent(parentComponent, symbol);

      symbol.Child("LowerLimit");
      // The three fields are the fixed children "LowerLimit", "UpperLimit" and "Nominal" of the
      // given symbol.
      m_LowerLimitController = CreateController("LowerLimit", lowerLimitControl);
      m_UpperLimitController = CreateController("UpperLimit", upperLimitControl);
      m_NominalValueController = CreateController("Nominal", nominalValueControl);
      InitErrorMessages();
    }

    /// <summary>
    /// This instantiates an object of this class.
    /// The order of the controller is defined by the symbol paths defined with the parameters.
    /// </summary>
    /// <param name="parentComponent">The editor component for the parent symbol</param>
    /// <param name="symbol">The symbol</param>
    /// <param name="lowerLimitControl">The control for the lower limit</param>
    /// <param name="upperLimitControl">The control for the upper limit</param>
    /// <param name="nominalValueControl">The control for the nominal value</param>
    /// <param name="lowerLimitSymbolPath">The relative symbol path to the lower limit</param>
    /// <param name="upperLimitSymbolPath">The relative symbol path to the upper limit</param>
    /// <param name="nominalValueSymbolPath">The relative symbol path to the nominal value</param>
    public MinMaxNominalController(IEditorComponent parentComponent, Symbols.Client.ISymbol symbol, Control lowerLimitControl, Control upperLimitControl, Control nominalValueControl, string lowerLimitSymbolPath, string upperLimitSymbolPath, string nominalValueSymbolPath)
    {
      if (parentComponent == null)
        throw new ArgumentNullException("parentComponent");
      if (symbol == null)
        throw new ArgumentNullException("symbol");
      if (lowerLimitControl == null)
        throw new ArgumentNullException("lowerLimitControl");
      if (upperLimitControl == null)
        throw new ArgumentNullException("upperLimitControl");
      if (nominalValueControl == null)
        throw new ArgumentNullException("nominalValueControl");
      if (lowerLimitSymbolPath == null)
        throw new ArgumentNullException("lowerLimitSymbolPath");
      if (upperLimitSymbolPath == null)
        throw new ArgumentNullException("upperLimitSymbolPath");
      if (nominalValueSymbolPath == null)
        throw new ArgumentNullException("nominalValueSymbolPath");

      // Must come first, because CreateController reads m_Component.
      CreateComponent(parentComponent, symbol);

      // The paths are passed on as given and resolve relative to the symbol of m_Component.
      m_LowerLimitController = CreateController(lowerLimitSymbolPath, lowerLimitControl);
      m_UpperLimitController = CreateController(upperLimitSymbolPath, upperLimitControl);
      m_NominalValueController = CreateController(nominalValueSymbolPath, nominalValueControl);
      InitErrorMessages();
    }

    /// <summary>
    /// This function creates a property controller based on an editor component and a relative symbol path.
    /// The control will be taken with the access of the corresponding editor component
    /// </summary>
    /// <param name="symbolPath">The relative symbol path to get the symbol for</param>
    /// <param name="control">The control to register for this controller</param>
    /// <returns>The new controller</returns>
    PropertyStepTextController CreateController(string symbolPath, Control control)
    {
      if (symbolPath == null)
        throw new ArgumentNullException("symbolPath");
      if (control == null)
        throw new ArgumentNullException("control");

      m_Component.Symbol.Child(symbolPath);
      // The controller is bound to this class's component, so the path resolves against that
      // component's symbol.
      return new PropertyStepTextController(m_Component, control, symbolPath);
    }

    /// <summary>
    /// Create the editor component for this instance.
    /// </summary>
    /// <param name="parentComponent">The parent component</param>
    /// <param name="symbol">The symbol to retrieve the component for.</param>
    private void CreateComponent(IEditorComponent parentComponent, Symbols.Client.ISymbol symbol)
    {
      m_Component = parentComponent.CreateComponent(symbol);
      // Page validation runs the constraint check. Page enter and page leave attach and remove the
      // per-value validation handlers. All three are attached before the component is added to the
      // parent's children.
      m_Component.PageValidationEvent += new EventHandler<PageValidationArgs>(m_Component_PageValidationEvent);
      m_Component.PageEnterEvent += new EventHandler<PageEnterArgs>(m_Component_PageEnterEvent);
      m_Component.PageLeaveEvent += new EventHandler<PageLeaveArgs>(m_Component_PageLeaveEvent);
      parentComponent.Children.Add(m_Component);
    }

    /// <summary>
    /// Initialize the error texts.
    /// </summary>
    void InitErrorMessages()
    {
      m_LimitConstraintErrorMessage = Resources.LimitsOutOfRange;
      m_NominalValueConstraintErrorMessage = Resources.NominalValueOutOfLimits;
    }
    #endregion Constructor

    #region Properties
    /// <summary>
    /// Get the controller for the lower limit symbol.
    /// </summary>
    public PropertyStepTextController LowerLimitController
    {
      get { return m_LowerLimitController; }
    }

    /// <summary>
    /// Get the controller for the upper limit symbol.
    /// </summary>
    public PropertyStepTextController UpperLimitController
    {
      get { return m_UpperLimitController; }
    }

    /// <summary>
    /// Get the controller for the nominal value symbol.
    /// </summary>
    public PropertyStepTextController NominalValueController
    {
      get { return m_NominalValueController; }
    }

    /// <summary>
    /// Enables or disables the control by itself.
    /// </summary>
    /// <param name="enabled">Defines whether the control is enabled or disabled.</param>
    private void SetEnabled(bool enabled)
    {
      m_LowerLimitController.Control.Enabled = enabled;
      m_UpperLimitController.Control.Enabled = enabled;
      m_NominalValueController.Control.Enabled = enabled;
    }

    /// <summary>
    /// This defines the span between the minimal and the maximal value.
    /// It is used in the constraint check.
    /// </summary>
    private double MinimumValueSpan
    {
      set
      {
        // An unchanged value returns without rechecking. NaN never equals anything, so a NaN
        // always falls through and is rejected below.
        if (value == m_MinimumValueSpan)
          return;

        if (double.IsNaN(value))
          throw new ArgumentException("Not a valid value", "value");
        // Zero is allowed and is the initial value. With a span of zero, equal limits pass.
        if (value < 0)
          throw new ArgumentException("Must be a positive value", "value"); 

        m_MinimumValueSpan = value;
        // Rechecks so the new span applies at once.
        CheckConstraints();
      }
      get
      {
        return m_MinimumValueSpan;
      }
    }

    /// <summary>
    /// Error message in case of a constraint error condition.
    /// </summary>
    public string LimitConstraintErrorMessage
    {
      set
      {
        m_LimitConstraintErrorMessage = value;
        // Reruns the checks so fields currently in error get the new text.
        CheckConstraints();
      }
      get { return m_LimitConstraintErrorMessage; }
    }

    /// <summary>
    /// Error message in case of a constraint error condition.
    /// </summary>
    public string ValueConstraintErrorMessage
    {
      set
      {
        m_NominalValueConstraintErrorMessage = value;
        CheckConstraints();
      }
      get { return m_NominalValueConstraintErrorMessage; }
    }
    #endregion Properties

    #region Events

    void m_Component_PageEnterEvent(object sender, PageEnterArgs e)
    {
      // The value handlers are attached on page enter and removed on page leave. A value
      // validation therefore triggers the check only while the page is entered.
      RegisterDataValidationEvent(m_LowerLimitController);
      RegisterDataValidationEvent(m_UpperLimitController);
      RegisterDataValidationEvent(m_NominalValueController);
    }

    void m_Component_PageLeaveEvent(object sender, PageLeaveArgs e)
    {
      UnregisterDataValidationEvent(m_LowerLimitController);
      UnregisterDataValidationEvent(m_UpperLimitController);
      UnregisterDataValidationEvent(m_NominalValueController);
    }

    void m_Component_PageValidationEvent(object sender, PageValidationArgs e)
    {
      // IsActive is nullable, and only an explicit false counts as inactive; null counts as
      // active. If any of the three components is inactive, the check is skipped and the page does
      // not fail.
      bool disabled = m_LowerLimitController.EditorComponent.IsActive.HasValue && !m_LowerLimitController.EditorComponent.IsActive.Value;
      disabled |= m_UpperLimitController.EditorComponent.IsActive.HasValue && !m_UpperLimitController.EditorComponent.IsActive.Value;
      disabled |= m_NominalValueController.EditorComponent.IsActive.HasValue && !m_NominalValueController.EditorComponent.IsActive.Value;
      if (!disabled)
      {
        // This also sets the constraint errors on the fields. The returned text belongs to the
        // first rule that failed.
        string error = CheckConstraints();
        if (error != null)
        {
          e.Fail(error);
        }
      }
    }

    private void RegisterDataValidationEvent(PropertyStepTextController controller)
    {
      // A controller without a symbol value has nothing to subscribe to and is skipped.
      if (controller.SymbolValue != null)
      {
        controller.SymbolValue.OnValidation += new EventHandler<ValidationEventArgs>(SymbolValue_OnValidation);
      }
    }

    private void UnregisterDataValidationEvent(PropertyStepTextController controller)
    {
      if (controller.SymbolValue != null)
      {
        // A newly created delegate still removes the handler added on page enter, because
        // delegates compare equal by target and method.
        controller.SymbolValue.OnValidation -= new EventHandler<ValidationEventArgs>(SymbolValue_OnValidation);
      }
    }

    /// <summary>
    /// Handles the validation of a symbol value.
    /// This is used to check whether the given values are valid.
    /// </summary>
    /// <param name="sender"><see cref="object"/> The sender of the event.</param>
    /// <param name="e"><see cref="ValidationEventArgs"/> The event arguments.</param>
    void SymbolValue_OnValidation(object sender, ValidationEventArgs e)
    {
      // Only the field errors set by the check matter here; the returned message is not used.
      CheckConstraints();
    }

    /// <summary>
    /// Check whether the symbol valus references an instance of INumericSymbolValue
    /// </summary>
    /// <param name="controller">The controller for the choosen symbol</param>
    /// <returns>Null if symbol is invalid, the reference to the numeric symbol value is returned otherwise.</returns>
    private INumericSymbolValue SymbolValue(PropertyStepTextController controller)
    {
      // A missing or non-numeric symbol value gives null, and the checks treat that as an absent
      // field and skip it.
      if (controller.SymbolValue == null)
        return null;

      if (!(controller.SymbolValue is INumericSymbolValue))
        return null;

      return controller.SymbolValue as INumericSymbolValue;
    }

    #endregion Events

    #region Private Methods
    /// <summary>
    /// This functions checks the constraints.
    /// It is called when one of the symbols changes.
    /// </summary>
    /// <returns>The error message for a failed constraint check.</returns>
    string CheckConstraints()
    {
      INumericSymbolValue lowerLimitSymbolValue = SymbolValue(m_LowerLimitController);
      INumericSymbolValue upperLimitSymbolValue = SymbolValue(m_UpperLimitController);
      INumericSymbolValue nominalValueSymbolValue = SymbolValue(m_NominalValueController);

      // Errors from the previous run are cleared first, so a field ends up flagged only by rules
      // that fail now.
      if (lowerLimitSymbolValue != null)
        lowerLimitSymbolValue.ConstraintError.ResetError();
      if (upperLimitSymbolValue != null)
        upperLimitSymbolValue.ConstraintError.ResetError();
      if (nominalValueSymbolValue != null)
        nominalValueSymbolValue.ConstraintError.ResetError();
      
      // The nominal check runs only when the limits pass, because it assumes the lower limit is
      // not above the upper limit. At most one message is returned.
      string result = CheckUpperLowerLimit(lowerLimitSymbolValue, upperLimitSymbolValue);
      if (result != null)
        return result;
      return CheckNominalValue(lowerLimitSymbolValue, upperLimitSymbolValue, nominalValueSymbolValue);
    }

    /// <summary>
    /// This function compares the lower and upper limit symbol.
    /// If the are invalid (upper limit is smaller then lower limit), an error will be reported.
    /// </summary>
    /// <param name="lowerLimitSymbolValue">The lower limit symbol</param>
    /// <param name="upperLimitSymbolValue">The upper limit symbol</param>
    /// <returns>Null if values are valid, the error message if values are invalid</returns>
    string CheckUpperLowerLimit(INumericSymbolValue lowerLimitSymbolValue, INumericSymbolValue upperLimitSymbolValue)
    {
      // With either limit missing, there is nothing to compare.
      if (lowerLimitSymbolValue == null || upperLimitSymbolValue == null)
        return null;

      // Check the limit constraint: upper limit can not be smaller then the lower limit value
      if (lowerLimitSymbolValue.ValidationState.Success && upperLimitSymbolValue.ValidationState.Success)
      {
        // With MinimumValueSpan 0, lower 5 and upper 5 pass, while upper 4.9 fails. With a span of
        // 2, a lower limit of 5 needs an upper limit of at least 7.
        if (upperLimitSymbolValue.Value < (lowerLimitSymbolValue.Value + MinimumValueSpan))
        {
          string text = m_LimitConstraintErrorMessage;
          // Both limits get the same text, since the rule concerns the pair.
          lowerLimitSymbolValue.ConstraintError.SetError(text);
          upperLimitSymbolValue.ConstraintError.SetError(text);
          return text;
        }
      }
      return null;
    }

    /// <summary>
    /// Checks the nominal value against the lower and upper limit.
    /// </summary>
    /// <param name="lowerLimitSymbolValue">The lower limit symbol</param>
    /// <param name="upperLimitSymbolValue">The upper limit symbol</param>
    /// <param name="nominalValueSymbolValue">The symbol for the nominal value</param>
    /// <returns>Null if values are valid, the error message if values are invalid</returns>
     string CheckNominalValue(INumericSymbolValue lowerLimitSymbolValue, INumericSymbolValue upperLimitSymbolValue, INumericSymbolValue nominalValueSymbolValue)
    {
      if (lowerLimitSymbolValue == null || upperLimitSymbolValue == null || nominalValueSymbolValue == null)
        return null;

      // Check the value constraint: value has to be between the range
      // the limit constraint was already checked, so we know, that they are in the right order
      if (lowerLimitSymbolValue.ValidationState.Success && upperLimitSymbolValue.ValidationState.Success && nominalValueSymbolValue.ValidationState.Success)
      {
        // The bounds are inclusive: a nominal value equal to either limit passes.
        if (nominalValueSymbolValue.Value > upperLimitSymbolValue.Value ||
            nominalValueSymbolValue.Value < lowerLimitSymbolValue.Value)
        {
          string error = m_NominalValueConstraintErrorMessage;
          // Only the nominal field is flagged; the limits keep no error from this rule.
          nominalValueSymbolValue.ConstraintError.SetError(error);
          return error;
        }
      }
      return null;
    }
    #endregion Private Methods
  }
}
