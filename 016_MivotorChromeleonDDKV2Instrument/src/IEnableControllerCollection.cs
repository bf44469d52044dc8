using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Represents an ordered collection of objects that implement <see cref="IPageEnableController"/>
    /// and determines whether the page component is enabled.
    /// </summary>
    /// <typeparam name="T">The type of elements in the collection.</typeparam>
    public interface IEnableControllerCollection<T> : IList<T>
    {
        /// <summary>
        /// Adds the elements of the specified collection to the end of the <see cref="IEnableControllerCollection{T}"/>.
        /// </summary>
        /// <param name="items">The collection whose elements should be added to the end of the <see cref="IEnableControllerCollection{T}" />.
        /// The collection itself cannot be <c>null</c>, but it can contain elements that are <c>null</c>, if type <c>T</c> is a reference type.</param>
        void AddRange(IEnumerable<T> items);
    }
}
