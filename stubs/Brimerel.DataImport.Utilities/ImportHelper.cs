// Stand-in for the host system's data import utilities (Brimerel.DataImport.Utilities): the events a plug-in
// raises to the importer, and the importer's message texts.
using System;

namespace Brimerel.DataImport.Utilities
{
    public enum ImportEventKind
    {
        GeneralError,
    }

    public partial class ImportEventArgs : EventArgs
    {
        private ImportEventArgs(ImportEventKind kind, string message)
        {
            Kind = kind;
            Message = message;
        }

        public ImportEventKind Kind { get; }

        public string Message { get; }

        public static ImportEventArgs GeneralError(string message)
        {
            return new ImportEventArgs(ImportEventKind.GeneralError, message);
        }
    }

    public static partial class ImportHelper
    {
        public static event EventHandler<ImportEventArgs> ImportEvent;

        public static void RaiseImportEvent(object sender, ImportEventArgs e)
        {
            ImportEvent?.Invoke(sender, e);
        }
    }
}

namespace Brimerel.DataImport.Utilities.Properties
{
    public static partial class Resources
    {
        public static string NoPrivilege_NonCMBX
        {
            get { return "You do not have the privilege to import data that was not created by Chromeleon (ImportNonChromeleonData)."; }
        }
    }
}
