using System;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model
{
   /// <summary>
   /// Defines the <see cref="ISortableChromeleonReportObject"/> interface.
   /// </summary>
   public interface ISortableChromeleonReportObject : IChromeleonReportObject
   {
      /// <summary>
      /// Gets or sets a value indicating whether to sort derived from a formula.
      /// </summary>
      bool SortByFormula { get; set; }

      /// <summary>
      /// Gets or sets the sorting formula.
      /// </summary>
      string SortFormula { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether to ignore case when comparing results.
      /// </summary>
      bool IgnoreCase { get; set; }

      /// <summary>
      /// Gets the type of objects that are sorted.
      /// </summary>
      SortedObjectType SortedObjectType { get; }
   }

    #region Enumeration: SortedObjectType
   /// <summary>
   /// Defines the <see cref="SortedObjectType"/> enum.
   /// </summary>
    [Flags]
   public enum SortedObjectType
   {
      /// <summary>
      /// The sorted object type is injections.
      /// </summary>
      Injections = 1,

      /// <summary>
      /// The sorted object type is channels.
      /// </summary>
      Channels = 2,

      /// <summary>
      /// The sorted object type is peaks.
      /// </summary>
      Peaks = 4,

      /// <summary>
      /// The sorted object type is components.
      /// </summary>
      Components = 8,

      /// <summary>
      /// The sorted object type is others.
      /// </summary>
      Others = 32768,
   }
    #endregion
}
