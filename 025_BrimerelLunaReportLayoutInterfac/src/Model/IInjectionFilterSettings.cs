namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model
{
   /// <summary>
   /// Defines the <see cref="IInjectionFilterSettings"/> interface.
   /// </summary>
   public interface IInjectionFilterSettings
   {
      /// <summary>
      /// Gets or sets a value indicating whether to include unknown injections.
      /// </summary>
      bool IncludeUnknownInjections { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether to include standard injections.
      /// </summary>
      bool IncludeStandardInjections { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether to include validation injections.
      /// </summary>
      bool IncludeValidationInjections { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether to include matrix blank injections.
      /// </summary>
      bool IncludeMatrixBlankInjections { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether to include blank run injections.
      /// </summary>
      bool IncludeBlankRunInjections { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether to include spiked injections.
      /// </summary>
      bool IncludeSpikedInjections { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether to include unspiked injections.
      /// </summary>
      bool IncludeUnspikedInjections { get; set; }

      /// <summary>
      /// Gets or sets special conditions (a Chromeleon 6.80 filter for example) that are applied to filter injections.
      /// </summary>
      string CustomConditions { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether special conditions (a Chromeleon 6.80 filter for example) should be applied to filter injections.
      /// </summary>
      bool CustomConditionsEnabled { get; set; }
   }
}
