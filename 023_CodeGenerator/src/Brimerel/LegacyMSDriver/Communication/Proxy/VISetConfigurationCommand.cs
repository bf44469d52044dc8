/*
 * Sends a configuration byte array to the VI's SetConfiguration function. It captures the restart
 * requirement the VI reports back through a by-reference second argument. Like its get
 * counterpart, it can run through the queue or directly on the caller's thread via
 * ExecuteDirectly. RequiresRestart starts as None and is overwritten on every execution that
 * reaches the controller.
 */
using System;
using System.Reflection;
using System.Text;
using Mivotor.Chromeleon.Symbols;
using Brimerel.LegacyMSDriver.Properties;

namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
    internal class VISetConfigurationCommand : IVICommand, ICommunicationCommand
    {
        private const string FunctionName = "SetConfiguration";

        public VISetConfigurationCommand(byte[] configuration)
        {
            CmdState = CommandState.INITIALIZED;
            Configuration = configuration;
            RequiresRestart = RequiresRestart.RequiresRestart_None;
        }

        public void ExecuteCommand(VIController viController)
        {
            if (viController != null)
            {
                byte[] configuration = Configuration;
                RequiresRestart requiresRestart = RequiresRestart.RequiresRestart_Computer;
                int force = 0;
                // The second slot starts as 0 and is marked by-reference, so after the call
                // parameters[1] holds the value the VI wrote. The configuration in the first slot
                // is passed by value.
                var parameters = new object[] { configuration, force };
                var modifiers = new ParameterModifier(2) { [0] = false, [1] = true };
                var modifiersArray = new ParameterModifier[] { modifiers };
                // The outgoing bytes are decoded as UTF-8 text for the log entry written before
                // the call.
                viController.AuditMessage(AuditLevel.Diagnostic, string.Format(Resources.infoCallFunction1, FunctionName, Encoding.UTF8.GetString(configuration)));
                object result;
                CommunicationResult = viController.ExecuteInterfaceFunction(FunctionName, parameters, modifiersArray, typeof(bool), out result);
                Result = result;
                // Read back and stored even when CommunicationResult is not Ok.
                requiresRestart = (RequiresRestart)parameters[1];
                RequiresRestart = requiresRestart;
                if (CommunicationResult == VICommunicationResult.Ok)
                {
                    viController.AuditMessage(AuditLevel.Diagnostic, string.Format(Resources.infoFunctionCalled_outParam, FunctionName, Result, requiresRestart)); 
                }
            }
            else
            {
                CommunicationResult = VICommunicationResult.ControllerNotInstanciated;
            }
        }

        public CommandState CmdState { get; set; }

        public VICommunicationResult CommunicationResult { get; set; }

        public object Result { get; set; }

        public Exception CommunicationException { get; set; }

        public byte[] Configuration { get; private set; }
      
        public RequiresRestart RequiresRestart { get; private set; }

        /// <summary>
        /// Returns true only when the call got through and the VI returned boolean true, and only
        /// then copies out requiresRestart; otherwise it stays None. CmdState is left untouched
        /// because the queue is bypassed. Exceptions are caught, traced and returned through
        /// exception.
        /// </summary>
        public bool ExecuteDirectly(VIController viController, out RequiresRestart requiresRestart, out Exception exception)
        {
            bool retValue = false;
            requiresRestart = RequiresRestart.RequiresRestart_None;
            exception = null;
            try
            {
                this.ExecuteCommand(viController);
                if (this.CommunicationResult == VICommunicationResult.Ok && this.Result is bool && (bool)this.Result)
                {
                    requiresRestart = RequiresRestart;
                    retValue = true;
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("SetConfiguration failed. CmdState:" + CmdState.ToString() + "  CommunicationResult: " + CommunicationResult.ToString() + "  CommunicationException:" + CommunicationException?.ToString());
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                System.Diagnostics.Trace.WriteLine("SetConfiguration failed. Exception:" + ex.Message + "  stacktrace:" + ex.StackTrace);
            }

            return retValue;
        }
    }
}
