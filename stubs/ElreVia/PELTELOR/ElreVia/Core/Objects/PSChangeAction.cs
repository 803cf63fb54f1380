// Stand-in of the host (IDE core) type PSChangeAction: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    public enum PSChangeAction
    {
        Add,
        Remove,
        Rename,
        Move,
        Modify,
        /// <summary>The other spelling of Modify used by some callers (the same value).</summary>
        Modified = Modify,
        /// <summary>The object was deleted (the name 180 uses; the same as Remove).</summary>
        Delete = Remove,
        Added = Add,
        Removed = Remove,
        /// <summary>The object was taken out of its parent without being deleted.</summary>
        Unlink = 100,
        // Names 034 uses (added for this build).
        Inserted = Add,
        Deleted = Remove,
        Moved = Move,
        ToStayReferenced = 101,
        // A name 004 uses (added for this build).
        Change = Modify,
        // A name 038 uses (added for this build): the object was changed.
        Updated = Modify,
        // Names 023 uses (added for this build): a node moved to another parent, a child node added.
        ParentNodeChange = Move,
        ChildNodeAdd = Add,
        // The name 119 uses (added for this build): the object was restored (e.g. by undo).
        Restore = 102
    }
}
