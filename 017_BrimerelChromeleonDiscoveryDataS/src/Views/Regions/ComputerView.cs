/*
 * Reads the Computers_view view as the Computer table columns plus an Aliases string.
 * RegionsMapperProfile passes that string through ConvertHelper to fill Computer.Aliases and
 * Computer.Name.
 */
using SQLite;


using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.Regions;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Views.Regions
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
