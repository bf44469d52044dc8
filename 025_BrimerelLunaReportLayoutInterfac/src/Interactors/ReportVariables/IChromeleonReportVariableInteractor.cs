using Brimerel.Luna.ReportLayout.Interfaces.Extensions;
using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.EventArgs;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportVariables
{
   /// <summary>
   /// Interface that extends variable interactors by Chromeleon functionality
   /// </summary>
   public interface IChromeleonReportVariableInteractor : IReportVariableInteractor
   {
      /// <summary>
      /// Changes report formula
      /// </summary>
      /// <param name="localizedFormula"> Formula to set </param>
      void ChangeReportFormula( string localizedFormula );

      /// <summary>
      /// Changes fixed channel
      /// </summary>
      /// <param name="fixedChannel"> Fixed channel to set </param>
      void ChangeFixedChannel( string fixedChannel );

      /// <summary>
      /// Changes fixed component
      /// </summary>
      /// <param name="fixedComponent"> Fixed component to set </param>
      void ChangeFixedComponent( string fixedComponent );

      /// <summary>
      /// Gets localized formula
      /// </summary>
      string LocalizedReportFormula { get; }

      /// <summary>
      /// Gets invariant formula
      /// </summary>
      string InvariantReportFormula { get; }

      /// <summary>
      /// Gets fixed channel
      /// </summary>
      string FixedChannel { get; }

      /// <summary>
      /// Gets fixed component
      /// </summary>
      string FixedComponent { get; }

      /// <summary>
      /// Gets report variable events
      /// </summary>
      IReportVariableEvents Events { get; }
   }
}
