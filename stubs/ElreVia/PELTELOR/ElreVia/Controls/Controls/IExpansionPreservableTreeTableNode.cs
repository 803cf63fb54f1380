// Stand-in of the host (IDE core) type IExpansionPreservableTreeTableNode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A node whose expanded state is kept over a refill of its view, found again by its label.</summary>
    public interface IExpansionPreservableTreeTableNode
    {
        /// <summary>False while the node is not filled yet.</summary>
        bool Ready { get; }

        string NodeLabel { get; }
    }
}
