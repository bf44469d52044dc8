using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Peak_Group
{
   /// <summary>
   /// Interface that provides change actions for peak group filter settings
   /// </summary>
   public interface IPeakGroupFilterSettingsInteractor
   {
      /// <summary>
      /// Gets channel selection mode that is used for peak group table
      /// </summary>
      PeakGroupTableChannelMode SelectionMode { get; }

      /// <summary>
      /// Gets chosen channel if selection mode is set to "Fixed channel"
      /// </summary>
      string FixedChannel { get; }

      /// <summary>
      /// Gets which peak group type (like all or component-specific) to report
      /// </summary>
      GroupTypeSelection GroupType { get; }

      /// <summary>
      /// Changes channel selection mode that is used for peak group table
      /// </summary>
      /// <param name="value"> Selection mode to use </param>
      void ChangeSelectionMode( PeakGroupTableChannelMode value );

      /// <summary>
      /// Changes chosen channel if selection mode is set to "Fixed channel"
      /// </summary>
      /// <param name="value"> Fixed channel to set </param>
      void ChangeFixedChannel( string value );

      /// <summary>
      /// Changes which peak group type (like all or component-specific) to report
      /// </summary>
      /// <param name="value"> Peak group type to set </param>
      void ChangeGroupType( GroupTypeSelection value );
   }
}
