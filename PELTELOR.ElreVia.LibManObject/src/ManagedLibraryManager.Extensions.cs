// Missing code of part 180 (not shipped): the library file kinds the newer half (part 146) asks the library manager for, written for this build.
using System;
using System.IO;
using System.Linq;

namespace PELTELOR.ElreVia.LibManObject
{
    public partial class ManagedLibraryManager
    {
        /// <summary>The extensions of compiled library files (the newer form first).</summary>
        internal static readonly string[] COMPILED_LIB_EXTENSIONS = new[] { "compiled-library-ge33", "compiled-library" };

        /// <summary>The extensions of library files, in the order a repository folder is searched: compiled ones first, then source libraries.</summary>
        internal static readonly string[] ALL_LIB_EXTENSIONS = COMPILED_LIB_EXTENSIONS.Concat(new[] { "library" }).ToArray();

        /// <summary>Whether the file's extension is one of a compiled library.</summary>
        internal static bool StaticIsCompiledLibraryPath(string stPath)
        {
            string stExtension = Path.GetExtension(stPath ?? string.Empty).TrimStart('.');
            return COMPILED_LIB_EXTENSIONS.Any(e => string.Equals(e, stExtension, StringComparison.OrdinalIgnoreCase));
        }
    }
}
