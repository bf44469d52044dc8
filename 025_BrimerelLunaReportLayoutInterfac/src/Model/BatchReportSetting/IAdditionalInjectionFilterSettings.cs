namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.BatchReportSetting
{
   /// <summary>
   /// Defines the <see cref="IAdditionalInjectionFilterSettings"/> interface.
   /// </summary>
   public interface IAdditionalInjectionFilterSettings
   {
      /// <summary>
      /// Gets or sets a value indicating whether to include first injection.
      /// </summary>
      bool FirstInjection { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether to include last injection.
      /// </summary>
      bool LastInjection { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether to include last standard injection.
      /// </summary>
      bool LastStandardInjection { get; set; }
   }
}
