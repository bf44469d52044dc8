using System;
using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.EventArgs;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportVariables
{
   /// <summary>
   /// Defines report variable events
   /// </summary>
   public interface IReportVariableEvents
   {
      /// <summary>
      /// Event gets fired if a report variable formula gets changed
      /// </summary>
      event EventHandler<VariableSettingsChangedEventArgs> VariableSettingsChanged;
   }
}
