// Stand-in for dotNetRdf's SHACL validation report (VDS.RDF.Shacl.Validation): the results that ShapesGraph.Validate found.
using System.Collections.Generic;

namespace VDS.RDF.Shacl.Validation
{
    public partial class Report
    {
        /// <summary>
        /// Unlike dotNetRdf, no Conforms flag here: empty Results means conforming data.
        /// </summary>
        public List<Result> Results { get; } = new List<Result>();
    }

    public partial class Result
    {
        public Result(INode severity, INode focusNode, INode resultPath, string message)
        {
            Severity = severity;
            FocusNode = focusNode;
            ResultPath = resultPath;
            Message = message;
        }

        public INode Severity { get; }

        public INode FocusNode { get; }

        public INode ResultPath { get; }

        public string Message { get; }
    }
}
