// Missing code of part 141 (library manager editor), written for this build: finds a reference in the hierarchy of referenced libraries.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Searches the library hierarchy of a library manager object depth first, in order.</summary>
    internal class LibraryTreeNodeFinder
    {
        /// <summary>The node of the reference with the id, or null.</summary>
        public ILibManNode FindLibManNode(long nLibraryId, ILibManObject9 libManObject)
        {
            return libManObject == null ? null : Find(libManObject.GetLibraryHierarchyCompact(), node => node.Id == nLibraryId);
        }

        /// <summary>The first node of the library of that display name (case ignored), or null.</summary>
        public ILibManNode FindLibManNode(string stDisplayName, ILibManObject9 libManObject)
        {
            return libManObject == null ? null : Find(libManObject.GetLibraryHierarchyCompact(),
                node => node.ManagedLibrary != null && string.Equals(node.ManagedLibrary.DisplayName, stDisplayName, StringComparison.OrdinalIgnoreCase));
        }

        static ILibManNode Find(IEnumerable<ILibManNode> nodes, Func<ILibManNode, bool> match)
        {
            if (nodes == null)
                return null;
            foreach (ILibManNode node in nodes)
            {
                if (node == null)
                    continue;
                if (match(node))
                    return node;
                ILibManNode found = Find(node.ChildNodes, match);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
