#region Usings

using System.Collections.ObjectModel;

#endregion

// ReSharper disable once CheckNamespace

namespace ALDARIO.Search.Interfaces
{
    /// <summary>
    /// Interface for elements contained in a tree node
    /// </summary>
    public interface ITreeNode
    {
        // Gets the caption of this tree node
        string Caption { get; }

        // Gets the parent node
        ITreeNode Parent { get; }

        // Gets a read-only view of all child nodes
        ReadOnlyCollection<ITreeNode> Children { get; }

        // Gets a value indicating whether the caption should be visible
        bool IsCaptionVisible { get; }

        // Implement these methods in order to follow the selection of tree nodes (logically behaving in the library)
        bool IsSelected();
        /// <summary>
        /// Select marks the node as chosen, Show makes it visible; SelectNodeRecursive calls Show
        /// on every ancestor first and then Select on the node itself.
        /// </summary>
        void Select();
        void Unselect();
        void Show();
    }
}
