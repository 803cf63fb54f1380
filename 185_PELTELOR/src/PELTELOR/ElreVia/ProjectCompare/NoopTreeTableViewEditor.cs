using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// A editor implementation that ignores edit attempts
    /// </summary>
    internal class NoopTreeTableViewEditor : ITreeTableViewEditor
    {
        #region Implementation of ITreeTableViewEditor

        /// <summary>Does nothing and returns null.</summary>
        /// <param name="node">(see ITreeTableViewEditor)</param>
        /// <param name="control">(see ITreeTableViewEditor)</param>
        public object AcceptEdit(TreeTableViewNode node, Control control) { return null; }

        /// <summary>Does nothing and returns null.</summary>
        /// <param name="node">(see ITreeTableViewEditor)</param>
        /// <param name="nColumnIndex">(see ITreeTableViewEditor)</param>
        /// <param name="cImmediate">(see ITreeTableViewEditor)</param>
        /// <param name="bEditComplete">(see ITreeTableViewEditor)</param>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) { return null; }

        /// <summary>Does nothing and returns false.</summary>
        /// <param name="node">(see ITreeTableViewEditor)</param>
        /// <param name="nColumnIndex">(see ITreeTableViewEditor)</param>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) { return false; }

        #endregion

        #region Public members

        /// <summary>
        /// Shared instance; the editor holds no state.
        /// </summary>
        internal static readonly NoopTreeTableViewEditor Singleton = new NoopTreeTableViewEditor();

        #endregion
    }
}
