using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.BatchReportSetting.AutoRepeatArea;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model
{
   /// <summary>
   /// Defines the <see cref="IChromeleonReportObject"/> interface.
   /// </summary>
   public interface IChromeleonReportObject
   {
       /// <summary>
       /// Checks whether auto-repeat is available for the given auto repeat type and group setting.
       /// </summary>
       /// <param name="autoRepeatType">the auto repeat type</param>
       /// <param name="groupingEnabled">the group setting</param>
       /// <returns>true if auto repeat is supported; false otherwise</returns>
      bool IsAutoRepeatingSupported( AutoRepeatType autoRepeatType, bool groupingEnabled );

      /// <summary>
      /// Gets the chromatogram smart link settings.
      /// </summary>
      IChromatogramSmartLinkSettings SmartLinkSettings { get; }
   }
}
