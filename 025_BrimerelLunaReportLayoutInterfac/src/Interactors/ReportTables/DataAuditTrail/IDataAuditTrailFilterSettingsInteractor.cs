using System;
using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.DataAuditTrail
{
   /// <summary>
   /// Interface that provides change actions for saved data audit trail filter settings
   /// </summary>
   public interface IDataAuditTrailFilterSettingsInteractor
   {
      /// <summary>
      /// Gets current audit trail source type as enum
      /// </summary>
      DataSourceType SourceType { get; }

      /// <summary>
      /// Gets current time restriction as enum
      /// </summary>
      TimeRestriction TimeRestriction { get; }

      /// <summary>
      /// Gets current time range type as enum
      /// </summary>
      TimeRangeType TimeRangeType { get; }

      /// <summary>
      /// Gets time value (combination of time type and time range type)
      /// </summary>
      int TimeValue { get; }
      
      /// <summary>
      /// Gets selected start time value for time range
      /// </summary>
      DateTime TimeFrom { get; }

      /// <summary>
      /// Gets selected end time value for time range
      /// </summary>
      DateTime TimeTo { get; }

      /// <summary>
      /// Changes audit trail source type
      /// </summary>
      /// <param name="value"> New value </param>
      void ChangeSourceType( DataSourceType value );

      /// <summary>
      /// Changes time restriction
      /// </summary>
      /// <param name="value"> New value </param>
      void ChangeTimeRestriction( TimeRestriction value );

      /// <summary>
      /// Changes time range type
      /// </summary>
      /// <param name="value"> New value </param>
      void ChangeTimeRangeType( TimeRangeType value );

      /// <summary>
      /// Changes time value (combination of time type and time range type)
      /// </summary>
      /// <param name="value"> New value </param>
      void ChangeTimeValue( int value );

      /// <summary>
      /// Changes start time value for time range
      /// </summary>
      /// <param name="value"> New value </param>
      void ChangeTimeFrom( DateTime value );

      /// <summary>
      /// Changes end time value for time range
      /// </summary>
      /// <param name="value"> New value </param>
      void ChangeTimeTo( DateTime value );
   }
}
