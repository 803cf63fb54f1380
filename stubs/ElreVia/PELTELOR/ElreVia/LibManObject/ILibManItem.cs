// Stand-in of the host (IDE core) type ILibManItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// One library reference of a library manager object. Implemented by parts (180's AbstractLibManItem and
    /// its subclasses): members added here must be there too.
    /// </summary>
    public interface ILibManItem
    {
        /// <summary>The file of the library, or null when it is not resolved.</summary>
        string Path { get; }

        /// <summary>The namespace under which the referencing code reaches the library's names.</summary>
        string Namespace { get; set; }

        /// <summary>The references of the library itself.</summary>
        ILibManItem[] GetDependencies();

        /// <summary>The name of the reference (a placeholder's starts with '#').</summary>
        string Name { get; }

        /// <summary>The id of the reference within its library manager object.</summary>
        long Id { get; }

        /// <summary>Loads the library, so that its references are known.</summary>
        void Load();
    }
}
