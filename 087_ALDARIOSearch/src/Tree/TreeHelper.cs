namespace ALDARIO.Search.Tree
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using Interfaces;

    #endregion
    /// <summary>
    /// Provides methods for common tree operations (for external usage)
    /// </summary>
    public static class TreeHelper
    {
        #region GetSubNodes

        /// <summary>
        /// Searches for sub nodes of a node behaving like a distinct node tree
        /// </summary>
        /// <param name="node">The root node to search within</param>
        /// <returns>An array of sub nodes or an empty array</returns>
        public static IEnumerable<ITreeNode> GetSubNodes(this ITreeNode node)
        {
            // Returns the node itself followed by all its descendants, depth first in child order.
            return node.GetSubNodes(o => true);
        }
        #endregion
        #region GetSubNode

        /// <summary>
        /// Searches for sub nodes of a node behaving like a distinct node tree corresponding to the given criteria
        /// </summary>
        /// <param name="node">The root node to search within</param>
        /// <param name="match">The matching criteria to match with the sub nodes found</param>
        /// <returns>An array of sub nodes or an empty array</returns>
        public static IEnumerable<ITreeNode> GetSubNodes(this ITreeNode node, Predicate<ITreeNode> match)
        {
            // The node is yielded before its children, so results come in pre-order; a null node
            // still fails at the Children access, and only when enumeration begins.
            if (node != null && match(node))
                yield return node;

            foreach (var child in node.Children)
                foreach (var result in GetSubNodes(child, match))
                    yield return result;
        }
        #endregion
        #region GetAllParents

        // Gets all parent nodes of the given node (optionally, including the given node)
        public static IEnumerable<ITreeNode> GetAllParents(this ITreeNode node, bool includeNode)
        {
            // With includeNode false the walk starts at the parent, and yields nothing for a node
            // without one.
            var parent = includeNode ? node : node.Parent != null ? node.Parent : null;

            while (parent != null)
            {
                yield return parent;
                parent = parent.Parent;
            }
        }
        #endregion
    }
}
