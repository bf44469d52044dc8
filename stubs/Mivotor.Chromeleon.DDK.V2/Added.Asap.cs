// Stand-in for what the ASAP autosampler editor plug-in (020) uses of the host system's DDK V2 API and it lacks
// here: the shared device component, which keeps a device that several systems share exclusive to this method
// while the method uses it (AcquireExclusiveAccess before, ReleaseExclusiveAccess from ReleaseEaStage on).
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    public partial class SharedDeviceComponent
    {
        /// <summary>The stage the exclusive access is acquired in: before the injection is synchronized.</summary>
        internal const SeparationMethodStage AcquireEaStage = (SeparationMethodStage)(-40000);

        private readonly IEditorComponent m_Component;

        /// <summary>
        /// A component below parent for the device symbol; on wizard finish it writes the device's
        /// AcquireExclusiveAccess and ReleaseExclusiveAccess commands (when the device has them).
        /// </summary>
        public SharedDeviceComponent(IEditorComponent parent, ISymbol symbol)
        {
            m_Component = parent.Children.Add(symbol, "SharedDeviceComponent");
            ReleaseEaStage = SeparationMethodStage.EndConditions;
            m_Component.WizardFinishEvent += (sender, e) =>
            {
                Write("AcquireExclusiveAccess", AcquireEaStage);
                Write("ReleaseExclusiveAccess", ReleaseEaStage);
            };
        }

        /// <summary>The stage whose first time step releases the exclusive access.</summary>
        public SeparationMethodStage ReleaseEaStage { get; set; }

        /// <summary>Adds a step of the command at the start of the stage, unless the stage has one.</summary>
        private void Write(string commandName, SeparationMethodStage stage)
        {
            var command = m_Component.Symbol.Child(commandName) as ICommand;
            if (command == null)
            {
                return;
            }
            var timeStep = m_Component.EditMethod.Stages.GetFirstTimeStepOfStage(stage, true);
            if (timeStep.SymbolSteps.Any(s => s.Symbol == command))
            {
                return;
            }
            timeStep.SymbolSteps.Insert(0, m_Component.CreateStep(command));
        }
    }
}
