using System;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
   /// <summary>
   /// Arguments of the <see cref="CommandParametersControl.CustomValidation"/> event.
   /// </summary>
   public class ParameterCustomValidationEventArgs : EventArgs
   {
      /// <summary>
      /// The command step employed in the custom validation check.
      /// </summary>
      public ICommandStep CurrentStep
      {
         get { return m_CurrentStep; }
      }

      /// <summary>
      /// Sets the signaling that the validation failed.
      /// </summary>
      /// <param name="errorMessage">The error string assigned to the error provider attached to the edit area.</param>
      public void Fail(string errorMessage)
      {
         // Fail rejects null or empty text, and the message starts out empty, so after a
         // successful Fail call ErrorMessage is never empty.
         if (string.IsNullOrEmpty(errorMessage))
         {
            throw new ArgumentException("Must not be null or empty", "errorMessage");
         }
         m_ErrorMessage = errorMessage;
      }

      /// <summary>
      /// Read the error message.
      /// </summary>
      public string ErrorMessage
      {
         get { return m_ErrorMessage; }
      }

      /// <summary>
      /// Only this assembly creates these arguments. Handlers read the step from CurrentStep and
      /// report failure through Fail.
      /// </summary>
      internal ParameterCustomValidationEventArgs(ICommandStep currentStep)
      {
         m_CurrentStep = currentStep;
      }

      private readonly ICommandStep m_CurrentStep;
      private string m_ErrorMessage = string.Empty;
   }
}
