/*
 * Wraps a DocumentGroup in a Windows Forms tree node, typing Tag as that group and labelling the
 * node with its localized name.
 */
using ALDARIO.DocumentDatabase.XmlDataModel.XmlElements.DocumentDatabase;
using System.Windows.Forms;

namespace ALDARIO.DocumentDatabase.XmlDataModel.Utilities.TreeView
{
    public class TreeNodeDocumentGroup : TreeNode
    {
        public new DocumentGroup Tag { get { return (DocumentGroup)base.Tag; } }
        /// <summary>
        /// Tag must be set before Text, because Text is read back through the typed Tag getter.
        /// </summary>
        public TreeNodeDocumentGroup(DocumentGroup documentGroup) { base.Tag = documentGroup; Text = Tag.LocalizedName; }
    }
}
