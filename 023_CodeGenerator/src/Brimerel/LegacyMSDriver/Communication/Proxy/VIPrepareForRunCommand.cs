/*
 * Captures eight run parameters at construction and passes them unchanged to the VI's
 * PrepareForRun function when the worker executes the command. The VI's boolean answer lands in
 * Result. CommunicationResult only tells whether the call itself got through, so callers check
 * both.
 */
using System;
using Mivotor.Chromeleon.Symbols;
using Brimerel.LegacyMSDriver.Properties;

namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
    internal class VIPrepareForRunCommand : IVICommand, ICommunicationCommand
    {
        private string m_rawFileName;
        private string m_methodFileName;
        private string m_sequenceFileName;
        private int m_sampleRow;
        private StartMode m_idStartMode;
        private string m_vial;
        private double m_injectionVolume;
        private RunOptions m_idFlags;
        private const string FunctionName = "PrepareForRun"; 

        public VIPrepareForRunCommand(
          string rawFileName,
          string methodFileName,
          string sequenceFileName,
          int sampleRow,
          StartMode idStartMode,
          string vial,
          double injectionVolume,
          RunOptions idFlags)
        {
            CmdState = CommandState.INITIALIZED;
            m_rawFileName = rawFileName;
            m_methodFileName = methodFileName;
            m_sequenceFileName = sequenceFileName;
            m_sampleRow = sampleRow;
            m_idStartMode = idStartMode;
            m_vial = vial;
            m_injectionVolume = injectionVolume;
            m_idFlags = idFlags;
        }

        public void ExecuteCommand(VIController viController)
        {
            if (viController != null)
            {
                // Order and types here must match the VI's PrepareForRun signature: raw file,
                // method, sequence, sample row, start mode, vial, injection volume, then flags.
                object[] arguments = new object[] { m_rawFileName, m_methodFileName, m_sequenceFileName, m_sampleRow, m_idStartMode, m_vial, m_injectionVolume, m_idFlags };
                // The resource format takes the function name followed by all eight values. This
                // entry is written before the call, whatever its outcome.
                viController.AuditMessage(AuditLevel.Diagnostic, string.Format(Resources.infoCallFunction7, FunctionName, m_rawFileName, m_methodFileName, m_sequenceFileName, m_sampleRow, m_idStartMode, m_vial, m_injectionVolume, m_idFlags)); 
                object result;
                CommunicationResult = viController.ExecuteInterfaceFunction(FunctionName, arguments, typeof(bool), out result);
                Result = result;
                if (CommunicationResult == VICommunicationResult.Ok)
                {
                    // The completion entry is written only on Ok, so a failed call leaves only the
                    // pre-call entry.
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
