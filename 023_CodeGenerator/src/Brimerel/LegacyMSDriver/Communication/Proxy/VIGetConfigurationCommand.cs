/*
 * Reads the device configuration as bytes through the controller's late-bound GetConfiguration
 * call, passing a by-reference array argument. The command can be queued on CommunicationQueue,
 * whose worker calls ExecuteCommand. It can also run synchronously on the caller's thread through
 * ExecuteDirectly, which reduces the outcome to a bool plus an out array.
 */
using System;
using System.Reflection;
using System.Text;
using Mivotor.Chromeleon.Symbols;
using Brimerel.LegacyMSDriver.Properties;

namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
    internal class VIGetConfigurationCommand : IVICommand, ICommunicationCommand
    {
        private const string FunctionName = "GetConfiguration";

        public VIGetConfigurationCommand()
        {
            CmdState = CommandState.INITIALIZED;
        }

        public void ExecuteCommand(VIController viController)
        {
            if (viController != null)
            {
                // One-byte placeholder array. Marking argument 0 as by-reference lets the VI
                // replace it, and the returned array is then read back from arguments[0].
                byte[] configuration = new byte[1];
                var arguments = new object[] { configuration };
                var modifiers = new ParameterModifier(1) { [0] = true };
                var parameters = new[] { modifiers };
                viController.AuditMessage(AuditLevel.Diagnostic, string.Format(Resources.infoCallFunction0, FunctionName));
                object result;
                CommunicationResult = viController.ExecuteInterfaceFunction(FunctionName, arguments, parameters, typeof(bool), out result);
                // Read even when the call failed. The as-cast yields null if the slot no longer
                // holds a byte array.
                Configuration = arguments[0] as byte[];
                Result = result;
                if (CommunicationResult == VICommunicationResult.Ok)
                {
                    // The configuration bytes are decoded as UTF-8 text for the log entry.
                    viController.AuditMessage(AuditLevel.Diagnostic, string.Format(Resources.infoFunctionCalled_outParam, FunctionName, Result, Encoding.UTF8.GetString(Configuration)));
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

        public byte[] Configuration { get; set; }

        /// <summary>
        /// Runs ExecuteCommand without the queue, so CmdState is never updated and the trace shows
        /// whatever state the object already had. Returns true only when the call got through and
        /// the VI returned boolean true; otherwise configuration stays an empty array. Exceptions
        /// are caught, traced and handed back through exception.
        /// </summary>
        public bool ExecuteDirectly(VIController viController, out byte[] configuration, out Exception exception)
        {
            bool retValue = false;
            configuration = new byte[0];
            exception = null;
            try
            {
                ExecuteCommand(viController);
                if (CommunicationResult == VICommunicationResult.Ok && Result is bool && (bool)Result)
                {
                    configuration = Configuration;
                    retValue = true;
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine(
                      string.Concat(
                        "GetConfiguration failed. CmdState:",
                        CmdState.ToString(),
                        "  CommunicationResult: ",
                        CommunicationResult.ToString(),
                        "  CommunicationException:",
                        CommunicationException?.ToString()));
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                System.Diagnostics.Trace.WriteLine(
                  "GetConfiguration failed. Exception:" + ex.Message + "  stacktrace:" + ex.StackTrace);
            }

            return retValue;
        }
    }
}
