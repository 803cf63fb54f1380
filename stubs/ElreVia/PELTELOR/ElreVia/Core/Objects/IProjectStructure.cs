// Stand-in of the host (IDE core) type IProjectStructure: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The tree of a project's objects.</summary>
    public interface IProjectStructure
    {
        /// <summary>The top-level nodes.</summary>
        IPSNode[] GetNodes();

        /// <summary>Every node of the project (at any depth).</summary>
        IPSNode[] GetAllNodes();

        /// <summary>The project the structure is of.</summary>
        int ProjectHandle { get; }

        /// <summary>Raised when objects were added, removed, renamed or moved.</summary>
        event System.EventHandler<PSChangedEventArgs> Changed;

        /// <summary>The node of the object (searched below the top nodes too when <paramref name="bRecursive"/>), or null.</summary>
        IPSNode FindNode(System.Guid objectGuid, bool bRecursive);

        /// <summary>Adds the object at the top of the project; returns its node.</summary>
        IPSNode AddNode(System.Guid objectGuid, IObject obj, string stName);

        /// <summary>The name, or the name with "_1", "_2", ..., that no object of the name space has yet.</summary>
        string GetUniqueName(System.Guid namespaceGuid, string stBaseName, out System.Guid conflictingObjectGuid);

        /// <summary>Writes the objects of the nodes (with those below them when <paramref name="bRecursive"/>) to the stream.</summary>
        void CopyToStream(IPSNode[] nodes, System.IO.Stream stream, bool bRecursive);

        /// <summary>
        /// Adds the objects that CopyToStream wrote (read with the archive reader of the type guid) below the
        /// parent (null: at the top), before the node given (null: at the end); tells each object it skips.
        /// </summary>
        void PasteFromStream(System.IO.Stream stream, System.Guid archiveReaderGuid, IPSNode parentNode, IPSNode nodeBefore, System.EventHandler<StructuredViewPasteSkipEventArgs> skipped);

        /// <summary>Removes the objects of the nodes (and those below them); null entries are passed over.</summary>
        void RemoveNodes(IPSNode[] nodes);

        /// <summary>Whether the stream holds objects (written by CopyToStream) that can be pasted.</summary>
        bool CanPasteFromStream(System.IO.Stream stream);

        /// <summary>Pastes the objects of the stream at the top of the project; tells each pasted object and each name that clashed.</summary>
        void PasteFromStream(System.IO.Stream stream, System.EventHandler<PSPasteEventArgs> pasted, System.EventHandler<PSPasteConflictEventArgs> conflict);
    }
}
