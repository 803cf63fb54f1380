// Stand-in half of the host's SFC object plug-in (type FlagsTreeModel): compiled into part 240 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>The table model of the flags page: one row (FlagNode) for each flag of the provider.</summary>
    internal class FlagsTreeModel : AbstractTreeTableModel
    {
        public FlagsTreeModel(FlagsProvider provider)
        {
            Provider = provider;
            for (int i = 0; i < provider.Count; i++)
                UnderlyingModel.AddRootNode(new FlagNode(this, i));
        }

        public FlagsProvider Provider { get; private set; }

        /// <summary>Tells the view that a row's values changed.</summary>
        public void RaiseChanged(ITreeTableNode node)
        {
            RaiseChanged(new TreeTableModelEventArgs(null, Sentinel.GetIndex(node), node));
        }
    }
}
