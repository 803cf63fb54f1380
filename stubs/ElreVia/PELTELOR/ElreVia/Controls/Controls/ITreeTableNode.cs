// Stand-in of the host (IDE core) type ITreeTableNode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A row of a tree table. Implemented by many parts: a member added here must be in every implementer.</summary>
    public interface ITreeTableNode
    {
        ITreeTableNode Parent { get; }

        bool HasChildren { get; }

        int ChildCount { get; }

        ITreeTableNode GetChild(int nIndex);

        int GetIndex(ITreeTableNode node);

        void SwapChildren(int nIndex1, int nIndex2);

        object GetValue(int nColumnIndex);

        void SetValue(int nColumnIndex, object value);

        bool IsEditable(int nColumnIndex);
    }
}
