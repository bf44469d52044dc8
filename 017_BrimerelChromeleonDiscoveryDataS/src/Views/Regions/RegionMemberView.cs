/*
 * Reads the RegionMembers_view view: each RegionMemberTable column plus ComputerAliases and
 * LastUpdate. RegionsMapperProfile builds RegionMember.Name from ComputerAliases and turns
 * RegionId into a string.
 */
using SQLite;

using System;

using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.Regions;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Views.Regions
{
   [Table(TableName)]
   internal class RegionMemberView : RegionMemberTable
   {
      #region Public Fields

      public const string TableName = "RegionMembers_view";

      #endregion Public Fields

      #region Public Properties

      public string ComputerAliases { get; set; }

      public DateTimeOffset LastUpdate { get; set; }

      #endregion Public Properties
   }
}
