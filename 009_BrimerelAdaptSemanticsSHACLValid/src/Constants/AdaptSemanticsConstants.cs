/*
 * Names the embedded resource files the validator loads and the two values of its
 * specification-validation switch.
 */
namespace Brimerel.AdaptSemantics.SHACL.Validator.Constants
{
    public static class AdaptSemanticsConstants
    {
        public const string SHACL_BASE_1 = "adapt-base.ttl";
        public const string SHACL_BASE_2 = "adapt-terms.ttl";
        public const string SHACL_BASE_3 = "system-device.ttl";
        public const string RESOURCES_FOLDER_NAME = "Resources";
        public const string ASSET_FOLDER_NAME = "Assets";
        public const string SHACL_ASSET_1 = "adapt.shapes.ttl";
        public const string SHACL_ASSET_WITHOUT_SPEC_VAL = "adapt-no-specification-validation.shapes.ttl";
        /// <summary>
        /// Compared by exact, case-sensitive equality, so any other value, including lowercase yes,
        /// behaves as NO.
        /// </summary>
        public const string CLIENT_VALIDATION_YES = "YES";
        public const string CLIENT_VALIDATION_NO = "NO";
    }
}
