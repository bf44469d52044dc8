// Stand-in for the host system's data importer plug-in base (Brimerel.DataImporter): the importer hands each
// plug-in the chosen source files and the target folder, and gets back the imported item.
using System.Collections.Generic;
using Mivotor.Chromeleon.Data;

namespace Brimerel.DataImporter
{
    public abstract partial class ImportPluginBase
    {
        public IDataItem ImportSources(IEnumerable<string> sources, IParentItem parent, out bool requiresLock)
        {
            return Import(sources, parent, out requiresLock);
        }

        protected abstract IDataItem Import(IEnumerable<string> sources, IParentItem parent, out bool requiresLock);
    }
}
