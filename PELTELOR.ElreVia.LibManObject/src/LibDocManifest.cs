// Missing code of part 146 (not shipped): the manifest of a library's documentation, written for this build from its callers.
// The manifest's layout (a JSON object "manifest.json" with the members header, library, inventory.label, mapping and
// extensions) is this build's own: the documentation program that writes it is not in the repository.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>What a library's documentation holds: its version, a page per object and the extensions it brings.</summary>
    internal class LibDocManifest
    {
        /// <summary>Values of the documentation (e.g. "version").</summary>
        public Dictionary<string, string> Header { get; set; } = new Dictionary<string, string>();

        /// <summary>Values of the documented library (e.g. "version").</summary>
        public Dictionary<string, string> Library { get; set; } = new Dictionary<string, string>();

        public LibDocInventory Inventory { get; set; } = new LibDocInventory();

        /// <summary>Object paths of the library by the documentation's names of them.</summary>
        public Dictionary<string, string> Mapping { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, LibDocExtension> Extensions { get; set; }
    }

    /// <summary>The pages of a library's documentation: by object path, its values (e.g. "location", the page's file).</summary>
    internal class LibDocInventory
    {
        public Dictionary<string, Dictionary<string, string>> Label { get; set; } = new Dictionary<string, Dictionary<string, string>>();
    }

    /// <summary>An extension a library's documentation brings: the file that provides it.</summary>
    internal class LibDocExtension : ILibDocExtension
    {
        public string Path { get; set; }
    }
}
