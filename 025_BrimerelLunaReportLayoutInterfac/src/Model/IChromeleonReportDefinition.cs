using Brimerel.Luna.ReportLayout.Interfaces.Model;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model
{
   /// <summary>
   /// Defines the <see cref="IChromeleonReportDefinition"/> interface.
   /// </summary>
   public interface IChromeleonReportDefinition : IReportDefinitionExtension, IBinarySerializable
   {
      /// <summary>
      /// Gets or sets data in binary format that can be required by report designer like javascript or graphics.
      /// </summary>
      byte[] ExternalData { get; set; }
   }
}
