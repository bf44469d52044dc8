/*
 * Carries a changed report variable's cell object id and sheet name to VariableSettingsChanged
 * handlers; both values are fixed at construction.
 */
using System;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.EventArgs
{
   public class VariableSettingsChangedEventArgs : System.EventArgs
   {
       #region Public Properties

       public Guid CellObjectId { get; }

       public string SheetName { get; }

       #endregion

       #region Constructor

       public VariableSettingsChangedEventArgs( Guid cellObjectId, string sheetName )
       {
           CellObjectId = cellObjectId;
           SheetName    = sheetName;
       }

       #endregion
   }
}
