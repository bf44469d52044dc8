using System;
using System.Xml.XPath;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions
{
    /// <summary>
    /// Services the editor offers a method plug-in: shared data, runtime editing, method info, the
    /// symbol table and fluidics.
    /// </summary>
    public interface IEditMethodExtensions
    {
        /// <summary>
        /// Data set here is shared with other plug-ins of the same type. The DriverId part of the
        /// key keeps one driver's entries apart from another's.
        /// </summary>
        ICommonPlugInData CommonPlugInData { get; }

        /// <summary>
        /// Runtime edit interface
        /// </summary>
        IMethodRuntimeEditor RuntimeEditor { get; }

        /// <summary>
        /// The interface used to retrieve information about a method
        /// </summary>        
        IEditMethodInfo EditMethodInfo { get; }


        /// <summary>
        /// The location of the parent method, if any.
        /// </summary>
        Uri ParentLocation { get; }

        /// <summary>
        /// Cleanup empty control steps in this stage
        /// </summary>
        /// <param name="stage">the stage containing empty control steps</param>
        void CleanupEmptyTimeStepsInStage(IStage stage);

        /// <summary>
        /// Gets the host location
        /// </summary>
        /// <returns>The DDK location the method is being loaded to</returns>
        string GetDDKHostLocation();

        /// <summary>
        /// Gets the root element of the symboltable in the current lifecircle. 
        /// This system only provides rudimentary querying support for the returned symbol table (XPath)
        /// </summary>
        /// <returns>A root element of the symboltable</returns>
        IXPathNavigable GetSymbolTableRootXml();

        /// <summary>
        /// Fluidics information about the instrument
        /// </summary>
        IFluidicsInformation FluidicsInformation { get; }


    }
}
