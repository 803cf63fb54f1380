// Stand-in of the host (IDE core) type ILibManItem: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// One library reference of a library manager object. Implemented by parts (180's AbstractLibManItem and
    /// its subclasses): members added here must be there too.
    /// </summary>
    public interface ILibManItem : ICloneable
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

        /// <summary>The watched file of the loaded library, or null while it is not loaded.</summary>
        IFileReference FileReference { get; }

        /// <summary>Lets go of the loaded library.</summary>
        void Release();

        /// <summary>Whether the reference was added by the system (not by the user).</summary>
        bool SystemLibrary { get; set; }

        /// <summary>Raised when a setting of the reference changes.</summary>
        event EventHandler Changed;

        /// <summary>Raised when the referenced library's content changes.</summary>
        event EventHandler ContentChanged;
    }
}
