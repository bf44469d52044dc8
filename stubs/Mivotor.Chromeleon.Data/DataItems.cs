// Stand-in for the host system's data vault items (Mivotor.Chromeleon.Data): an item has a name, a parent item holds items.
using System.Collections.Generic;

namespace Mivotor.Chromeleon.Data
{
    public partial interface IDataItem
    {
        string Name { get; }
    }

    public partial interface IParentItem : IDataItem
    {
        IList<IDataItem> Children { get; }
    }
}
