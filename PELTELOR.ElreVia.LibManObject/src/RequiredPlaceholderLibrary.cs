// Missing code of part 146 (not shipped): a library a project requires by placeholder, written for this build from its callers.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A required library given by a placeholder and the library it resolves to by default.</summary>
    public class RequiredPlaceholderLibrary : RequiredLibrary, IRequiredPlaceholderLibrary
    {
        public RequiredPlaceholderLibrary(string stPlaceholder, string stDefaultResolution)
        {
            ValidateInstance("Placeholder", stPlaceholder);
            ValidateInstance("DefaultResolution", stDefaultResolution);
            Placeholder = stPlaceholder;
            DefaultResolution = stDefaultResolution;
        }

        public string Placeholder { get; }

        public string DefaultResolution { get; }

        internal override int GetHashtableKey()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Placeholder);
        }

        internal override RequiredLibrary Duplicate()
        {
            var copy = new RequiredPlaceholderLibrary(Placeholder, DefaultResolution) { LinkAll = LinkAll, Pinned = Pinned };
            copy.AddReferences(GetReferences());
            return copy;
        }

        /// <summary>Whether the name is the placeholder's (with or without the leading '#').</summary>
        internal override bool Represents(string stPlaceholderOrDisplayName)
        {
            return stPlaceholderOrDisplayName != null
                && string.Equals(stPlaceholderOrDisplayName.TrimStart('#'), Placeholder, StringComparison.OrdinalIgnoreCase);
        }
    }
}
