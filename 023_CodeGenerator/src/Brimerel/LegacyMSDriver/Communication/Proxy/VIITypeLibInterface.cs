/*
 * Command objects that each wrap one call on a VIController's type-library interface, invoked by
 * function name through ExecuteInterfaceFunction. Each command starts INITIALIZED. ExecuteCommand
 * packs the arguments into an object array, calls the controller, stores the call status in
 * CommunicationResult and stores the function's return value in Result. A null controller only
 * sets ControllerNotInstanciated. Calls that return data through by-reference arguments mark those
 * slots with a ParameterModifier and read the data back from the same array after the call. The
 * ExecuteDirectly variants wrap ExecuteCommand, reduce the outcome to a bool and trace failures
 * instead of letting exceptions escape.
 */
using System;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

using VIDRIVERDOMAINLib;
namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
  #region QueryInformation(ConfigurationHelpAvailable)

  /// <summary>
  /// Executes the the QueryInformation(ConfigurationHelpAvailable) function from the proxy object.
  /// </summary>
  [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", 
                   Justification="instantiated from extern module")]

  internal class VIQueryConfigurationHelp : IVICommand
  {
    #region Fields

    private CommunicationQueue m_queue;
    /// <summary>
    /// The same function name serves several queries; the InformationType argument selects which
    /// piece of information comes back.
    /// </summary>
    private const string FunctionName = "QueryInformation";

    #endregion

    #region ICommunicationCommand Members

    public Brimerel.LegacyMSDriver.CommandState CmdState { get; set; }

    public VICommunicationResult CommunicationResult { get; set; }

    public object Result { get; set; }

    public Exception CommunicationException { get; set; }

    #endregion
    #region Constructors

    public VIQueryConfigurationHelp()
    {
      CmdState = CommandState.INITIALIZED;
    }

    public VIQueryConfigurationHelp(CommunicationQueue queue)
    {
      CmdState = CommandState.INITIALIZED;
      this.m_queue = queue;
    }

    #endregion
    #region ICommunicationCommand Members

    public void ExecuteCommand(VIController viController)
    {
      if (viController != null)
      {
        // The enum is cast to int, so the interface function receives a plain integer rather than
        // the enum type.
        object[] parameters = new object[] { (int)InformationType.ConfigurationHelpAvailable };
        // The call is audited before it is made, so a call that fails or throws still leaves a
        // trace in the audit log.
        viController.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.Details, string.Format(Properties.Resources.infoCallFunction1,
                                                        FunctionName,
                                                        InformationType.ConfigurationHelpAvailable.ToString()));
        object pReturnValue;
        // typeof(bool) is the expected return type handed to the controller; the raw return value
        // is copied to Result whatever the status.
        this.CommunicationResult = viController.ExecuteInterfaceFunction(FunctionName, parameters, typeof(bool), out pReturnValue);
        this.Result = pReturnValue;
        // The completion audit, including the returned value, is written only on Success; other
        // results are left for the caller to inspect.
        if (this.CommunicationResult == VICommunicationResult.Success)
        {
          viController.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.Details
                                    , string.Format(Properties.Resources.infoFunctionCalled, FunctionName, this.Result));
        }
      }
      else
      {
        this.CommunicationResult = VICommunicationResult.ControllerNotInstanciated;
      }
    }

    /// <summary>
    /// Success here depends only on CommunicationResult, not on the value in Result, so a
    /// successful call that answers false still returns true.
    /// </summary>
    public bool ExecuteDirectly(VIController viController)
    {
      bool success = false;
      try
      {
        this.ExecuteCommand(viController);

        if (this.CommunicationResult == VICommunicationResult.Success)
        {
          success = true;
        }
        else
        {
          System.Diagnostics.Trace.WriteLine("QueryInformation(ConfigurationHelpAvailable) failed. CmdState:" + this.CmdState.ToString() +
              "  CommunicationResult: " + CommunicationResult.ToString() + "  CommunicationException:" + this.CommunicationException);
        }
      }
      catch (Exception ex)
      {
        // Exceptions from ExecuteCommand or the controller are traced with message and stack, and
        // the method then returns false.
        System.Diagnostics.Trace.WriteLine("QueryInformation(ConfigurationHelpAvailable) failed. Exception:" + ex.Message + "  stacktrace:" + ex.StackTrace);
      }
      return success;
    }

    #endregion
  }
  #endregion
  #region QueryInformation(DeviceFamily)

  /// <summary>
  /// Executes the the QueryInformation(DeviceFamily) function from the proxy object.
  /// </summary>
  [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", 
                   Justification="instantiated from extern module")]

  internal class VIQueryDeviceFamily : IVICommand
  {
    #region Fields

    private CommunicationQueue m_queue;
    private const string FunctionName = "QueryInformation";

    #endregion

    #region ICommunicationCommand Members

    public Brimerel.LegacyMSDriver.CommandState CmdState { get; set; }

    public VICommunicationResult CommunicationResult { get; set; }

    public object Result { get; set; }

    public Exception CommunicationException { get; set; }

    #endregion
    #region Constructors

    public VIQueryDeviceFamily()
    {
      this.CmdState = CommandState.INITIALIZED;
    }

    public VIQueryDeviceFamily(CommunicationQueue queue)
    {
      this.CmdState = CommandState.INITIALIZED;
      this.m_queue = queue;
    }

    #endregion
    #region ICommunicationCommand Members

    public void ExecuteCommand(VIController viController)
    {
      if (viController != null)
      {
        object[] parameters = new object[] { (int)InformationType.DeviceFamily };
        viController.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.Details, string.Format(Properties.Resources.infoCallFunction1,
                                                        FunctionName,
                                                        InformationType.DeviceFamily.ToString()));
        object pReturnValue;
        // Unlike the configuration-help query, the expected return type is DeviceFamily, so Result
        // carries the family value on success.
        this.CommunicationResult = viController.ExecuteInterfaceFunction(FunctionName, parameters, typeof(DeviceFamily), out pReturnValue);
        this.Result = pReturnValue;
        if (this.CommunicationResult == VICommunicationResult.Success)
        {
          viController.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.Details
                                    , string.Format(Properties.Resources.infoFunctionCalled, FunctionName, this.Result));
        }
      }
      else
      {
        this.CommunicationResult = VICommunicationResult.ControllerNotInstanciated;
      }
    }

    public bool ExecuteDirectly(VIController viController)
    {
      bool success = false;
      try
      {
        this.ExecuteCommand(viController);

        // As with the other query, the returned family is not checked; a caller needs Result to
        // read it.
        if (this.CommunicationResult == VICommunicationResult.Success)
        {
          success = true;
        }
        else
        {
          System.Diagnostics.Trace.WriteLine("QueryInformation(DeviceFamily) failed. CmdState:" + this.CmdState.ToString() +
              "  CommunicationResult: " + CommunicationResult.ToString() + "  CommunicationException:" + this.CommunicationException);
        }
      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine("QueryInformation(DeviceFamily) failed. Exception:" + ex.Message + "  stacktrace:" + ex.StackTrace);
      }
      return success;
    }

    #endregion
  }
  #endregion
  #region VIGetPropertiesCommand

  [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", 
                   Justification="instantiated from extern module")]

  internal class VIGetPropertiesCommand : IVICommand
  {
    /// <summary>
    /// Property ids to request; ExecuteCommand narrows each one to short before the call.
    /// </summary>
    public int[] List { get; set; }
    /// <summary>
    /// Property objects updated in array order from the returned values, so index i here pairs with
    /// index i in List.
    /// </summary>
    public VIDriverProperties.Property[] Properties { get; set; }
    /// <summary>
    /// Raw values returned by the interface function, or null if it did not hand back an object
    /// array.
    /// </summary>
    public object[] Values { get; set; }

    #region ICommunicationCommand Members

    public Brimerel.LegacyMSDriver.CommandState CmdState { get; set; }

    public VICommunicationResult CommunicationResult { get; set; }

    public object Result { get; set; }

    public Exception CommunicationException { get; set; }

    #endregion
    #region Constructors

    public VIGetPropertiesCommand(int[] list, VIDriverProperties.Property[] properties)
    {
      this.List = list;
      this.Properties = properties;
      this.CmdState = CommandState.INITIALIZED;
    }

    /// <summary>
    /// Lets one instance be reused for another request: it replaces both arrays and resets the
    /// state to INITIALIZED.
    /// </summary>
    public void Initialize(int[] list, VIDriverProperties.Property[] properties)
    {
      this.List = list;
      this.Properties = properties;
      this.CmdState = CommandState.INITIALIZED;

    }
    #endregion
    #region ICommunicationCommand Members

    public void ExecuteCommand(VIController viController)
    {
      if (viController != null)
      {
        // The interface function takes a short array. In the default unchecked context, an id
        // above 32767 wraps, for example 40000 becomes -25536.
        short[] temp = new short[this.List.Length];
        for (int i = 0; i < this.List.Length; i++)
        {
          temp[i] = (short)List[i];
        }
        // The second slot is a placeholder that the interface function replaces with the array of
        // values.
        object[] parameters = new object[] { temp, new object[1] };
        // The modifier marks only the second argument as by-reference, so the id array is passed
        // by value and the values come back in parameters[1].
        ParameterModifier pm = new ParameterModifier(2);
        pm[1] = true;

        ParameterModifier[] parameterModifier = new ParameterModifier[] { pm };


        this.CommunicationResult = viController.ExecuteInterfaceFunction("GetProperties", parameters, parameterModifier, typeof(bool), out object pReturnValue);


        // The 'as' cast yields null rather than throwing if the slot does not hold an object
        // array, and the update loop is then skipped.
        this.Values = parameters[1] as object[];
        Result = pReturnValue;
        if (Values != null)
        {
          // Only the overlap of the two arrays is applied. With 5 returned values and 3
          // properties, properties 0 to 2 get values 0 to 2 and the last two values are ignored;
          // with fewer values than properties, the extra properties keep their old values.
          int length = Math.Min(Values.Length, this.Properties.Length);
          for (int i = 0; i < length; i++)
          {
            this.Properties[i].UpdateValue(Values[i]);
          }
        }
      }
      else
      {
        this.CommunicationResult = VICommunicationResult.ControllerNotInstanciated;
      }
    }

    #endregion
  }
  #endregion VIGetProperties
  #region VIGetPropertyDescriptionCommand

  [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", 
                   Justification="instantiated from extern module")]
  internal class VIGetPropertyDescriptionCommand : IVICommand
  {
    /// <summary>
    /// Text returned through the by-reference argument, filled by ExecuteCommand.
    /// </summary>
    public string PropertyDescription { get; set; }

    #region ICommunicationCommand Members

    public Brimerel.LegacyMSDriver.CommandState CmdState { get; set; }

    public VICommunicationResult CommunicationResult { get; set; }

    public object Result { get; set; }

    public Exception CommunicationException { get; set; }

    #endregion

    #region Constructors

    public VIGetPropertyDescriptionCommand()
    {
      this.CmdState = CommandState.INITIALIZED;
    }
    #endregion
    #region ICommunicationCommand Members

    public void ExecuteCommand(VIController viController)
    {
      if (viController != null)
      {
        string description = string.Empty;
        // The single argument starts as an empty string and is marked by-reference below, so the
        // interface function can replace it with the description text.
        object[] parameters = new object[] { description };
        ParameterModifier pm = new ParameterModifier(1);
        pm[0] = true;

        ParameterModifier[] parameterModifier = new ParameterModifier[] { pm };


        this.CommunicationResult = viController.ExecuteInterfaceFunction("GetPropertyDescriptions", parameters, 
                                                                         parameterModifier, typeof(bool), out object pReturnValue);


        // The 'as' cast leaves PropertyDescription null if the slot does not hold a string after
        // the call.
        this.PropertyDescription = parameters[0] as string;
        Result = pReturnValue;
      }
      else
      {
        this.CommunicationResult = VICommunicationResult.ControllerNotInstanciated;
      }
    }

    public bool ExecuteDirectly(VIController viController, out string propertyDescription)
    {
      bool success = false;
      // The out value is set before anything can fail, so callers always receive a non-null string
      // on a false result.
      propertyDescription = string.Empty;
      try
      {
        this.ExecuteCommand(viController);

        // Unlike the query commands, this also requires Result to be a boolean true; a successful
        // call that returns false, or a non-bool, leaves propertyDescription empty and returns
        // false.
        if (this.CommunicationResult == VICommunicationResult.Success
           && this.Result is bool && (bool)this.Result)
        {
          propertyDescription = this.PropertyDescription;
          success = true;
        }
        else
        {
          System.Diagnostics.Trace.WriteLine("SetConfiguration failed. CmdState:" + this.CmdState.ToString() +
              "  CommunicationResult: " + CommunicationResult.ToString() + "  CommunicationException:" + this.CommunicationException);
        }
      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine("SetConfiguration failed. Exception:" + ex.Message + "  stacktrace:" + ex.StackTrace);
      }
      return success;
    }
    #endregion
  }
  #endregion VIGetPropertyDescription
  #region ChangeOperatingModeCommand

  [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", 
                   Justification="instantiated from extern module")]

  internal class VIChangeOperatingModeCommand : IVICommand
  {

    #region Fields

    private DeviceOperatingMode m_operatingMode;
    private const string FunctionName = "ChangeOperatingMode";

    #endregion
    #region ICommunicationCommand Members

    public Brimerel.LegacyMSDriver.CommandState CmdState { get; set; }

    public VICommunicationResult CommunicationResult { get; set; }

    public object Result { get; set; }

    public Exception CommunicationException { get; set; }

    #endregion
    #region Constructors

    public VIChangeOperatingModeCommand(DeviceOperatingMode operatingMode)
    {
      this.CmdState = CommandState.INITIALIZED;
      this.m_operatingMode = operatingMode;
    }

    #endregion
    #region ICommunicationCommand Members

    public void ExecuteCommand(VIController viController)
    {
      if (viController != null)
      {
        // The mode enum is passed as is, not cast to int as in the query commands.
        object[] parameters = new object[] { this.m_operatingMode };
        // The requested mode is audited before the call so the attempt is recorded even if the
        // call fails.
        viController.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.Details, string.Format(Properties.Resources.infoCallFunction1,
                                                        FunctionName,
                                                        this.m_operatingMode));
        object pReturnValue;
        this.CommunicationResult = viController.ExecuteInterfaceFunction(FunctionName, parameters, typeof(bool), out pReturnValue);
        this.Result = pReturnValue;
        if (this.CommunicationResult == VICommunicationResult.Success)
        {
          viController.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.Details
                                    , string.Format(Properties.Resources.infoFunctionCalled, FunctionName, this.Result));
        }
      }
      else
      {
        this.CommunicationResult = VICommunicationResult.ControllerNotInstanciated;
      }
    }
    #endregion
  }
  #endregion
  #region VICompareConfigurationCommand

  [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", 
                   Justification="instantiated from extern module")]
  internal class VICompareConfigurationCommand : IVICommand
  {
    private const string FunctionName = "CompareConfiguration";

    #region ICommunicationCommand Members

    public Brimerel.LegacyMSDriver.CommandState CmdState { get; set; }

    public VICommunicationResult CommunicationResult { get; set; }

    public object Result { get; set; }

    public Exception CommunicationException { get; set; }

    #endregion
    #region Instance fields

    /// <summary>
    /// Filled from the by-reference second argument after the call; it keeps its default of false
    /// until then.
    /// </summary>
    public bool Match { get; private set; }
    public byte[] Configuration { get; private set; }
    #endregion

    #region Constructors

    public VICompareConfigurationCommand(byte[] configuration)
    {
      this.CmdState = CommandState.INITIALIZED;
      this.Configuration = configuration;
    }
    #endregion
    #region ICommunicationCommand Members

    public void ExecuteCommand(VIController viController)
    {
      if (viController != null)
      {
        // The buffer is passed as given, so a null Configuration makes the UTF-8 conversion in the
        // audit call throw before the interface function runs.
        byte[] configBuffer = this.Configuration;
        bool match = false;
        object[] parameters = new object[] { configBuffer, match };
        ParameterModifier pm = new ParameterModifier(2);
        // Only the match flag is by-reference; the configuration bytes are sent by value.
        pm[0] = false;
        pm[1] = true;

        ParameterModifier[] parameterModifier = new ParameterModifier[] { pm };
        // The configuration bytes are rendered as UTF-8 text for the audit entry.
        viController.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.Details, string.Format(Properties.Resources.infoCallFunction1,
                                                         FunctionName,
                                                         System.Text.Encoding.UTF8.GetString(configBuffer)));
        this.CommunicationResult = viController.ExecuteInterfaceFunction(FunctionName, parameters, 
                                                                         parameterModifier, typeof(bool), out object returnValue);

        // The slot is unboxed without a type check. It still holds the false placed above unless
        // the call replaced it, and a non-bool there throws InvalidCastException.
        this.Match = (bool)parameters[1];
        this.Result = returnValue;

        if (this.CommunicationResult == VICommunicationResult.Success)
        {
          // A separate resource string logs both the return value and the out parameter.
          viController.AuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.Details
                                    , string.Format(Properties.Resources.infoFunctionCalled_outParam,
                                                    FunctionName, this.Result, this.Match));
        }
      }
      else
      {
        this.CommunicationResult = VICommunicationResult.ControllerNotInstanciated;
      }
    }

    #endregion
  }
  #endregion
}
