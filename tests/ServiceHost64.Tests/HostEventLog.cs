using System;
using System.IO;
using System.Linq;

/// <summary>What Program writes to the event log; the rest of Host is ServiceHost.Tests/Host.cs, linked.</summary>
internal static partial class Host
{
    private static readonly string s_EventLog = Path.Combine(Path.GetTempPath(), "ServiceHost64.Tests." + Guid.NewGuid().ToString("N"));

    static partial void UseEventLogFolder()
    {
        // Mono keeps the event log in files here.
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + s_EventLog);
    }

    /// <summary>The texts of the event log entries written so far.</summary>
    public static string EventLog()
    {
        return Directory.Exists(s_EventLog)
            ? string.Concat(Directory.GetFiles(s_EventLog, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText))
            : "";
    }
}
