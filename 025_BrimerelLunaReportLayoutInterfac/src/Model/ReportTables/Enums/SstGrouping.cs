namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums
{
    /// <summary>
    /// The possible ways an sst report table can be grouped.
    /// </summary>
    public enum SstGrouping
    {
        /// <summary>
        /// The result tabel is grouped by EvaluateCommands(ST command/test case) and sorted by
        /// NominalExecutionTime.
        /// </summary>
        ByTestCase = 0,

        /// <summary>
        /// The result table is grouped by Injections/Evaluate Calls and sorted by
        /// NominalExecutionTime.
        /// </summary>
        ByInjection = 1,

        /// <summary>
        /// This constant can be used to represent future Groupings which have been introduced after this
        /// version has been written.
        /// </summary>
        UnknownEnumValue = 2,
    }
}
