using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.AuditTrail
{
   /// <summary>
   /// Interface that provides change actions for saved data audit trail report table
   /// </summary>
   public interface IAuditTrailTableInteractor
   {
      /// <summary>
      /// Gets current audit level
      /// </summary>
      AuditLevel AuditLevel { get; }

      /// <summary>
      /// Gets whether run is shown
      /// </summary>
      bool ShowRun { get; }

      /// <summary>
      /// Gets whether preconditions are shown
      /// </summary>
      bool ShowPreconditions { get; }

      /// <summary>
      /// Gets whether time is shown
      /// </summary>
      bool ShowDayTime { get; }

      /// <summary>
      /// Gets current time format
      /// </summary>
      string DayTimeFormat { get; }

      /// <summary>
      /// Gets whether device is shown
      /// </summary>
      bool ShowDevice { get; }

      /// <summary>
      /// Changes current audit level
      /// </summary>
      /// <param name="value"> Value to set </param>
      void ChangeAuditLevel( AuditLevel value );

      /// <summary>
      /// Changes whether run is shown
      /// </summary>
      /// <param name="value"> Value to set </param>
      void ChangeShowRun( bool value );

      /// <summary>
      /// Changes whether preconditions are shown
      /// </summary>
      /// <param name="value"> Value to set </param>
      void ChangeShowPreconditions( bool value );

      /// <summary>
      /// Changes whether time is shown
      /// </summary>
      /// <param name="value"> Value to set </param>
      void ChangeShowDayTime( bool value );

      /// <summary>
      /// Changes time format
      /// </summary>
      /// <param name="value"> Value to set </param>
      void ChangeDayTimeFormat( string value );

      /// <summary>
      /// Changes whether device is shown
      /// </summary>
      /// <param name="value"> Value to set </param>
      void ChangeShowDevice( bool value );
   }
}
