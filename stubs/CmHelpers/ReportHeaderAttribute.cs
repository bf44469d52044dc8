// Stand-in for the host system's CmHelpers ReportHeaderAttribute: names a configuration property in the driver's report header.
using System;

namespace CmHelpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public partial class ReportHeaderAttribute : Attribute
    {
        public ReportHeaderAttribute(string header)
        {
            Header = header;
        }

        public string Header { get; }
    }
}
