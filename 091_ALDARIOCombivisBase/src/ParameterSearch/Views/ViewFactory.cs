/*
 * Wraps tree nodes as list items whose Value is typed as ITreeNode, and supplies a view factory
 * that builds a fresh parameter-find view on every Create call and takes its description, large
 * icon and name from the view it built last.
 */
using ALDARIO.Combivis.Base.Properties;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using ALDARIO.Search.Interfaces;
using System.Drawing;

namespace ALDARIO.Combivis.Base.ParameterSearch.Views
{
    public class ListItemITreeNode : ListItem
    {
        /// <summary>
        /// Uses the node's own Caption as the displayed text.
        /// </summary>
        public ListItemITreeNode(ITreeNode treeNode) : this(treeNode, treeNode.Caption)
        {
        }

        public ListItemITreeNode(ITreeNode treeNode, string caption) : base(treeNode, caption)
        {

        }

        public new ITreeNode Value
        {
            get
            {
                // The cast throws if the base value is not an ITreeNode.
                return (ITreeNode)base.Value;
            }
        }
    }

    #region Factory

    [TypeGuid("{36A7EF2B-D534-43AC-8163-8D59FE51273F}")]
    class ALDARIOParameterFindViewFactory : IViewFactory
    {
        /// <summary>
        /// Built when the factory is constructed, so Description, LargeIcon and Name can be read
        /// before Create is first called.
        /// </summary>
        private ALDARIOParameterFindView _aldarioParameterFindView = new ALDARIOParameterFindView();

        public IView Create()
        {
            // Replacing the field makes the metadata properties follow the view returned last.
            _aldarioParameterFindView = new ALDARIOParameterFindView();
            return _aldarioParameterFindView;
        }

        public string Description
        {
            get { return _aldarioParameterFindView.Description; }
        }

        public Icon LargeIcon
        {
            get { return _aldarioParameterFindView.LargeIcon; }
        }

        public string Name
        {
            get { return _aldarioParameterFindView.Name; }
        }

        public Icon SmallIcon
        {
            // The small icon comes from the resources, not from the view.
            get { return Resources.Empty; }
        }
    }

    #endregion
}
