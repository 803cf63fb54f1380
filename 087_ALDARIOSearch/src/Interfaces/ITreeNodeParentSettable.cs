namespace ALDARIO.Search.Interfaces
{
    /// <summary>
    /// Interface for elements contained in a tree node
    /// </summary>
    public interface ITreeNodeParentSettable : ITreeNode
    {
        // Sets the parent node
        new ITreeNode Parent { get; set; }
    }
}
