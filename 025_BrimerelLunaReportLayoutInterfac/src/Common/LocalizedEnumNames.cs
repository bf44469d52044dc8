/*
 * Maps each AutoRepeatType value to a display name read from the localized resource strings, as an
 * extension method called like value.ToLocalizedString().
 */
using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.BatchReportSetting.AutoRepeatArea;
using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Properties;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Common
{
   public static class LocalizedEnumNames
   {
      #region Public Methods

      public static string ToLocalizedString( this AutoRepeatType value )
      {
         switch( value )
         {
            case AutoRepeatType.DoNotRepeat:
               // Each lookup uses the culture set on Resources.Culture, or the current UI culture
               // when that is unset.
               return Resources.AutoRepeatType_DoNotRepeat_DisplayName;

            case AutoRepeatType.RepeatChannels:
               return Resources.AutoRepeatType_RepeatChannels_DisplayName;

            case AutoRepeatType.RepeatComponents:
               return Resources.AutoRepeatType_RepeatComponents_DisplayName;

            case AutoRepeatType.RepeatInjections:
               return Resources.AutoRepeatType_RepeatInjections_DisplayName;

            case AutoRepeatType.RepeatPeaks:
               return Resources.AutoRepeatType_RepeatPeaks_DisplayName;

            // Note: Unknown enum will only be found if an incompatible version of LUNA is opened.
            default:
               // UnknownEnumValue and any undefined number land here and come back unlocalized, so
               // an undefined value 7 returns "7".
               return value.ToString();
         }
      }

      #endregion
   }
}
