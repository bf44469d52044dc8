// Stand-in for dotNetRdf's SHACL part (VDS.RDF.Shacl), which dotNetRdf.Core 3.5.2 does not hold and no served
// package has: a small SHACL-core validator on dotNetRdf.Core's graphs. It evaluates node shapes with
// sh:targetClass and their sh:property shapes (sh:path as one predicate) with sh:minCount, sh:maxCount,
// sh:datatype, sh:class, sh:in, sh:severity and sh:message, on the data graph it is given.
using System;
using System.Collections.Generic;
using System.Linq;
using VDS.RDF.Shacl.Validation;

namespace VDS.RDF.Shacl
{
    public partial class ShapesGraph : IDisposable
    {
        private const string Sh = "http://www.w3.org/ns/shacl#";
        private const string Rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        private const string XsdString = "http://www.w3.org/2001/XMLSchema#string";
        private static readonly INode RdfType = U(Rdf + "type");
        private static readonly INode SubClassOf = U("http://www.w3.org/2000/01/rdf-schema#subClassOf");
        private static readonly INode Violation = U(Sh + "Violation");

        private readonly IGraph shapes;

        public ShapesGraph(IGraph shapesGraph)
        {
            shapes = shapesGraph;
        }

        public Report Validate(IGraph dataGraph)
        {
            var report = new Report();
            // Only shapes with sh:targetClass are checked, and only through their sh:property
            // shapes; dotNetRdf's own validator also handles the other SHACL core targets and
            // constraints set on the node shape itself.
            foreach (var target in shapes.GetTriplesWithPredicate(U(Sh + "targetClass")).ToList())
            {
                var shape = target.Subject;
                var focusNodes = Instances(dataGraph, target.Object);
                foreach (var property in Objects(shapes, shape, "property"))
                {
                    // sh:path is used as one predicate, so a complex path (a blank node) finds no
                    // values in this stub, whereas dotNetRdf evaluates SHACL property paths.
                    var path = Objects(shapes, property, "path").FirstOrDefault();
                    if (path == null)
                        continue;
                    var severity = Objects(shapes, property, "severity").FirstOrDefault()
                        ?? Objects(shapes, shape, "severity").FirstOrDefault() ?? Violation;
                    var message = (Objects(shapes, property, "message").FirstOrDefault() as ILiteralNode)?.Value;
                    foreach (var focus in focusNodes)
                    {
                        var values = dataGraph.GetTriplesWithSubjectPredicate(focus, path).Select(t => t.Object).Distinct().ToList();
                        foreach (var problem in Check(dataGraph, property, values))
                            report.Results.Add(new Result(severity, focus, path, message ?? problem));
                    }
                }
            }
            return report;
        }

        private IEnumerable<string> Check(IGraph data, INode property, List<INode> values)
        {
            foreach (var n in Numbers(property, "minCount").Where(n => values.Count < n))
                yield return $"Less than {n} values on the path ({values.Count} found)";
            foreach (var n in Numbers(property, "maxCount").Where(n => values.Count > n))
                yield return $"More than {n} values on the path ({values.Count} found)";
            foreach (IUriNode datatype in Objects(shapes, property, "datatype"))
            {
                foreach (var v in values.Where(v => !(v is ILiteralNode l) || (l.DataType?.AbsoluteUri ?? XsdString) != datatype.Uri.AbsoluteUri))
                    yield return $"Value {Text(v)} does not have datatype {datatype}";
            }
            foreach (var cls in Objects(shapes, property, "class"))
            {
                var members = Instances(data, cls);
                foreach (var v in values.Where(v => !members.Contains(v)))
                    yield return $"Value {Text(v)} is not an instance of {cls}";
            }
            foreach (var list in Objects(shapes, property, "in"))
            {
                var allowed = ListItems(list);
                foreach (var v in values.Where(v => !allowed.Contains(v)))
                    yield return $"Value {Text(v)} is not one of the allowed values";
            }
        }

        // The nodes whose rdf:type is the class or one of its subclasses (rdfs:subClassOf, transitively).
        private static HashSet<INode> Instances(IGraph data, INode cls)
        {
            var classes = new HashSet<INode> { cls };
            var pending = new Queue<INode>(classes);
            while (pending.Count > 0)
            {
                foreach (var sub in data.GetTriplesWithPredicateObject(SubClassOf, pending.Dequeue()).Select(t => t.Subject))
                {
                    if (classes.Add(sub))
                        pending.Enqueue(sub);
                }
            }
            return new HashSet<INode>(classes.SelectMany(c => data.GetTriplesWithPredicateObject(RdfType, c)).Select(t => t.Subject));
        }

        private List<INode> ListItems(INode list)
        {
            var items = new List<INode>();
            var nil = U(Rdf + "nil");
            while (list != null && !list.Equals(nil))
            {
                items.AddRange(shapes.GetTriplesWithSubjectPredicate(list, U(Rdf + "first")).Select(t => t.Object));
                list = shapes.GetTriplesWithSubjectPredicate(list, U(Rdf + "rest")).Select(t => t.Object).FirstOrDefault();
            }
            return items;
        }

        private IEnumerable<int> Numbers(INode property, string name)
        {
            return Objects(shapes, property, name).OfType<ILiteralNode>().Select(l => int.Parse(l.Value));
        }

        private static List<INode> Objects(IGraph g, INode subject, string shaclName)
        {
            return g.GetTriplesWithSubjectPredicate(subject, U(Sh + shaclName)).Select(t => t.Object).ToList();
        }

        private static string Text(INode node)
        {
            return node is ILiteralNode literal ? "\"" + literal.Value + "\"" : node.ToString();
        }

        private static INode U(string uri)
        {
            return new UriNode(new Uri(uri));
        }

        public void Dispose()
        {
        }
    }
}
