// Stand-in of the host (IDE core) type DiffState: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// How an item of a comparison differs. One set of flags for the diff engine (items of two lists), the generic
    /// object diff (nodes of two trees) and the project diff (objects of two projects); the names the callers use for
    /// the same meaning share a value. "Left" is the first compared side: an item only there is added (inserted), an
    /// item only on the right side is deleted (removed).
    /// </summary>
    [Flags]
    public enum DiffState
    {
        None = 0,
        Unchanged = None,
        Equal = None,

        Added = 0x1,
        Inserted = Added,
        LeftOnly = Added,

        Deleted = 0x2,
        Removed = Deleted,
        RightOnly = Deleted,

        /// <summary>Both sides hold the item, with other contents.</summary>
        Changed = 0x4,
        MaybeChanged = Changed,
        Replaced = Changed,
        ContentDifferent = Changed,
        DifferentContent = Changed,

        /// <summary>Unchanged items left out of a compacted or expanded diff.</summary>
        Skipped = 0x8,

        NameDifferent = 0x10,

        FolderDifferent = 0x20,
        FolderNameDifferent = FolderDifferent,

        AccessRightsDifferent = 0x40,

        PropertiesDifferent = 0x80,
        PropertyDifferent = PropertiesDifferent,

        /// <summary>The content of the right project's object changed since the comparison.</summary>
        RightProjectContentChanged = 0x100,

        All = Added | Deleted | Changed | Skipped | NameDifferent | FolderDifferent | AccessRightsDifferent | PropertiesDifferent | RightProjectContentChanged
    }
}
