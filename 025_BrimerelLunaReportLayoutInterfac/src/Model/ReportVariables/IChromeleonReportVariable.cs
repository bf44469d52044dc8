using Brimerel.Luna.ReportLayout.Interfaces.Extensions;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportVariables
{
    /// <summary>
    /// Describes a variable that's value can be evaluated by a formula.
    /// </summary>
    public interface IChromeleonReportVariable : IReportVariable
    {
        /// <summary>
        /// Get the formula used to calculate the report variable's value.
        /// </summary>
        string LocalizedFormula { get; }

        /// <summary>
        /// Gets or sets the channel that should be used to extract result data from instead of the current channel.
        /// </summary>
        string FixedChannel { get; set; }

        /// <summary>
        /// Gets or sets the component that should be used to extract result data from instead of the current component.
        /// </summary>
        string FixedComponent { get; set; }

        /// <summary>
        /// Tries to parse / compile the formula.
        /// </summary>
        /// <param name="formula">The formula.</param>
        /// <param name="isInvariant">
        /// if set to <c>true</c> the specified <paramref name="formula"/> is invariant.
        /// </param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        /// <c>true</c> if the formula could be parsed successfully; otherwise false.
        /// </returns>
        bool TryParseFormula(string formula, bool isInvariant, out string errorMessage);
    }
}
