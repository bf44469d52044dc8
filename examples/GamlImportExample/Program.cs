// Does the data importer's part for the GAML import plug-in: logs on a user who holds the import privilege,
// loads the plug-in, imports the GAML file given on the command line and prints the imported sequence.
// Usage: mono GamlImportExample.exe file.gaml
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Brimerel.DataImport.GamlShared;
using Brimerel.DataImport.Utilities;
using Brimerel.DataImporter;
using Mivotor.Chromeleon.Common.UserManagement.Logon;
using Mivotor.Chromeleon.Data;

class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("Usage: GamlImportExample <file.gaml>");
            return 2;
        }
        LogonData.LogOn("analyst", "ImportNonChromeleonData");
        ImportHelper.ImportEvent += (s, e) => Console.Error.WriteLine("{0}: {1}", e.Kind, e.Message);

        var folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
        var plugin = Assembly.LoadFrom(Path.Combine(folder, "Brimerel.DataImport.GamlImportPlugin.dll"));
        var importer = (ImportPluginBase)Activator.CreateInstance(
            plugin.GetTypes().Single(t => typeof(ImportPluginBase).IsAssignableFrom(t)), true);

        var sequence = importer.ImportSources(args, null, out var requiresLock) as IParentItem;
        if (sequence == null)
            return 1;
        Console.WriteLine("Sequence \"{0}\" ({1} injections, requires lock: {2})", sequence.Name, sequence.Children.Count, requiresLock);
        foreach (GamlExperiment injection in sequence.Children)
        {
            Console.WriteLine("  {0}  collected {1}", injection.Name, injection.CollectionDate);
            foreach (GamlTrace trace in injection.Children)
                Console.WriteLine("    {0} ({1}): {2} points, {3}-{4} {5}, max {6:0.###} {7}", trace.Name, trace.Technique, trace.Y.Length,
                    trace.X.FirstOrDefault(), trace.X.LastOrDefault(), trace.XUnits, trace.Y.DefaultIfEmpty().Max(), trace.YUnits);
        }
        return 0;
    }
}
