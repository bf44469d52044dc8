/*
 * Validates JSON-LD documents against SHACL shapes held in embedded Turtle resources, using
 * dotNetRDF. The constructor does three things in turn. It loads every embedded resource except
 * the two shape files into an imports graph. It loads one shape file, chosen by the YES/NO switch,
 * into the shapes graph. It then merges the imports into the shapes graph. Each IsValid call
 * rebuilds the data graph from the imports plus the parsed JSON-LD and, under YES, the
 * specification document, validates it, and flattens the report into de-duplicated text lines. The
 * data graph is an instance field that each call replaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VDS.RDF;
using VDS.RDF.Shacl;
using VDS.RDF.Shacl.Validation;
using VDS.RDF.Writing;
using VDS.RDF.Parsing;
using System.Text;
using System.Reflection;
using Brimerel.AdaptSemantics.SHACL.Validator.Constants;

namespace Brimerel.AdaptSemantics.SHACL.Validator
{
    public class ShaclValidator : IDisposable
    {
        static readonly object _lockThis = new object();
        /// <summary>
        /// After Init this holds the selected shape file plus every base import.
        /// </summary>
        Graph ShaclShapesGraph = new Graph();
        /// <summary>
        /// Holds the parsed non-shape resources and is merged into both the shapes graph and each
        /// new data graph.
        /// </summary>
        Graph ImportsGraph = new Graph();
        /// <summary>
        /// Replaced at the start of each GetValidationReport call, and LoadJsonLDContent merges
        /// into whichever graph is current.
        /// </summary>
        Graph DataGraph = new Graph();

        /// <summary>
        /// Only the exact value YES enables the full shape file and the loading of the
        /// specification document; every other value, null included, takes the NO path.
        /// </summary>
        private string ClientValidationYesOrNo { get; set; }
        public ShaclValidator(string clientValidationYesOrNo)
        {
            this.ClientValidationYesOrNo = clientValidationYesOrNo;
            // Init runs inside the constructor, so a missing or unparseable resource makes
            // construction throw.
            this.Init();
        }

        void Init()
        {
            try
            {
                this.LoadBaseImports();
                this.LoadClientOrRunTimeSHACL();
                // This merge must follow LoadClientOrRunTimeSHACL, because that method clears the
                // shapes graph before loading the shape file.
                this.ShaclShapesGraph.Merge(this.ImportsGraph);
                Console.WriteLine($"[{DateTime.Now.ToString()}] ShaclValidator Initialized... ");
            }
            catch (Exception exc)
            {
                Console.WriteLine($"[{DateTime.Now}] EXCEPTION ON ShaclValidator.Init(): " + exc.Message);
                throw;
            }

        }

        void LoadBaseImports()
        {
            this.ImportsGraph.Clear();
            var resources = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            var manifestResources = new List<string>(resources);
            // Every manifest resource is tried, not only those named in the constants, so each
            // non-shape resource must parse as RDF or Init throws.
            foreach (string res in manifestResources)
            {
                string content = this.LoadBaseImportTTLContent(res);
                // Empty content marks a skipped shape file or an empty resource, and it is not
                // parsed.
                if (!String.IsNullOrEmpty(content))
                {
                    this.ImportsGraph.LoadFromString(content);
                }
            }
            Console.WriteLine($"[{DateTime.Now.ToString()}] Shape triples: " + this.ImportsGraph.Triples.Count.ToString());
        }

        private void LoadClientOrRunTimeSHACL()
        {
            try
            {
                // Clearing first leaves exactly one of the two shape files in the graph.
                this.ShaclShapesGraph.Clear();        
                string contents = string.Empty;
                var executingAssembly = Assembly.GetExecutingAssembly();
                var resources = executingAssembly.GetManifestResourceNames();
                var manifestResources = new List<string>(resources);
                string resource16;
                if (this.ClientValidationYesOrNo == AdaptSemanticsConstants.CLIENT_VALIDATION_YES)
                {
                    // Find returns the first resource name that contains the file name; if none
                    // does, it returns null and GetManifestResourceStream throws.
                    resource16 = manifestResources?.Find(x => x.Contains(AdaptSemanticsConstants.SHACL_ASSET_1));
                    using (StreamReader reader = new StreamReader(executingAssembly.GetManifestResourceStream(resource16), new UTF8Encoding(false)))
                    {
                        contents = reader.ReadToEnd();
                    }
                }
                else
                {
                    resource16 = manifestResources?.Find(x => x.Contains(AdaptSemanticsConstants.SHACL_ASSET_WITHOUT_SPEC_VAL));
                    using (StreamReader reader = new StreamReader(executingAssembly.GetManifestResourceStream(resource16), new UTF8Encoding(false)))
                    {
                        contents = reader.ReadToEnd();
                    }
                }

                this.ShaclShapesGraph.LoadFromString(contents);
            }
            catch (Exception)
            {
                throw;
            }
        }

        string LoadBaseImportTTLContent(string resourceName)
        {
            string ttlContent = string.Empty;
            try
            {
                var executingAssembly = Assembly.GetExecutingAssembly();
                // A stream is opened for every resource, but only non-shape resources are read, so
                // shape files yield the empty string.
                using (var sr = new StreamReader(executingAssembly.GetManifestResourceStream(resourceName), new UTF8Encoding(false)))
                {
                    if (!resourceName.Contains(AdaptSemanticsConstants.SHACL_ASSET_1) && !resourceName.Contains(AdaptSemanticsConstants.SHACL_ASSET_WITHOUT_SPEC_VAL))
                        ttlContent = sr.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ttlContent;
        }

        /// <summary>
        /// Returns null unless the switch is YES; under YES it returns a non-indexed graph parsed
        /// from the full shape file.
        /// </summary>
        NonIndexedGraph LoadResourceForSpecificationValidation()
        {
            NonIndexedGraph targetGraph = null;
            if (ClientValidationYesOrNo == AdaptSemanticsConstants.CLIENT_VALIDATION_YES)
            {
                var executingAssembly = Assembly.GetExecutingAssembly();
                var resources = new List<string>(executingAssembly.GetManifestResourceNames());
                var resource16 = resources?.Find(x => x.Contains(AdaptSemanticsConstants.SHACL_ASSET_1));
                using (StreamReader reader = new StreamReader(executingAssembly.GetManifestResourceStream(resource16), new UTF8Encoding(false)))
                {
                    var content = reader.ReadToEnd();
                    targetGraph = new NonIndexedGraph();
                    targetGraph.LoadFromString(content);
                }
            }
            return targetGraph;
        }

        public static string GraphToString(IGraph g)
        {
            // Serializes any graph to compressed Turtle text held in memory.
            TextWriter writer = new System.IO.StringWriter();
            CompressingTurtleWriter ttlwriter = new CompressingTurtleWriter();
            ttlwriter.Save(g, writer);
            return writer.ToString();
        }

        Report GetValidationReport(string jsonldContent, string jsonldSpecificationContent)
        {
            Console.WriteLine($"[{DateTime.Now.ToString()}] Getting VALIDATION REPORT... ");

            ShapesGraph sg = null;
            try
            {
                // Each validation starts from a fresh data graph. The base vocabulary goes into it
                // as into the shapes graph, so the shapes and the data being validated see the same
                // terms.
                this.DataGraph = new Graph();
                this.DataGraph.Merge(this.ImportsGraph);
                LoadJsonLDContent(jsonldContent);
                if (this.ClientValidationYesOrNo == AdaptSemanticsConstants.CLIENT_VALIDATION_YES)
                {
                    // Under YES the specification triples join the same data graph, so both
                    // documents are validated together as one graph.
                    LoadJsonLDContent(jsonldSpecificationContent);
                }
                // A ShapesGraph is built from the merged shapes on every call and is disposed in
                // the finally block, whether validation returns or throws.
                sg = new ShapesGraph(this.ShaclShapesGraph);
                Report r = sg.Validate(this.DataGraph);
                return r;

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sg?.Dispose();
            }
        }

        private void LoadJsonLDContent(string jsonldContent)
        {
            try
            {
                ITripleStore tstore = new TripleStore();
                JsonLdParser jsonLdParser = new JsonLdParser();
                jsonLdParser.Load(tstore, new StringReader(jsonldContent));

                // Every graph the parser produced, default or named, is merged, so named graphs
                // collapse into the single data graph.
                foreach (Graph graph in tstore.Graphs)
                {
                    this.DataGraph.Merge(graph);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool IsValid(string jsonldContent, string jsonldSpecificationContent, out string errorReport)
        {
            // Null or empty input throws instead of returning false, since this check sits outside
            // the try block.
            if (String.IsNullOrEmpty(jsonldContent))
            {
                throw new ArgumentNullException("JSON-LD content cannot be empty");
            }

            // The specification is required only under YES; under NO it is ignored and may be
            // null.
            if (this.ClientValidationYesOrNo == AdaptSemanticsConstants.CLIENT_VALIDATION_YES && String.IsNullOrEmpty(jsonldSpecificationContent))
            {
                throw new ArgumentNullException($"JSON-LD specification must be provided, if the designtime validation is set->{AdaptSemanticsConstants.CLIENT_VALIDATION_YES}");
            }

            Report reportErrors = null;
            bool isValid = true;
            StringBuilder sb = new StringBuilder();
            errorReport = String.Empty;
            List<string> errors = new List<string>();
            try
            {
                reportErrors = this.GetValidationReport(jsonldContent, jsonldSpecificationContent);
                Console.WriteLine($"[{DateTime.Now.ToString()}] REPORT HAS " + reportErrors.Results.Count.ToString());
                foreach (var result in reportErrors.Results)
                {
                    var severity = result.Severity.ToString();

                    // Severity is an RDF node whose text is compared with the sh:Warning IRI;
                    // every other severity, such as sh:Info or sh:Violation, is labelled Error.
                    var errormessage = (severity.Equals("http://www.w3.org/ns/shacl#Warning") ? "Warning" : "Error");

                    // Gives lines such as Error: node / path / message; a null path interpolates
                    // as an empty string.
                    errormessage += $": {result.FocusNode} / {result.ResultPath} / {result.Message}";
                    // Check for duplicate errors and add only those that are not already present
                    if (!errors.Exists(x => x == errormessage))
                    {
                        errors.Add(errormessage);
                    }
                }
                // Any result, a warning included, makes the document invalid.
                if (errors.Count > 0)
                {
                    isValid = false;
                }
                // Lines keep first-seen order and are joined with the platform newline; with no
                // results the report is empty.
                errorReport = String.Join(Environment.NewLine, errors);

            }
            catch (Exception exc)
            {
                // Parse and validation failures are not rethrown: the method returns false, with
                // the exception message as the report.
                Console.WriteLine(exc.Message + "\n" + exc.Source + "\n" + exc.StackTrace);
                isValid = false;
                errorReport = "Error: " + exc.Message;
            }
            return isValid;
        }

        public void Dispose()
        {
            // The class holds no unmanaged resources, so Dispose only suppresses finalization.
            GC.SuppressFinalize(this);
        }
    }
}
