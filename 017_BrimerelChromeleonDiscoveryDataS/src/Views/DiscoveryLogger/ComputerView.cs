/*
 * Reads the Computers_view view as ComputerId and ComputerName pairs. sqlite-net uses the view
 * name from [Table] just as it uses a table name in queries.
 */
using SQLite;

using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Views.DiscoveryLogger
{
   [Table(TableName)]
   internal class ComputerView : DbTableBase
   {
      #region Public Fields

      public const string TableName = "Computers_view";

      #endregion Public Fields

      #region Public Properties

      public string ComputerId { get; set; }

      public string ComputerName { get; set; }

      #endregion Public Properties
   }
}
