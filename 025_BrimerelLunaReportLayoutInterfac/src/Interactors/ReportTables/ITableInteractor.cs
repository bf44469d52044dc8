using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables
{
   /// <summary>
   /// Interface that provides change actions for common report table properties
   /// </summary>
   public interface ITableInteractor
   {
      /// <summary>
      /// Gets currently used number format
      /// </summary>
      string NumberFormat { get; }

      /// <summary>
      /// Gets additional header rows that are visible for given report type
      /// </summary>
      AdditionalHeaderRows AvailableHeaderRows { get; }

      /// <summary>
      /// Gets currently visible additional header rows
      /// </summary>
      AdditionalHeaderRows VisibleAdditionalHeaderRows { get; }

      /// <summary>
      /// Changes visibility of additional header rows
      /// </summary>
      /// <param name="value"> Additional header rows settings </param>
      void ChangeAdditionalHeaderRowsVisibility( AdditionalHeaderRows value );

      /// <summary>
      /// Whether channel additional header row is visible
      /// </summary>
      bool IsChannelHeaderRowVisible();

      /// <summary>
      /// Changes fixed channel for use in additional header rows
      /// </summary>
      /// <param name="columnChannel"> Column channel </param>
      void ChangeFixedColumnChannel( string columnChannel );

      /// <summary>
      /// Changes column header formula
      /// </summary>
      /// <param name="headerFormula"> Header formula </param>
      void ChangeColumnHeaderFormula( string headerFormula );

      /// <summary>
      /// Changes column data formula
      /// </summary>
      /// <param name="dataFormula"> Data formula </param>
      void ChangeColumnDataFormula( string dataFormula );

      /// <summary>
      /// Changes column unit formula
      /// </summary>
      /// <param name="unitFormula"> Unit formula </param>
      void ChangeColumnUnitFormula( string unitFormula );

      /// <summary>
      /// Changes column channel formula
      /// </summary>
      /// <param name="channelFormula"> Channel formula </param>
      void ChangeColumnChannelFormula( string channelFormula );

      /// <summary>
      /// Changes column number format
      /// </summary>
      /// <param name="numberFormat"> Number format </param>
      void ChangeColumnNumberFormat( string numberFormat );
   }
}
