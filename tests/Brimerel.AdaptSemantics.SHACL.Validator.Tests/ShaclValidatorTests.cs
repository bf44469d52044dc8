/*
 * Checks a SHACL validator that reads JSON-LD documents, using small documents built from one
 * shared context. It covers the printout at construction and the pass and fail results of IsValid
 * with their report lines. It checks that the "YES" mode needs a specification document and what
 * happens on bad input. Round-tripping a graph through GraphToString and the embedded resource
 * look-ups are checked as well.
 */
using System;
using System.IO;
using System.Linq;
using Brimerel.AdaptSemantics.SHACL.Validator;
using VDS.RDF;
using Xunit;

public class ShaclValidatorTests
{
    const string Context = @"""@context"": { ""adapt"": ""http://adapt.example.org/ns#"", ""name"": ""adapt:name"",
        ""serialNumber"": ""adapt:serialNumber"", ""status"": ""adapt:status"",
        ""hasDevice"": { ""@id"": ""adapt:hasDevice"", ""@type"": ""@id"" },
        ""conformsTo"": { ""@id"": ""adapt:conformsTo"", ""@type"": ""@id"" } }";

    static string Doc(string graph) => "{ " + Context + @", ""@graph"": [ " + graph + " ] }";

    const string System1 = @"{ ""@id"": ""http://lab/s1"", ""@type"": ""adapt:System"", ""name"": ""HPLC"", ""hasDevice"": ""http://lab/d1"" }";
    /// <summary>
    /// Left without its closing brace so that callers can append a conformsTo property or simply
    /// close it with "}".
    /// </summary>
    const string Device1 = @"{ ""@id"": ""http://lab/d1"", ""@type"": ""adapt:Detector"", ""name"": ""DAD"", ""serialNumber"": ""D1"", ""status"": ""Idle"" ";
    static readonly string Valid = Doc(System1 + ", " + Device1 + @", ""conformsTo"": ""http://lab/spec"" }");
    static readonly string Spec = Doc(@"{ ""@id"": ""http://lab/spec"", ""@type"": ""adapt:Specification"", ""name"": ""DAD spec"" }");

    [Fact]
    public void ConstructionLoadsVocabularyAndPrintsItsSize()
    {
        var output = Console.Out;
        var captured = new StringWriter();
        Console.SetOut(captured);
        // The console is restored in finally, so a throwing constructor cannot leave later tests
        // writing into the captured writer.
        try { new ShaclValidator("YES"); }
        finally { Console.SetOut(output); }
        // The pattern needs a count that starts with 1-9, so a vocabulary with zero shape triples
        // fails the test.
        Assert.Matches(@"Shape triples: [1-9]\d*", captured.ToString());
    }

    [Fact]
    public void ConformingDocumentIsValid()
    {
        Assert.True(new ShaclValidator("YES").IsValid(Valid, Spec, out var report));
        Assert.Equal("", report);
    }

    [Fact]
    public void FailingDocumentListsDeduplicatedErrorsAndWarnings()
    {
        // s2 has two names and points hasDevice at an undeclared node; d2 is a Pump with no
        // serialNumber or name and with two invalid status values.
        var doc = Doc(@"{ ""@id"": ""http://lab/s2"", ""@type"": ""adapt:System"", ""name"": [""A"", ""B""], ""hasDevice"": ""http://lab/x"" },
            { ""@id"": ""http://lab/d2"", ""@type"": ""adapt:Pump"", ""status"": [""Sleeping"", ""Off""] }");
        Assert.False(new ShaclValidator("NO").IsValid(doc, null, out var report));
        var lines = report.Split(Environment.NewLine);
        // Five lines means that the report has no trailing newline to add an empty element.
        Assert.Equal(5, lines.Length);
        Assert.Contains("Error: http://lab/s2 / http://adapt.example.org/ns#name / More than 1 values on the path (2 found)", lines);
        Assert.Contains(lines, l => l.StartsWith("Error: http://lab/s2 / http://adapt.example.org/ns#hasDevice / "));
        Assert.Contains(lines, l => l.StartsWith("Error: http://lab/d2 / http://adapt.example.org/ns#serialNumber / "));
        // Both bad status values yield the same message for the same focus node and path, and they
        // appear as a single line.
        Assert.Single(lines, "Error: http://lab/d2 / http://adapt.example.org/ns#status / Status must be Idle, Running or Error");
        Assert.Contains("Warning: http://lab/d2 / http://adapt.example.org/ns#name / A device should have a name", lines);
    }

    [Fact]
    public void WarningsAloneMakeTheDocumentInvalid()
    {
        // A device that lacks only its name breaks only a warning-level shape, and that still
        // returns false with a single line.
        var doc = Doc(System1 + @", { ""@id"": ""http://lab/d1"", ""@type"": ""adapt:Detector"", ""serialNumber"": ""D1"" }");
        Assert.False(new ShaclValidator("NO").IsValid(doc, null, out var report));
        Assert.StartsWith("Warning: ", report);
        Assert.DoesNotContain(Environment.NewLine, report);
    }

    [Fact]
    public void SpecificationIsCheckedOnlyWithYes()
    {
        var withoutConformance = Doc(System1 + ", " + Device1 + "}");
        Assert.True(new ShaclValidator("NO").IsValid(withoutConformance, null, out _));
        // A lowercase "yes" behaves like "NO" here, so the mode text is matched case-sensitively.
        Assert.True(new ShaclValidator("yes").IsValid(withoutConformance, null, out _));
        Assert.False(new ShaclValidator("YES").IsValid(withoutConformance, Spec, out var report));
        Assert.Contains("/ http://adapt.example.org/ns#conformsTo /", report);
        // Doc("") has an empty graph, so the conformsTo target is found nowhere as a
        // Specification.
        Assert.False(new ShaclValidator("YES").IsValid(Valid, Doc(""), out report));
        Assert.Contains("is not an instance of http://adapt.example.org/ns#Specification", report);
    }

    [Fact]
    public void EachCallValidatesOnlyItsOwnDocument()
    {
        var validator = new ShaclValidator("NO");
        Assert.False(validator.IsValid(Doc(@"{ ""@id"": ""http://lab/d9"", ""@type"": ""adapt:Pump"" }"), null, out _));
        // The Pump from the first call would make this call fail if it stayed in the data graph,
        // so each call starts from its own document only.
        Assert.True(validator.IsValid(Valid, null, out var report), report);
    }

    [Fact]
    public void BadInputs()
    {
        var yes = new ShaclValidator("YES");
        // In YES mode both an empty document and a null specification are refused with an
        // exception rather than with a report.
        Assert.Throws<ArgumentNullException>(() => yes.IsValid("", Spec, out _));
        Assert.Throws<ArgumentNullException>(() => yes.IsValid(Valid, null, out _));
        // Unparsable JSON gives false and a single Error line instead of throwing.
        Assert.False(yes.IsValid("{ not json", Spec, out var report));
        Assert.StartsWith("Error: ", report);
        Assert.DoesNotContain(Environment.NewLine, report);
    }

    [Fact]
    public void GraphToStringWritesTurtleThatReadsBack()
    {
        var g = new Graph();
        g.LoadFromString("@prefix a: <http://adapt.example.org/ns#> . a:x a a:Pump ; a:name \"P\" .");
        var copy = new Graph();
        copy.LoadFromString(ShaclValidator.GraphToString(g));
        // Triples are compared as sorted text, so the order in which each graph lists them does
        // not matter.
        Assert.Equal(g.Triples.OrderBy(t => t.ToString()), copy.Triples.OrderBy(t => t.ToString()));
    }

    [Fact]
    public void ResourceLookUps()
    {
        Assert.Contains("adapt:Entity", ResourcesReadUtils.GetResourceAsString("Resources", "adapt-base.ttl"));
        Assert.Contains("sh:targetClass", typeof(ShaclValidator).GetResourceAsString("Assets", "adapt.shapes.ttl"));
        // The resource name is matched case-sensitively, and an unknown name gives a null stream.
        Assert.Null(ResourcesReadUtils.GetResourceStream("Resources", "ADAPT-BASE.ttl"));
        // GetResourceAsString throws ArgumentNullException for a missing resource, whereas
        // GetResourceStream returns null for one.
        Assert.Throws<ArgumentNullException>(() => ResourcesReadUtils.GetResourceAsString("Assets", "missing.ttl"));
    }
}
