using Brimerel.Luna.ReportLayout.Interfaces.Model;
using Brimerel.Luna.ReportLayout.Interfaces.Model.BatchReportSettings.AutoRepeatArea;
using System.Collections.Generic;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.BatchReportSetting.AutoRepeatArea
{
   #region Enum Defintions

   /// <summary>
   /// Public Enum to set the automatic repeat type
   /// </summary>
   public enum AutoRepeatType
   {
      /// <summary>
      /// Do Not Repeat type enum
      /// </summary>
      DoNotRepeat,

      /// <summary>
      /// Repeat channels enum
      /// </summary>
      RepeatChannels,

      /// <summary>
      /// Repeat injections enum
      /// </summary>
      RepeatInjections,

      /// <summary>
      /// Repeat components enum
      /// </summary>
      RepeatComponents,

      /// <summary>
      /// Repeat peaks enum
      /// </summary>
      RepeatPeaks,

      /// <summary>
      /// For upkeeping with newer versions, will not be displayed in UI
      /// </summary>
      UnknownEnumValue
   }

   /// <summary>
   /// Defines the available channel selection actions.
   /// </summary>
   public enum ChannelRepeatType
   {
      /// <summary>
      /// Repeat all channels
      /// </summary>
      RepeatAllChannels,

      /// <summary>
      /// Repeat selected channels
      /// </summary>
      RepeatSelectedChannels,
      
      /// <summary>
      /// Repeat all channels with same detector
      /// </summary>
      RepeatAllChannelsWithSameDetector,

      /// <summary>
      /// Repeat all channels with selected detectors
      /// </summary>
      RepeatAllChannelsWithSelectedDetectors,

      /// <summary>
      /// For upkeeping with newer versions, will not be displayed in UI
      /// </summary>
      UnknownEnumValue,
   }

   /// <summary>
   /// Defines the available component selection actions.
   /// </summary>
   public enum ComponentRepeatType
   {
      /// <summary>
      /// Repeat all components
      /// </summary>
      RepeatAllComponents,

      /// <summary>
      /// Repeat selected components
      /// </summary>
      RepeatSelectedComponents,

      /// <summary>
      /// Repeat component under certain conditions
      /// </summary>
      RepeatComponentUnderCertainConditions,

      /// <summary>
      /// Repeat component under certain CM6 conditions
      /// </summary>
      RepeatComponentUnderCertainCM6Conditions,

      /// <summary>
      /// For upkeeping with newer versions, will not be displayed in UI
      /// </summary>
      UnknownEnumValue
   }

   /// <summary>
   /// Interface for Description of the report AutoRepeatArea
   /// </summary>
   public interface IAutoRepeatAreaDescription : IAutoRepeatAreaExtension, IBinarySerializable
   {
      #region Properties

      /// <summary>
      /// Gets or sets the AutoRepeatAreaDescription cell range.
      /// </summary>
      ICellRange Range { get; set; }

      /// <summary>
      /// Gets or sets the AutoRepeatType selection.
      /// </summary>
      AutoRepeatType AutoRepeatTypeLevel1 { get; set; }

      /// <summary>
      /// Gets or sets the AutoRepeatType selection.
      /// </summary>
      AutoRepeatType AutoRepeatTypeLevel2 { get; set; }

      /// <summary>
      /// Return true if Level1 or Level2 Type is not DoNotRepeat
      /// </summary>
      bool IsAutoRepeatingEnabled { get; }

      /// <summary>
      /// Gets the AutoRepeatChannel settings.
      /// </summary>
      IAutoRepeatChannelSettings AutoRepeatChannelSettings { get; }

      /// <summary>
      /// Gets the AutoRepeatInjection settings.
      /// </summary>
      IAutoRepeatInjectionSettings AutoRepeatInjectionSettings { get; }

      /// <summary>
      /// Gets the AutoRepeatComponent settings.
      /// </summary>
      IAutoRepeatComponentSettings AutoRepeatComponentSettings { get; }

      /// <summary>
      /// Gets the AutoRepeatPeak settings.
      /// </summary>
      IAutoRepeatPeakSettings AutoRepeatPeakSettings { get; }

      /// <summary>
      /// Gets the AutoRepeatLevel1 settings.
      /// </summary>
      IAutoRepeatGroupSettings AutoRepeatGroupSettingsLevel1 { get; }

      /// <summary>
      /// Gets the AutoRepeat Level2 settings.
      /// </summary>
      IAutoRepeatGroupSettings AutoRepeatGroupSettingsLevel2 { get; }

      #endregion
   }

   /// <summary>
   /// Interface to hold the Channel settings for Auto Repeat feature
   /// </summary>
   public interface IAutoRepeatChannelSettings
   {
      /// <summary>
      /// Gets or sets the ChannelRepeatType
      /// </summary>
      ChannelRepeatType RepeatType { get; set; }

      /// <summary>
      /// Gets or sets the SelectedChannelNames
      /// </summary>
      IEnumerable<string> SelectedChannelNames { get; set; }

      /// <summary>
      /// Gets or sets the SelectedDetectors
      /// </summary>
      IEnumerable<string> SelectedDetectors { get; set; }
   }

   /// <summary>
   /// Interface to hold the Component settings for Auto Repeat feature
   /// </summary>
   public interface IAutoRepeatComponentSettings
   {
      /// <summary>
      /// Gets or sets the ComponentRepeatType
      /// </summary>
      ComponentRepeatType RepeatType { get; set; }

      /// <summary>
      /// Gets or sets the IEnumerable(string) SelectedComponents
      /// </summary>
      IEnumerable<string> SelectedComponents { get; set; }

      /// <summary>
      /// Gets or sets the CustomCM6ConditionFormula
      /// </summary>
      string CustomCM6ConditionFormula { get; set; }

      /// <summary>
      /// Gets or sets the CustomCondition
      /// </summary>
      string CustomCondition { get; set; }
   }

   /// <summary>
   /// Interface to hold the Group settings for Auto Repeat feature
   /// </summary>
   public interface IAutoRepeatGroupSettings
   {
      /// <summary>
      /// Gets or sets the IsGroupingEnabled property
      /// </summary>
      bool IsGroupingEnabled { get; set; }

      /// <summary>
      /// Gets or sets the SortFormula property
      /// </summary>
      string SortFormula { get; set; }

      /// <summary>
      /// Gets or sets the GroupSize
      /// </summary>
      int GroupSize { get; set; }
   }

   /// <summary>
   /// Interface to hold the Injection settings and filer for Auto Repeat feature
   /// </summary>
   public interface IAutoRepeatInjectionSettings
   {
      /// <summary>
      /// Gets the IInjectionFilterSettings property
      /// </summary>
      IInjectionFilterSettings InjectionFilterSettings { get; }

      /// <summary>
      /// Gets or sets a value indicating whether to limit the number of repeats.
      /// </summary>
      bool LimitNumberOfRepeats { get; set;}

      /// <summary>
      /// Gets or sets the MaximumNumberOfRepeats to restrict them.
      /// </summary>
      int MaximumNumberOfRepeats { get; set;}
   }

   /// <summary>
   /// Interface to hold the Peak settings for Auto Repeat feature
   /// </summary>
   public interface IAutoRepeatPeakSettings
   {
      /// <summary>
      /// Gets or sets the IncludeIdentifiedPeaks property.
      /// </summary>
      bool IncludeIdentifiedPeaks { get; set; }
      
      /// <summary>
      /// Gets or sets the IncludeUnidentifiedPeaks property.
      /// </summary>
      bool IncludeUnidentifiedPeaks { get; set; }
      
      /// <summary>
      /// Gets or sets the RejectPeaksByCustomConditions property.
      /// </summary>
      bool RejectPeaksByCustomConditions { get; set; }

      /// <summary>
      /// Gets or sets the RejectPeaksByCustomCM6Conditions property.
      /// </summary>
      bool RejectPeaksByCustomCM6Conditions { get; set; }

      /// <summary>
      /// Gets or sets the CustomCM6ConditionFormula property.
      /// </summary>
      string CustomCM6ConditionFormula { get; set; }

      /// <summary>
      /// Gets or sets the CustomCondition property.
      /// </summary>
      string CustomCondition { get; set; }
   }
   #endregion
}
