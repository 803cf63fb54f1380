// Stand-in of the host (IDE core) type IPSNode: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A node of a project's structure (one object of the tree), readable without loading the object.</summary>
    public interface IPSNode
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        Type ObjectType { get; }

        /// <summary>The parent node; null at the top level.</summary>
        IPSNode ParentNode { get; }

        /// <summary>The node's position among its parent's children (-1 for a node at the top).</summary>
        int Index { get; }

        IPSNode[] GetNodes();

        string GetName(bool bQualified);

        IObject GetObject(bool bToModify);

        void Rename(string stNewName);

        /// <summary>True when the node is a folder (which only groups objects).</summary>
        bool IsFolder { get; }

        /// <summary>Adds the object below this node at the index (-1: at the end); returns its node.</summary>
        IPSNode AddNode(Guid objectGuid, IObject obj, string stName, int nIndex);

        /// <summary>The name, or the name with "_1", "_2", ..., that no object of the name space has yet.</summary>
        string GetUniqueName(Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid);

        /// <summary>Moves the node below the new parent (null: to the top) at the index (-1: at the end).</summary>
        void Move(IPSNode newParent, int nIndex);

        /// <summary>Removes the node's object (and those below it) from the project.</summary>
        void Remove();

        /// <summary>Whether the stream holds objects (written by CopyToStream) that can be pasted below this node.</summary>
        bool CanPasteFromStream(System.IO.Stream stream);

        /// <summary>Pastes the objects of the stream below this node; tells each pasted object and each name that clashed.</summary>
        void PasteFromStream(System.IO.Stream stream, System.EventHandler<PSPasteEventArgs> pasted, System.EventHandler<PSPasteConflictEventArgs> conflict);
    }
}
