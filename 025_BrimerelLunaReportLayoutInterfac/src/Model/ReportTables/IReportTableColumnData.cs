using Brimerel.Luna.ReportLayout.Interfaces.Model;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables
{
   /// <summary>
   /// Interface for report tables with column data (no consolidated table)
   /// </summary>
   public interface IReportTableColumnData
   {
      /// <summary>
      /// Gets or sets the invariant data formula.
      /// </summary>
      string InvariantDataFormula { get; set; }
      
      /// <summary>
      /// Gets or sets the invariant header formula.
      /// </summary>
      string InvariantHeaderFormula { get; set; }
      
      /// <summary>
      /// Gets or sets the invariant unit formula.
      /// </summary>
      string InvariantUnitFormula { get; set; }
      
      /// <summary>
      /// Gets or sets the fixed column channel.
      /// </summary>
      string FixedColumnChannel { get; set; }
   }
}
