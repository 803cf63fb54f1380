// Stand-in of the host (IDE core) type ILibManObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// The library manager object of a project or application: its library references. Implemented by parts
    /// (180's LibManObject): members added here must be there too.
    /// </summary>
    public interface ILibManObject : PELTELOR.ElreVia.Core.Objects.IObject
    {
        /// <summary>The references; with <paramref name="bRecurse"/> also the libraries they depend on.</summary>
        ILibManItem[] GetAllLibraries(bool bRecurse = false);

        /// <summary>Number of library references (top level).</summary>
        int Count { get; }

        /// <summary>Adds a library reference; returns its index.</summary>
        int Add(ILibManItem item);

        void Remove(ILibManItem item);
    }
}
