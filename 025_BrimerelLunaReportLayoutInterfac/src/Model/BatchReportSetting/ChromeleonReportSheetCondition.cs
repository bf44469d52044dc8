using Brimerel.Luna.ReportLayout.Interfaces.Model;
using Brimerel.Luna.ReportLayout.Interfaces.Model.BatchReportSettings;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.BatchReportSetting
{
   #region Enumeration: ReportExecutionMode

   /// <summary>
   /// Defines the <see cref="ReportExecutionMode"/> enum.
   /// </summary>
   public enum ReportExecutionMode
   {
      /// <summary>
      /// The report execution mode is for current injection.
      /// </summary>
      CurrentInjection,

      /// <summary>
      /// The report execution mode is for all injections in current sequence.
      /// </summary>
      CurrentSequence
   }

   #endregion

   /// <summary>
   /// Defines the <see cref="IReportSheetCondition"/> interface.
   /// </summary>
   public interface IReportSheetCondition : IReportSheetSettingsExtension, IBinarySerializable
   {
      /// <summary>
      /// Gets or sets a value indicating whether to include every injection report.
      /// </summary>
      bool IncludeEachInjection { get; set; }

      /// <summary>
      /// Gets the injection filter settings.
      /// </summary>
      IInjectionFilterSettings InjectionFilterSettings { get; }

      /// <summary>
      /// Gets the additional injection filter settings.
      /// </summary>
      IAdditionalInjectionFilterSettings AdditionalInjectionFilterSettings { get; }
   }
}
