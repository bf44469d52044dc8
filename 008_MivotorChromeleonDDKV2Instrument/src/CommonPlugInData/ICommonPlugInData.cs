using System;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData
{
    /// <summary>
    /// Holds data common for all plug-ins that need to share data. If a user loads two plug-ins of the same type (e.g. two tandem views) they will share this instance. 
    /// </summary>
    public interface ICommonPlugInData
    {
        /// <summary>
        /// Determines whether there exists data for this key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        ///   <c>true</c> if the data exists; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"><c>key</c></exception>
        bool ContainsData(CommonPlugInDataKey key);

        /// <summary>
        /// Tries the data
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="data">The data.</param>
        /// <exception cref="System.ArgumentNullException">key</exception>
        bool TryGetData(CommonPlugInDataKey key, out object data);

        /// <summary>
        /// Tries the data as a specific object and returns null if the key does not exist or the data is not of the requested type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        T TryGetObject<T>(CommonPlugInDataKey key) where T : class;

        /// <summary>
        /// Sets the data
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="data">The data.</param>
        /// <exception cref="System.ArgumentNullException">key</exception>
        void SetData(CommonPlugInDataKey key, object data);

        /// <summary>
        /// Known keys for common data
        /// </summary>
        IKnownCommonPlugInDataKeys KnownKeys { get; }
    }
}
