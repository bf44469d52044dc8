// Reads a PELC200 DAD driver configuration XML file and prints what the driver takes from it.
using System;
using System.IO;
using GalleVan.LC200Series.PELC200DADUtils;

internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("Usage: PELC200DADConfig <configuration.xml> [device]");
            return 1;
        }

        var parser = new PELC200DADConfigParser(File.ReadAllText(args[0]));
        // Without a second argument the device name asked for is "DAD".
        string device = args.Length > 1 ? args[1] : "DAD";

        Console.WriteLine("Device name: {0}", parser.GetDeviceName(device));
        for (int i = 0; i < (int)PELC200DADConstants.NumberOfChannels; i++)
        {
            // The parser takes channel indexes from 0, printed from 1; a null name prints as "(not
            // used)".
            Console.WriteLine("Channel {0}: {1}", i + 1, parser.GetChannelName(i) ?? "(not used)");
        }

        // IsDemoWriteMode is asked only when IsDemoMode is false, so read wins when both hold.
        Console.WriteLine("Demo mode: {0}", parser.IsDemoMode() ? "read" : parser.IsDemoWriteMode() ? "write" : "off");
        Console.WriteLine("Debug mode: {0}", parser.IsDebugMode() ? "on, file " + parser.DebugFileName() : "off");
        Console.WriteLine("Demo file: {0}", parser.DemoFileName());
        Console.WriteLine("COM port: {0}", parser.GetCOMPortName());
        return 0;
    }
}
