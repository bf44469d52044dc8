// Validates a JSON-LD document against the validator's embedded SHACL shapes.
// Usage: ShaclValidateExample <document.jsonld> [<specification.jsonld>]
// With a specification file the full shapes are used (client validation YES), else the shapes without
// specification checks.
using System;
using System.IO;
using Brimerel.AdaptSemantics.SHACL.Validator;
using Brimerel.AdaptSemantics.SHACL.Validator.Constants;

if (args.Length < 1)
{
    Console.Error.WriteLine("Usage: ShaclValidateExample <document.jsonld> [<specification.jsonld>]");
    return 2;
}
var withSpecification = args.Length > 1;
using var validator = new ShaclValidator(withSpecification ? AdaptSemanticsConstants.CLIENT_VALIDATION_YES : AdaptSemanticsConstants.CLIENT_VALIDATION_NO);
var valid = validator.IsValid(File.ReadAllText(args[0]), withSpecification ? File.ReadAllText(args[1]) : null, out var report);
Console.WriteLine(valid ? "VALID" : "NOT VALID");
if (report.Length > 0)
    Console.WriteLine(report);
return valid ? 0 : 1;
