// Stand-in of the host (IDE core) type ILibManObject: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// The library manager object of a project or application: its library references. Implemented by parts
    /// (180's LibManObject): members added here must be there too. Enumerating gives the top-level references.
    /// </summary>
    public interface ILibManObject : PELTELOR.ElreVia.Core.Objects.IObject, IEnumerable
    {
        /// <summary>The references; with <paramref name="bRecurse"/> also the libraries they depend on.</summary>
        ILibManItem[] GetAllLibraries(bool bRecurse = false);

        /// <summary>Number of library references (top level).</summary>
        int Count { get; }

        /// <summary>The top-level reference at the index.</summary>
        ILibManItem this[int nIndex] { get; }

        /// <summary>Adds a library reference; returns its index.</summary>
        int Add(ILibManItem item);

        void Remove(ILibManItem item);

        /// <summary>The reference with the id, among the references and the libraries they depend on; null when none has it.</summary>
        ILibManItem Find(long nItemId);

        /// <summary>A new reference to the installed library (not added yet).</summary>
        ILibManItem CreateManagedLibManItem(IManagedLibrary managedLibrary);

        /// <summary>Raised when the content of a library reference changed (e.g. its parameters).</summary>
        event LibManItemEventHandler ItemContentChanged;
    }
}
