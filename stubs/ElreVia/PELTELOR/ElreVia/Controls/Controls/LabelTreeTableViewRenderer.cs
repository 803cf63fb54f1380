// Stand-in of the host (IDE core) type LabelTreeTableViewRenderer: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Shows a cell's value as text.</summary>
    public class LabelTreeTableViewRenderer : ITreeTableViewRenderer
    {
        /// <summary>Shows the value as plain text.</summary>
        public static readonly LabelTreeTableViewRenderer NormalString = new LabelTreeTableViewRenderer();
    }
}
