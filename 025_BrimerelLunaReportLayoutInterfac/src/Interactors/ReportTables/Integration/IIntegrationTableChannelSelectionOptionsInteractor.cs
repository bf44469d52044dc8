using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Integration
{
   /// <summary>
   /// Interface that provides change actions for integration table channel selection options
   /// </summary>
   public interface IIntegrationTableChannelSelectionOptionsInteractor
   {
      /// <summary>
      /// Gets channel selection mode
      /// </summary>
      TableChannelMode SelectionMode { get; }

      /// <summary>
      /// Gets single channel to report (if selection mode is set to SelectedChannel)
      /// </summary>
      string SingleChannelSelection { get; }

      /// <summary>
      /// Gets channels to report (if selection mode is set to ChannelsWithDesignatedDetector)
      /// </summary>
      string[] EvaluationChannelsSelection { get; }

      /// <summary>
      /// Gets detectors to report (if selection mode is set to ChannelsWithDesignatedDetector)
      /// </summary>
      string[] EvaluationDetectorsSelection { get; }

      /// <summary>
      /// Changes channel selection mode
      /// </summary>
      /// <param name="value"> Selection mode to set </param>
      void ChangeSelectionMode( TableChannelMode value );

      /// <summary>
      /// Changes channel to report (if selection mode is set to SelectedChannel)
      /// </summary>
      /// <param name="value"> Single channel selection to set </param>
      void ChangeSingleChannelSelection( string value );

      /// <summary>
      /// Changes channels to report (if selection mode is set to ChannelsWithDesignatedDetector)
      /// </summary>
      /// <param name="value"> Channels to report </param>
      void ChangeEvaluationChannelsSelection( string[] value );

      /// <summary>
      /// Changes detectors to report (if selection mode is set to ChannelsWithDesignatedDetector)
      /// </summary>
      /// <param name="value"> Detectors to report </param>
      void ChangeEvaluationDetectorsSelection( string[] value );
   }
}
