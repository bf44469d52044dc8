/*
 * Describes the RegionMember table, which links a computer's string id to a region's int id, with
 * connected, proxy and deleted flags for each membership.
 */
using SQLite;

using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.Regions
{
   [Table(TableName)]
   internal class RegionMemberTable : DbTableBase
   {
      #region Public Fields

      public const string TableName = "RegionMember";

      #endregion Public Fields

      #region Public Properties

      public string ComputerId { get; set; }

      /// <summary>
      /// Id is a nullable int that SQLite assigns on insert.
      /// </summary>
      [AutoIncrement]
      [PrimaryKey]
      public int? Id { get; set; }

      public bool IsConnected { get; set; }

      public bool IsDeleted { get; set; }

      public bool IsProxy { get; set; }

      public int RegionId { get; set; }

      #endregion Public Properties
   }
}
