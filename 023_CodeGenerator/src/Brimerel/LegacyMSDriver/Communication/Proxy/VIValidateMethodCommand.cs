/*
 * Asks the VI to validate a method for a given sequence and sample row through its ValidateMethod2
 * function. The method file, sequence file and row are passed in that order. Unlike the run
 * commands, the answer is requested as a string and stored unchanged in Result for the caller to
 * interpret.
 */
using System;
using Mivotor.Chromeleon.Symbols;
using Brimerel.LegacyMSDriver.Properties;

namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
    internal class VIValidateMethodCommand : IVICommand, ICommunicationCommand
    {
        private string m_methodFileName;
        private string m_sequenceFileName;
        private int m_sampleRow;
        private const string FunctionName = "ValidateMethod2";

        public VIValidateMethodCommand(
          string methodFileName,
          string sequenceFileName,
          int sampleRow)
        {
            CmdState = CommandState.INITIALIZED;
            m_methodFileName = methodFileName;
            m_sequenceFileName = sequenceFileName;
            m_sampleRow = sampleRow;
        }

        public void ExecuteCommand(VIController viController)
        {
            if (viController != null)
            {
                // Argument order must match the VI's ValidateMethod2 signature: method file,
                // sequence file, sample row.
                var arguments = new object[] { m_methodFileName, m_sequenceFileName, m_sampleRow };
                viController.AuditMessage(AuditLevel.Diagnostic, string.Format(Resources.infoCallFunction3, FunctionName, m_methodFileName, m_sequenceFileName, m_sampleRow)); 
                object result;
                CommunicationResult = viController.ExecuteInterfaceFunction(FunctionName, arguments, typeof(string), out result);
                Result = result;
                if (CommunicationResult == VICommunicationResult.Ok)
                {
                    // The returned string is logged only when the call got through.
                    viController.AuditMessage(AuditLevel.Diagnostic, string.Format(Resources.infoFunctionCalled, FunctionName, Result)); 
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
    }
}
