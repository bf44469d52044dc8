using log4net;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Logging;

namespace Brimerel.Chromeleon.Discovery.Grpc.Server.Internals
{
    /// <summary>
    /// Start-up helpers of Program: log4net logging and the error-logging middleware.
    /// </summary>
    internal static class ServerStartExtensions
    {
        public const string Log4NetConfigFileName = "log4net.config";

        /// <summary>
        /// Sends the factory's logs to log4net, configured by log4net.config in the working
        /// directory; the section "Log4NetCore" of the configuration can set other options.
        /// </summary>
        public static ILoggerFactory AddLog4NetWithCustomOptions(this ILoggerFactory loggerFactory, WebApplicationBuilder builder, string workingDirectory)
        {
            var options = builder.Configuration.GetSection("Log4NetCore").Get<Log4NetProviderOptions>() ?? new Log4NetProviderOptions();
            options.Log4NetConfigFileName = Path.Combine(workingDirectory, options.Log4NetConfigFileName ?? Log4NetConfigFileName);
            loggerFactory.AddLog4Net(options);
            return loggerFactory;
        }

        public static IApplicationBuilder UseErrorLogging(this IApplicationBuilder app) => app.UseMiddleware<ErrorLoggingMiddleware>();
    }
}
