/*
 * Reads the Computers_view view as the Computer table's Id, LastUpdate and MachineId columns, plus
 * an Aliases string that the view supplies.
 */
using SQLite;


using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DomainResources;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Views.DomainResources
{
   [Table(TableName)]
   internal class ComputerView : ComputerTable
   {
      #region Public Fields

      public const string TableName = "Computers_view";

      #endregion Public Fields

      #region Public Properties

      public string Aliases { get; set; }

      #endregion Public Properties
   }
}
