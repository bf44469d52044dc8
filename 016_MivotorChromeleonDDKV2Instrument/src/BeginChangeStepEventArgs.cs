using System;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
   /// <summary>
   /// Arguments of step editor's <see cref="DetectorCurveDisplay.BeginChangeStep"/> event.
   /// </summary>
   public class BeginChangeStepEventArgs : EventArgs
   {
      /// <summary>
      /// Gets whether to use lock control for later selected programs.
      /// </summary>
      public bool IsLocked { get; set; }

      /// <summary>
      /// Gets the current command step for which an editor is being opened.
      /// </summary>
      public ICommandStep CommandStep { get; internal set; }
   }
}
