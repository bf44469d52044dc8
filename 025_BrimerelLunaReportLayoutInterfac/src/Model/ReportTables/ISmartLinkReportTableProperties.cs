namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables
{
   /// <summary>
   /// Defines the <see cref="ISmartLinkReportTableProperties"/> interface.
   /// </summary>
   public interface ISmartLinkReportTableProperties
   {
      /// <summary>
      /// Gets or sets the smart link settings.
      /// </summary>
      IChromatogramSmartLinkSettings SmartLinkSettings { get; set; }
   }
}
