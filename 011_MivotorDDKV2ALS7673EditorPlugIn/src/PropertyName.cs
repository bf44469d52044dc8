/*
 * Keeps property names as string constants, so code that looks them up by name shares one
 * spelling.
 */
namespace Mivotor.DDK.V2.ALS7673.EditorPlugIn
{
    static class PropertyName
    {
        public const string Mode = "Mode";
        public const string Position = "Position";
        /// <summary>
        /// These values use an underscore and a lowercase letter, unlike the constant names.
        /// </summary>
        public const string PostA = "Post_a";
        public const string PostB = "Post_b";
        public const string Prewash = "Prewash";
        public const string Pumps = "Pumps";
        public const string Viscosity = "Viscosity";
        public const string Volume = "Volume";
    }
}
