namespace Mivotor.DDK.V2.ALS7673.EditorPlugIn
{
}
