/*
 * Defines selector positions one to three, plus None as minus one.
 */
namespace Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer
{
    enum SelectorIndex
    {
        /// <summary>
        /// No member is zero, so a default value matches no name.
        /// </summary>
        None=-1,
        One=1,
        Two=2,
        Three=3
    }
}
