using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;
using log4net.Appender;
using log4net.Config;
using Mivotor.Chromeleon.Common;

// Shared by ServiceHost.Tests and ServiceHost64.Tests (linked there). Each project imports its own
// Program's namespace with a <Using> in its project file.

/// <summary>Runs the service host's Main as a user would and collects what the hosted servers log.</summary>
internal static partial class Host
{
    private static readonly MemoryAppender s_Log = new MemoryAppender();

    static Host()
    {
        // The hosted servers have no log4net repository of their own: they all log to the default one.
        BasicConfigurator.Configure(LogManager.GetRepository(typeof(Program).Assembly), s_Log);
        UseEventLogFolder();
    }

    /// <summary>Implemented in ServiceHost64.Tests (HostEventLog.cs), whose tests read the event log.</summary>
    static partial void UseEventLogFolder();

    public static string Run(string input, params string[] args)
    {
        return Run(new StringReader(input), args);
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

    public static string[] Logged()
    {
        return s_Log.GetEvents().Select(e => e.RenderedMessage).ToArray();
    }

    /// <summary>Waits for a start that runs on another thread.</summary>
    public static bool WaitLogged(string message)
    {
        for (int i = 0; i < 100 && !Logged().Contains(message); i++) Thread.Sleep(50);
        return Logged().Contains(message);
    }

    public static void Call(object target, string method, params object[] args)
    {
        try
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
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

/// <summary>Records what a service setup registers, in order.</summary>
internal sealed class RecordingRegistration : IServiceRegistration
{
    public List<string> Calls { get; } = new List<string>();

    public void RegisterDefaultServices() => Calls.Add("defaults");

    public void RegisterSingleton<TService, TImplementation>() where TImplementation : class, TService
        => Calls.Add(typeof(TService).Name + "=" + typeof(TImplementation).Name);

    public void RegisterSingleton<TService>(TService instance) => Calls.Add(typeof(TService).Name + "=" + instance.GetType().Name);
}
