// Stand-in of the host (IDE core) type AbstractTreeTableModel: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Base of the parts' tree table models: they fill the underlying model with columns and rows.</summary>
    public abstract class AbstractTreeTableModel
    {
        readonly TreeTableModel _underlyingModel = new TreeTableModel();

        protected AbstractTreeTableModel()
        {
        }

        public TreeTableModel UnderlyingModel
        {
            get { return _underlyingModel; }
        }
    }
}
