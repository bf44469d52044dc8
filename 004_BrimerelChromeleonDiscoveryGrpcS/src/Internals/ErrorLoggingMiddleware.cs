/*
 * Wraps the rest of the request pipeline, logs any exception that escapes later components, and
 * then rethrows it unchanged so outer handlers still see it.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace Brimerel.Chromeleon.Discovery.Grpc.Server.Internals
{
    class ErrorLoggingMiddleware
    {
        private readonly ILogger<Program> _logger;
        private readonly RequestDelegate _next;
        public ErrorLoggingMiddleware(RequestDelegate next,ILogger<Program> logger)
        {
            _next = next;
            _logger = logger;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                // Everything registered after this middleware runs inside this call, so only
                // exceptions raised downstream are caught here.
                await _next(context);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unhandled exception occurred: " + ex.Message);
                throw; // rethrow the exception to allow other error handling middleware to handle it
            }
        }
    }
}
