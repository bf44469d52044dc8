namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData
{
    /// <summary>
    /// One issue listed in ITandemContext.ConsistencyIssues.
    /// </summary>
    public class ConsistencyCheckItem 
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public ConsistencyCheckItem() { }
    }

    /// <summary>
    /// One solvent name mismatch between the reconditioning and analytical pumps, as returned by
    /// CheckSolventNameConsistency.
    /// </summary>
    public class SolventNameConsistencyError 
    {
        /// <summary>
        /// The solvent name used in reconditioning pump
        /// </summary>
        public string ReconditioningSolventName { get; set; }

        /// <summary>
        /// The solvent name used in analytical pump
        /// </summary>
        public string AnalyticalSolventName { get; set; }

        /// <summary>
        /// The channel of the reconditioning pump using ReconditioningSolventName
        /// </summary>
        public string Channel { get; set; }
        public SolventNameConsistencyError() { }
    }

}
