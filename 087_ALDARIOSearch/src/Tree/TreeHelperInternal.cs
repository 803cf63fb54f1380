using System.Collections.Generic;
using System.Linq;

using ALDARIO.Search.Interfaces;

namespace ALDARIO.Search.Tree
{
    // Provides internal common tree operations (enhanced only for tree operations within ALDARIO Search namespace to save performance)
    internal class TreeHelperInternal
    {
        #region UnselectNodeRecursive

        /// <summary>
        /// Unselects the node and then all its descendants; a failing Unselect is swallowed so the
        /// rest of the subtree is still unselected.
        /// </summary>
        public static void UnselectNodeRecursive(ITreeNode node)
        {
            try
            {
                node.Unselect();
            }
            catch
            {
                // Unselect will fail if Dispatcher is not available or foundation was disposed
            }

            foreach (var childNode in node.Children)
            {
                UnselectNodeRecursive(childNode);
            }
        }
        #endregion
        #region SelectNodeRecursive

        /// <summary>
        /// Parents are collected from the root downward, so every ancestor is shown before its
        /// child, and only the node itself is selected.
        /// </summary>
        public static void SelectNodeRecursive(ITreeNode node)
        {
            var parents = new List<ITreeNode>();

            for (var parent = node; parent != null; parent = parent.Parent)
            {
                parents.Insert(0, parent);
            }

            if (parents.Count > 0)
            {
                foreach (var treeNode in parents)
                {
                    treeNode.Show();
                }

                parents.Last().Select();
            }
        }
        #endregion
        #region GetAllParents

        // Gets all parent nodes of the given node (optionally, including the given node)
        public static IEnumerable<ITreeNode> GetAllParents(ITreeNode node, bool includeNode)
        {
            var parent = includeNode ? node : node.Parent != null ? node.Parent : null;

            while (parent != null)
            {
                yield return parent;
                parent = parent.Parent;
            }
        }
        #endregion

        #region GetPreviousNode / GetNextNode

        // Gets the sibling or parent node before the given node
        public static ITreeNode GetPreviousNode(ITreeNode rootNode, ITreeNode currentNode)
        {
            return getPreviousOrNextNode(true, rootNode, currentNode);
        }

        // Gets the sibling or parent node after the given node
        public static ITreeNode GetNextNode(ITreeNode rootNode, ITreeNode currentNode)
        {
            return getPreviousOrNextNode(false, rootNode, currentNode);
        }

        // Gets the sibling or parent node before or after the given node
        private static ITreeNode getPreviousOrNextNode(bool previous, ITreeNode rootNode, ITreeNode currentNode)
        {
            // Check whether there are any children
            if (currentNode.Children.Count > 0)
            {
                if (previous)
                {
                    return currentNode.Children.Last();
                }

                return currentNode.Children.First();
            }
            
            // Check whether there is a sibling node
            foreach (var node in GetAllParents(currentNode, true))
            {
                // Reaching rootNode means the subtree is used up; stepping to its siblings would
                // leave the search scope.
                if (node.Equals(rootNode))
                {
                    return null;
                }

                var siblingNode = getPreviousOrNextSiblingNode(previous, node);

                if (siblingNode != null)
                {
                    return siblingNode;
                }
            }
            
            return null;
        }
        #endregion
        #region GetPreviousSiblingNode / GetNextSiblingNode

        // Gets the sibling node before or after the given node
        private static ITreeNode getPreviousOrNextSiblingNode(bool previous, ITreeNode node)
        {
            bool next = !previous;

            if (node.Parent == null)
            {
                return null;
            }
            
            var i = node.Parent.Children.IndexOf(node);
            
            // Index 0 has no previous sibling; -1 (node not found among its parent's children)
            // fails both range checks.
            if (previous && i >= 1 && i <= node.Parent.Children.Count - 1)
            {
                return node.Parent.Children[i - 1];
            }

            if (next && i >= 0 && i <= node.Parent.Children.Count - 2)
            {
                return node.Parent.Children[i + 1];
            }
            
            return null;
        }
        #endregion
    }
}
