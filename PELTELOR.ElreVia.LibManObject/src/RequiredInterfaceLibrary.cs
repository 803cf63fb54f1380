// Missing code of part 146 (not shipped): a library a project requires by its display name, written for this build from its callers.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A required library given by its display name ("Title, Version (Company)").</summary>
    public class RequiredInterfaceLibrary : RequiredLibrary
    {
        public RequiredInterfaceLibrary(string stDisplayName)
        {
            ValidateInstance("DisplayName", stDisplayName);
            DisplayName = stDisplayName;
        }

        public string DisplayName { get; }

        internal override int GetHashtableKey()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(DisplayName);
        }

        internal override RequiredLibrary Duplicate()
        {
            var copy = new RequiredInterfaceLibrary(DisplayName) { LinkAll = LinkAll, Pinned = Pinned };
            copy.AddReferences(GetReferences());
            return copy;
        }

        internal override bool Represents(string stPlaceholderOrDisplayName)
        {
            return string.Equals(stPlaceholderOrDisplayName, DisplayName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
