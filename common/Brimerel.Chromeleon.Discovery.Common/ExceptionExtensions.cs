using System;
using Grpc.Core;

namespace Brimerel.Chromeleon.Discovery.Common
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// True when the exception, or one it wraps, is a gRPC call that failed because the
        /// server could not be reached (status Unavailable).
        /// </summary>
        public static bool IsUnavailableException(this Exception exception)
        {
            for (var e = exception; e != null; e = e.InnerException)
            {
                if (e is RpcException rpcException && rpcException.StatusCode == StatusCode.Unavailable)
                {
                    return true;
                }
                if (e is AggregateException aggregate)
                {
                    foreach (var inner in aggregate.InnerExceptions)
                    {
                        if (inner.IsUnavailableException())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
