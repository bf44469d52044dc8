using System;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
  /// <summary>
  /// Keeps four numeric fields of one symbol consistent. The upper limit must not be below the
  /// lower limit, and the lower limit plus the maximum deviation must not exceed the upper limit.
  /// The nominal value must lie within the limits. Each failed rule sets constraint errors on the
  /// fields involved.
  /// </summary>
  public class MinMaxDeviationController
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
    /// Reference to the controller responsible for the max deviation symbol
    /// </summary>
    private PropertyStepTextController m_MaxDeviationValueController;

    /// <summary>
    /// A reference to the editor component for this controller.
    /// </summary>
    private IEditorComponent m_Component;

    /// <summary>
    /// Error message in case limit constraint failed
    /// </summary>
    string m_LimitConstraintErrorMessage;

    /// <summary>
    /// Error message in case value constraint failed
    /// </summary>
    string m_NominalValueConstraintErrorMessage;

    /// <summary>
    /// Error message in case deviation constraint failed
    /// </summary>
    string m_DeviationConstraintErrorMessage;

    /// <summary>
    /// A helper to check the constraint of different values
    /// </summary>
    PropertyStepConstraintChecker m_ConstraintChecker;
    #endregion Attribute

    #region Constructor
    /// <summary>
    /// Create an instance of this class
    /// </summary>
    /// <param name="parentComponent">The parent component</param>
    /// <param name="symbol">The symbol</param>
    /// <param name="lowerLimitController">The control for lower limit</param>
    /// <param name="upperLimitController">The control for upper limit</param>
    /// <param name="nominalValueController">The control for nominal value</param>
    /// <param name="maxDeviationValueController">The control for deviation value</param>
    public MinMaxDeviationController(IEditorComponent parentComponent, Symbols.Client.ISymbol symbol, PropertyStepTextController lowerLimitController, PropertyStepTextController upperLimitController, PropertyStepTextController nominalValueController, PropertyStepTextController maxDeviationValueController)
    {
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
      if (maxDeviationValueController == null)
        throw new ArgumentNullException("maxDeviationValueController");

      m_LowerLimitController = lowerLimitController;
      // All four controllers are switched to fail on constraint errors. The rules below report
      // problems only by setting constraint errors on these controllers' symbol values.
      m_LowerLimitController.FailOnConstraintError = true;
      m_UpperLimitController = upperLimitController;
      m_UpperLimitController.FailOnConstraintError = true;
      m_NominalValueController = nominalValueController;
      m_NominalValueController.FailOnConstraintError = true;
      m_MaxDeviationValueController = maxDeviationValueController;
      m_MaxDeviationValueController.FailOnConstraintError = true;
      // Must run before the checker is built, because the checker receives m_Component, which
      // stays null until this call.
      CreateComponent(parentComponent, symbol);

      // The checker watches all four controllers and raises OnCheckConstraints, which reruns
      // CheckConstraints.
      PropertyStepController[] controller = new PropertyStepController[] { m_LowerLimitController, m_UpperLimitController, m_NominalValueController, m_MaxDeviationValueController };
      m_ConstraintChecker = new PropertyStepConstraintChecker(m_Component, controller);
      m_ConstraintChecker.OnCheckConstraints += new EventHandler<EventArgs>(m_ConstraintChecker_OnCheckConstraints);
      // The messages are assigned to the fields directly, so no check runs here, unlike the public
      // setters.
      InitErrorMessages();
    }

    void m_ConstraintChecker_OnCheckConstraints(object sender, EventArgs e)
    {
      CheckConstraints();
    }

    /// <summary>
    /// Create the editor component for this instance.
    /// </summary>
    /// <param name="parentComponent">The parent component</param>
    /// <param name="symbol">The symbol to retrieve the component for.</param>
    private void CreateComponent(IEditorComponent parentComponent, Symbols.Client.ISymbol symbol)
    {
      m_Component = parentComponent.CreateComponent(symbol);
      parentComponent.Children.Add(m_Component);
    }

    /// <summary>
    /// Initialize the error texts.
    /// </summary>
    void InitErrorMessages()
    {
      m_LimitConstraintErrorMessage = Properties.Resources.LimitsOutOfRange;
      m_NominalValueConstraintErrorMessage = Properties.Resources.NominalValueOutOfLimits;
      m_DeviationConstraintErrorMessage = Properties.Resources.MaximumDeviationOutOfLimits;
    }

    #endregion Constructor

    #region Properties
    /// <summary>
    /// Error message in case of a constraint error condition.
    /// </summary>
    public string LimitConstraintErrorMessage
    {
      set 
      { 
        m_LimitConstraintErrorMessage = value;
        // Reruns the checks so fields that currently fail pick up the new text.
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

    /// <summary>
    /// Error message in case of a constraint error condition.
    /// </summary>
    public string DeviationConstraintErrorMessage
    {
      set 
      { 
        m_DeviationConstraintErrorMessage = value;
        CheckConstraints();
      }
      get { return m_DeviationConstraintErrorMessage; }
    }
    #endregion Properties

    #region Events
    /// <summary>
    /// Handles the validation of a symbol value.
    /// This is used to check whether the given values are valid.
    /// </summary>
    /// <param name="sender"><see cref="object"/> The sender of the event.</param>
    /// <param name="e"><see cref="ValidationEventArgs"/> The event arguments.</param>
    void SymbolValue_OnValidation(object sender, Symbols.ValidationEventArgs e)
    {
      CheckConstraints();
    }
    #endregion Events

    #region Private Methods

    /// <summary>
    /// This functions checks the constraints.
    /// It is called when one of the symbols changes.
    /// </summary>
    void CheckConstraints()
    {
      foreach (PropertyStepTextController controller in new[] { m_LowerLimitController, m_UpperLimitController, m_NominalValueController, m_MaxDeviationValueController })
        if (controller.SymbolValue != null)
          controller.SymbolValue.ConstraintError.ResetError();
      // In a run where the limit or deviation rule fails, the nominal value is not checked.
      if (CheckUpperLowerLimit())
        CheckNominalValue();
    }

    /// <summary>
    /// This function compares the lower and upper limit symbol.
    /// If the are invalid (upper limit is smaller then lower limit), an error will be reported.
    /// </summary>
    /// <returns>True if values are valid or one of the values is missing, false if values are invalid</returns>
    bool CheckUpperLowerLimit()
    {
      // Check the limit constraint: upper limit can not be smaller then the lower limit value
      if (m_LowerLimitController.ValueAsDouble != null && m_UpperLimitController.ValueAsDouble != null)
      {
        // ValueAsDouble is nullable, so the order check runs only when both limits are set. Equal
        // limits pass.
        if (m_UpperLimitController.ValueAsDouble < m_LowerLimitController.ValueAsDouble)
        {
          m_LowerLimitController.SymbolValue.ConstraintError.SetError(m_LimitConstraintErrorMessage);
          m_UpperLimitController.SymbolValue.ConstraintError.SetError(m_LimitConstraintErrorMessage);
          return false;
        }
      }

      // Check whether the max deviation value doesn't exceed the upper and lower limit
      if(m_MaxDeviationValueController.ValueAsDouble != null)
      {
        // The deviation must fit in the span between the limits. With lower 10 and deviation 3, an
        // upper of 12 fails because 12 < 13, and an upper of 13 passes. If either limit is
        // missing, the lifted sum is null, so the comparison is false and no error is set. This
        // rule also runs when the order check was skipped for a missing limit.
        if (m_UpperLimitController.ValueAsDouble < m_LowerLimitController.ValueAsDouble + m_MaxDeviationValueController.ValueAsDouble)
        {
          m_UpperLimitController.SymbolValue.ConstraintError.SetError(m_DeviationConstraintErrorMessage);
          m_LowerLimitController.SymbolValue.ConstraintError.SetError(m_DeviationConstraintErrorMessage);
          m_MaxDeviationValueController.SymbolValue.ConstraintError.SetError(m_DeviationConstraintErrorMessage);
          return false;
        }
      }

      return true;
    }


    /// <summary>
    /// Checks the nominal value against the lower and upper limit.
    /// </summary>
    void CheckNominalValue()
    {
      // Without a nominal value there is nothing to compare.
      if (m_NominalValueController.ValueAsDouble == null)
        return;

      // Each limit is checked on its own, so a missing limit skips only its side. The bounds are
      // inclusive: a nominal value equal to a limit passes.
      if (m_UpperLimitController.ValueAsDouble != null)
      {
        if (m_NominalValueController.ValueAsDouble > m_UpperLimitController.ValueAsDouble)
        {
          // Both the nominal value and the limit it crosses are flagged.
          m_NominalValueController.SymbolValue.ConstraintError.SetError(m_NominalValueConstraintErrorMessage);
          m_UpperLimitController.SymbolValue.ConstraintError.SetError(m_NominalValueConstraintErrorMessage);
        }
      }

      if (m_LowerLimitController.ValueAsDouble != null)
      {
        if (m_NominalValueController.ValueAsDouble < m_LowerLimitController.ValueAsDouble)
        {
          m_NominalValueController.SymbolValue.ConstraintError.SetError(m_NominalValueConstraintErrorMessage);
          m_LowerLimitController.SymbolValue.ConstraintError.SetError(m_NominalValueConstraintErrorMessage);
          return;
        }
      }
    }

    #endregion Private Methods

  }
}
