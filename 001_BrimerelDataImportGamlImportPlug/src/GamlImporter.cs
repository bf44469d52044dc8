/*
 * Loads a single GAML source and returns its sequence as the imported item, after checking that
 * the logged-on user holds the ImportNonChromeleonData privilege.
 */
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.Common.UserManagement.Logon;
using Mivotor.Chromeleon.Data;
using Brimerel.DataImporter;
using Brimerel.DataImport.GamlShared;
using Brimerel.DataImport.Utilities;
using Brimerel.DataImport.Utilities.Properties;

namespace Brimerel.DataImport.GamlImportPlugin
{
    internal class GamlImporter : ImportPluginBase
    {
        protected override IDataItem Import(IEnumerable<string> sources, IParentItem parent,out bool requiresLock)
        {
            // Materializes the sources once, so that the count check and the indexing below do not
            // enumerate them again.
            var sourceFiles = sources.ToArray();
            // The out parameter is set before any return, so every path leaves it false.
            requiresLock = false;
            if (!LogonData.HasPrivilege("ImportNonChromeleonData"))
            {
                ImportHelper.RaiseImportEvent(this, ImportEventArgs.GeneralError(Resources.NoPrivilege_NonCMBX));
                return null;
            }
            // Zero or several sources give null without raising an import event.
            if (sourceFiles.Length != 1)
            {
                return null;
            }
            // ReSharper disable PossibleNullReferenceException
            var data = GamlFile.Load(sourceFiles[0]);
            return data.Sequence;
            // ReSharper restore PossibleNullReferenceException
        }
    }
}
