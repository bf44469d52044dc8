using System;
using Brimerel.Chromeleon.Discovery.Data.Shared;

namespace Brimerel.Chromeleon.Discovery.Data.Exceptions
{
    /// <summary>
    /// A write that the data rules refuse; ErrorType says which rule.
    /// </summary>
    public class InvalidDataOperationException : Exception
    {
        public InvalidDataOperationException(string message, OperationResultErrorType errorType) : base(message)
        {
            ErrorType = errorType;
        }

        public OperationResultErrorType ErrorType { get; }
    }
}
