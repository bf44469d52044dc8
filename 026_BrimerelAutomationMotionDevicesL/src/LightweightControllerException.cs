using System;

namespace Brimerel.Automation.Motion.Devices.LightweightControllerClient
{
    /// <summary>
    /// Raised when the lightweight controller answers with a result code other than Success.
    /// </summary>
    public class LightweightControllerException : Exception
    {
        public LightweightControllerException(string message) : base(message)
        {
        }

        /// <summary>
        /// The raw result byte of the failed reply (see LightweightController.ModuleErrorCodes).
        /// </summary>
        public byte ModuleErrorCode { get; set; }
    }
}
