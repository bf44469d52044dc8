using System;

namespace Brimerel.Chromeleon.Discovery.Data.Shared
{
    public class DataChangeRecord
    {
        public DataChangeType ChangeType { get; set; }

        public string Message { get; set; }
    }

    public class DataChangeEventArgs : EventArgs
    {
        public DataChangeRecord DataChangeRecord { get; set; }

        public string Sender { get; set; }
    }

    /// <summary>
    /// A store that tells its listeners when its data has changed.
    /// </summary>
    public interface IDataChangeEventProvider
    {
        event EventHandler<DataChangeEventArgs> DataChanged;
    }
}
