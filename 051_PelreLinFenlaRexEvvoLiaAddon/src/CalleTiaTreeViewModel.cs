/*
 * Holds the root nodes of a tree and the selected node, and creates four context-menu commands
 * once, handing them to a context-menu model. Nodes enter through AddNode, AddNodes or InsertNode
 * and leave through the Remove methods or Dispose. While a node is selected, its own
 * PropertyChanged events are re-raised from this model under the same property name. A listener on
 * this model therefore sees both the selection change and later changes of the selected node.
 * Drag-and-drop is not handled here: DoDrag only passes its arguments to OnItemDragDrop
 * subscribers.
 */
using PelreLin.FenlaRex.EvvoLia.Addon.ContextMenuCommand;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    public class CalleTiaTreeViewModel : ViewModelBase,IDisposable
    {
        #region Static Param
        #endregion
        #region Member
        private ObservableCollection<ICalleTiaTreeNodeItem> nodes;
        private ICalleTiaTreeNodeItem selectedItem;
        private bool disposedValue;

        #endregion

        #region Properties 

        public string CurrentViewTypeID { get; set; }

        /// <summary>
        /// Starts with an empty delegate, so raising the event needs no subscriber.
        /// </summary>
        public event EventHandler<NodeItemDragEventArgs> OnItemDragDrop = delegate { };
        /// <summary>
        /// Returns the live collection, not a copy; changes made through it skip the duplicate
        /// check in AddNode.
        /// </summary>
        public ObservableCollection<ICalleTiaTreeNodeItem> Items
        {
            get { return nodes; }
        }

        public ICalleTiaTreeNodeItem SelectedItem
        {
            get { return selectedItem; }
            // Moves the PropertyChanged subscription from the old node to the new one before
            // announcing SelectedItem; setting null clears the selection and subscribes nothing
            // new.
            set
            {
                if (!Equals(selectedItem, null))
                {
                    if (!selectedItem.Equals(value))
                    {
                        selectedItem.PropertyChanged -= SelectedItem_PropertyChanged;
                    }
                }
                selectedItem = value;
                if (!Equals(selectedItem, null))
                {
                    selectedItem.PropertyChanged += SelectedItem_PropertyChanged;
                }
                RaisePropertyChanged(nameof(SelectedItem));

            }
        }
        public CalleTiaContextMenuVM CalleTiaContextMenuVM { get; set; }
        /// <summary>
        /// Forwards the node's property name unchanged: a selected node raising Description makes
        /// this model raise Description.
        /// </summary>
        private void SelectedItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }
        #endregion

        #region ContextMenu Command
        private readonly IContextMenuCommand addToFavoriteCommand = new AddToFavoriteCommand();
        private readonly IContextMenuCommand deleteCommand = new DeleteCommand();
        private readonly IContextMenuCommand newCategoryCommand = new NewCategoryCommand();
        private readonly IContextMenuCommand renameCommand = new RenameCommand();
        public IContextMenuCommand AddToFavoriteCommand { get { return addToFavoriteCommand; } }
        public IContextMenuCommand DeleteCommand { get { return deleteCommand; } }
        public IContextMenuCommand NewCategoryCommand { get { return newCategoryCommand; } }
        public IContextMenuCommand RenameCommand { get { return renameCommand; } }

        #endregion
        #region Constructor 
        public CalleTiaTreeViewModel()
        {
            nodes = new ObservableCollection<ICalleTiaTreeNodeItem>();
            InitContextMenuVM();

        }
        #endregion
        #region Method 
        /// <summary>
        /// Ignores a node already present by Equals, so adding the same node twice leaves one
        /// entry.
        /// </summary>
        public void AddNode(ICalleTiaTreeNodeItem node)
        {
            if (nodes.Contains(node))
            {
                return;
            }
            nodes.Add(node);
        }
        public void AddNodes(IEnumerable<ICalleTiaTreeNodeItem> mNodes)
        {

            // A null sequence is a no-op; duplicates inside it are dropped by AddNode.
            if (mNodes is null)
            {
                return;
            }
            foreach (var item in mNodes)
            {
                AddNode(item);
            }
        }
        public void InsertNode(int index, ICalleTiaTreeNodeItem node)
        {
            if (nodes is null)
            {
                nodes = new ObservableCollection<ICalleTiaTreeNodeItem>();
            }
            // Index may equal Count, which appends: with 3 nodes, index 3 adds a fourth at the end
            // while index 4 is ignored.
            if (nodes.Count < index)
            {
                return;
            }
            nodes.Insert(index, node);
        }
        public void RemoveNode(ICalleTiaTreeNodeItem node)
        {
            // A node not in the collection is left alone, since Remove then just returns false.
            nodes.Remove(node);
        }
        public void RemoveNodes(IEnumerable<ICalleTiaTreeNodeItem> mNodes)
        {
            if (mNodes is null)
            {
                return;
            }
            foreach (var item in mNodes)
            {
                RemoveNode(item);
            }
        }
        public void RemoveAllNode()
        {
            nodes.Clear();
        }
        public void DoDrag(NodeItemDragEventArgs e)
        {
            OnItemDragDrop?.Invoke(this, e);
        }
        private void InitContextMenuVM()
        {
            CalleTiaContextMenuVM = new CalleTiaContextMenuVM();
            // Passes the same instances the public command properties return, so the context menu
            // and any binding to those properties share one set.
            var commands = new List<IContextMenuCommand> { addToFavoriteCommand, deleteCommand, newCategoryCommand, renameCommand };
            CalleTiaContextMenuVM.InitCommands(commands);
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// Runs its cleanup once; the collection is cleared and dropped only when disposing is
        /// true, and later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (nodes != null)
                    {
                        nodes.Clear();
                        nodes = null;
                    }
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

    }

}
