// Lists the display names that the report designer shows for each auto-repeat type.
using System;
using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Common;
using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.BatchReportSetting.AutoRepeatArea;

class Program
{
    static void Main()
    {
        foreach (AutoRepeatType type in Enum.GetValues(typeof(AutoRepeatType)))
            Console.WriteLine("{0,-18} {1}", type, type.ToLocalizedString());
    }
}
