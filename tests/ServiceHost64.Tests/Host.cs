using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Brimerel.Chromeleon.ServiceHost64;
using log4net;
using log4net.Appender;
using log4net.Config;
using Mivotor.Chromeleon.Data.Server;
using Xunit;

// Program keeps its services and the console in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs ServiceHost64's Main as a user would; collects what the hosted servers log and what Program writes to the event log.</summary>
internal static class Host
{
    private static readonly MemoryAppender s_Log = new MemoryAppender();
    private static readonly string s_EventLog = Path.Combine(Path.GetTempPath(), "ServiceHost64.Tests." + Guid.NewGuid().ToString("N"));

    static Host()
    {
        BasicConfigurator.Configure(LogManager.GetRepository(typeof(DataVaultServerServiceWorker).Assembly), s_Log);
        // Mono keeps the event log in files here.
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + s_EventLog);
    }

    public static string Run(TextReader input, params string[] args)
    {
        Program.Services.Clear();
        s_Log.Clear();
        TextWriter output = new StringWriter(), oldOut = Console.Out;
        TextReader oldIn = Console.In;
        Console.SetOut(output);
        Console.SetIn(input);
        try
        {
            Program.Main(args);
        }
        finally
        {
            Console.SetOut(oldOut);
            Console.SetIn(oldIn);
        }

        return output.ToString();
    }

    public static string Run(string input, params string[] args)
    {
        return Run(new StringReader(input), args);
    }

    public static string[] Logged()
    {
        return s_Log.GetEvents().Select(e => e.RenderedMessage).ToArray();
    }

    public static bool WaitLogged(string message)
    {
        for (int i = 0; i < 100 && !Logged().Contains(message); i++) Thread.Sleep(50);
        return Logged().Contains(message);
    }

    /// <summary>The texts of the event log entries written so far.</summary>
    public static string EventLog()
    {
        return Directory.Exists(s_EventLog)
            ? string.Concat(Directory.GetFiles(s_EventLog, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText))
            : "";
    }

    public static void Call(object target, string method, params object[] args)
    {
        try
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }
}

/// <summary>Console input that presses Enter once the given messages have been logged.</summary>
internal sealed class EnterAfter : TextReader
{
    private readonly string[] m_Messages;

    public EnterAfter(params string[] messages)
    {
        m_Messages = messages;
    }

    public override string ReadLine()
    {
        foreach (var message in m_Messages) Host.WaitLogged(message);
        return "";
    }
}
