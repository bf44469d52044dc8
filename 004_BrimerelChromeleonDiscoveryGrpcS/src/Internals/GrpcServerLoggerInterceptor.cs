/*
 * Logs exceptions from gRPC calls by routing each overridden handler through Execute, which runs
 * the continuation, logs any failure and rethrows it. Handlers that return a response pass their
 * work as funcRes and get its result back. Streaming handlers with no response value pass func
 * instead, and their Execute result is discarded. One override covers the blocking client unary
 * call, which Execute wraps synchronously.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace Brimerel.Chromeleon.Discovery.Grpc.Server.Internals
{
    class GrpcServerLoggerInterceptor : Interceptor
    {
        private readonly ILogger<Program> _logger;

        public GrpcServerLoggerInterceptor(ILogger<Program> logger)
        {
            _logger = logger;
        }
        /// <summary>
        /// Exactly one delegate is passed by each caller, but if both are given, funcRes runs
        /// first, then func, and funcRes's result is returned.
        /// </summary>
        private async Task<T> Execute<T>(Func<Task<T>>? funcRes = null, Func<Task>? func = null)
        {
            try
            {
                // With funcRes null, result is default(T); for Execute<Task> that is a null Task,
                // which callers only await through Execute and then ignore.
                T result = funcRes != null ? await funcRes() : default;
                if (func != null)
                    await func();
                return result;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unhandled gRPC exception occurred.");
                throw; // rethrow the exception to allow other error handling middleware to handle it
            }
        }

        /// <summary>
        /// The base call runs inside the lambda within Execute's try, so a synchronous exception is
        /// logged; GetResult then rethrows the original exception rather than an
        /// AggregateException.
        /// </summary>
        public override TResponse BlockingUnaryCall<TRequest, TResponse>(TRequest request, ClientInterceptorContext<TRequest, TResponse> context, BlockingUnaryCallContinuation<TRequest, TResponse> continuation) => Execute(() => Task.FromResult(base.BlockingUnaryCall(request, context, continuation))).GetAwaiter().GetResult();

        public override async Task<TResponse> ClientStreamingServerHandler<TRequest, TResponse>(IAsyncStreamReader<TRequest> requestStream, ServerCallContext context, ClientStreamingServerMethod<TRequest, TResponse> continuation) => await Execute(() => base.ClientStreamingServerHandler(requestStream, context, continuation));

        /// <summary>
        /// T is Task only to satisfy the generic signature; the real work is the awaited func, so
        /// failures in the streaming handler reach Execute's catch.
        /// </summary>
        public override async Task DuplexStreamingServerHandler<TRequest, TResponse>(IAsyncStreamReader<TRequest> requestStream, IServerStreamWriter<TResponse> responseStream, ServerCallContext context, DuplexStreamingServerMethod<TRequest, TResponse> continuation) => await Execute<Task>(func: () => base.DuplexStreamingServerHandler(requestStream, responseStream, context, continuation));

        public override async Task ServerStreamingServerHandler<TRequest, TResponse>(TRequest request, IServerStreamWriter<TResponse> responseStream, ServerCallContext context, ServerStreamingServerMethod<TRequest, TResponse> continuation) => await Execute<Task>(func: () => base.ServerStreamingServerHandler(request, responseStream, context, continuation));

        public override async Task<TResponse> UnaryServerHandler<TRequest, TResponse>(TRequest request, ServerCallContext context, UnaryServerMethod<TRequest, TResponse> continuation) => await Execute(() => base.UnaryServerHandler(request, context, continuation));
    }
}
