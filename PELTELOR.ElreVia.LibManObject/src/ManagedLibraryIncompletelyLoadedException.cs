// Missing code of part 146 (not shipped): the exception for a library with objects that could not be loaded, written for this build from its callers.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library project holds an object that was loaded incompletely (its plug-in is missing or failed).</summary>
    public class ManagedLibraryIncompletelyLoadedException : ManagedLibraryException
    {
        public ManagedLibraryIncompletelyLoadedException(string stLibrary, string stObjectName)
            : base(null)
        {
            Library = stLibrary;
            ObjectName = stObjectName;
        }

        public string Library { get; }

        public string ObjectName { get; }

        public override string Message
        {
            get { return string.Format(Strings.ManagedLibraryIncompletelyLoadedException, Library, ObjectName); }
        }
    }
}
