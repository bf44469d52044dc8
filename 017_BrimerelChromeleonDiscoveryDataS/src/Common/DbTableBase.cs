namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common
{
    /// <summary>
    /// Base of the table and view rows that DataProviderBase filters, sorts and pages.
    /// </summary>
    public abstract class DbTableBase
    {
    }
}
