// Missing code of part 180 (not shipped): the members of the library exceptions that the newer half (part 146) uses, written for this build.
namespace PELTELOR.ElreVia.LibManObject
{
    public partial class ManagedLibraryNotInstalledException
    {
        /// <summary>The library that is not installed (empty when none was named).</summary>
        public string Library
        {
            get { return _stLibrary; }
        }
    }

    public partial class ManagedLibraryNotVerifiedException
    {
        /// <summary>The library could not be verified; no public key token is known.</summary>
        public ManagedLibraryNotVerifiedException(string library)
            : this(library, string.Empty)
        {
        }
    }
}
