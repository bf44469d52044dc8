using System.Collections.Generic;
using System.ComponentModel;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;


namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData
{
    /// <summary>
    /// State of the Tandem views
    /// </summary>
    public enum TandemState
    {
        /// <summary>
        /// We're in wizard mode and need to virtualize the method
        /// </summary>
        WizardVirtualMode,

        /// <summary>
        /// We've been (or should have been) sent to the editor and are supposed to present the real method
        /// </summary>
        WizardRealMode
    }

    /// <summary>
    /// Holds information about the tandem context
    /// </summary>
    public interface ITandemContext : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the analytical pump.
        /// </summary>
        IDevice AnalyticalPump { get; }

        /// <summary>
        /// Gets the reconditioning pump.
        /// </summary>
        IDevice ReconditioningPump { get; }


        /// <summary>
        /// Gets the minimum purge time.
        /// </summary>
        /// <value>
        /// The minimum purge time whould be the smallest time (MethodTime.FixedTime | MethodTime.CalculatedTime * flow) that would allow the whole column to be purged. 
        /// </value>
        MethodTime MinimumPurgeTime { get; }

        /// <summary>
        /// Gets or sets the name of the editor view.
        /// </summary>
        string EditorViewName { get; set; }

        /// <summary>
        /// Gets the void volume in ml, or null if the user has cancelled.
        /// </summary>

        double? VoidVolumeMl{get;}

        /// <summary>
        /// Gets the virtual method.
        /// </summary>
        IEditMethod VirtualMethod{get;}

        /// <summary>
        /// Splits at the time and puts the two-properties solvent and grad compostion in the reconditioning pump and the replicate in the reconditioning pump
        /// </summary>
        /// <param name="splitTime">The split time.</param>
        void SplitVirtualMethod(MethodTime splitTime);

        /// <summary>
        /// Gets the virtual pump description from the virtual pump
        /// </summary>
        IPumpDescription VirtualPumpDescription {get;}

        /// <summary>
        /// Return if the view is in wizard mode  
        /// </summary>
        TandemState State { get; }

        /// <summary>
        /// This function is used to perform consistency checking about the solvent name selected
        /// in reconditioning pump and the analytical pump and return a collection.
        /// Each member in the collection is a SolventNameConsistencyError object describing the name and channel of the solvent.
        /// </summary>
        /// <returns> Collection of SolventNameConsistencyError objects </returns>
        IEnumerable<SolventNameConsistencyError> CheckSolventNameConsistency();

        /// <summary>
        /// This function returns the list of consistency check issues which were found by 
        /// "CheckSolventNameConsistency()" and the criteria and check were identified by the firm wizard. 
        /// </summary>
        /// <returns> Collection of ConsistencyCheckItem objects </returns>
        IList<ConsistencyCheckItem> ConsistencyIssues { get; }
    }
}
