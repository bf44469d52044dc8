// Stand-in for the host system's check of a value expression (IValueExpression.IsValid), called by the
// VPump SmartX plug-in (003).
namespace Mivotor.Chromeleon.DDK.V2.Host
{
    public partial class ValueExpression
    {
        /// <summary>False when empty, or when a number lies outside its numeric type's range.</summary>
        public bool IsValid
        {
            get { return !IsEmpty && (!ValueAsConstantDouble.HasValue || NumericType == null || NumericType.CheckRange(ValueAsConstantDouble.Value) == null); }
        }
    }
}
