using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.AuditTrail
{
    /// <summary>
    /// Describes the element used to specify for the display and refresh link resolution the additional table settings.
    /// </summary>
    public interface IAuditTrailReportTableProperties
    {
        /// <summary>
        /// Specify the audit level level restriction for the table.
        /// </summary>
        AuditLevel AuditLevel { get; set; }

        /// <summary>
        /// Specify if the run column must or not be displayed.
        /// </summary>
        bool ShowRun { get; set; }

        /// <summary>
        /// Specify if the preconditions column must or not be displayed.
        /// </summary>
        bool ShowPreconditions { get; set; }

        /// <summary>
        /// Specify if the date/time column must or not be displayed.
        /// </summary>
        bool ShowDayTime { get; set; }

        /// <summary>
        /// Specifies optional format of the day time column.
        /// </summary>
        string DayTimeFormat { get; set; }

        /// <summary>
        /// Specify if the device column must or not be displayed.
        /// </summary>
        bool ShowDevice { get; set; }
    }
}
