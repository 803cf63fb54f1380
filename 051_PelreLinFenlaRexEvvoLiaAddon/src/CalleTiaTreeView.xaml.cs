/*
 * Connects the toolbox tree view to its view model by keeping DataContext in step and turning
 * mouse and command events into view-model calls. Dragging with the left button from a selected
 * leaf starts a drag through the view model, and a right-click first selects the node under the
 * cursor and then rebuilds the context menu for that selection. Mouse-wheel input is sent to an
 * outer ScrollViewer, and the rename, delete and add-to-favorite commands are enabled from the
 * selected node's own flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Core.Utilities;
using System.Windows.Media;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    public partial class CalleTiaTreeView
    {
        private CalleTiaTreeViewModel _mCalleTiaTreeViewModel;

        public CalleTiaTreeViewModel CalleTiaTreeViewModel
        {
            get => _mCalleTiaTreeViewModel;
            // Setting the view model also rebinds DataContext, so both always refer to the same
            // object.
            set
            {
                _mCalleTiaTreeViewModel = value;
                DataContext = _mCalleTiaTreeViewModel;
            }
        }
        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="viewModel"></param>
        public CalleTiaTreeView(CalleTiaTreeViewModel viewModel)
        {
            // The view model is assigned before InitializeComponent, so it is already the
            // DataContext when the XAML elements are created.
            DataContext = CalleTiaTreeViewModel = viewModel;

            InitializeComponent();
        }

        /// <summary>
        /// Leaves CalleTiaTreeViewModel null until the property is set, and the handlers below read
        /// it.
        /// </summary>
        public CalleTiaTreeView()
        {
            InitializeComponent();
        }


        /// <summary>
        ///     拖拽事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_MouseMove(object sender, MouseEventArgs e)
        {
            // Only a left-button move that starts on an already selected item goes on, so a click
            // that merely selects a node does not start a drag.
            if ((e.LeftButton != MouseButtonState.Pressed) || !((TreeViewItem)sender).IsSelected)
            {
                return;
            }

            // Headers are expected to be CalleTiaItemNode; any other header type throws here.
            var treeViewItemCalleTiaItemNode =
                (CalleTiaItemNode)((TreeViewItem)sender).Header;
            // AllowDrag is true only for leaf nodes, so categories cannot be dragged, and a leaf
            // without an ItemEntry is skipped.
            if (treeViewItemCalleTiaItemNode != null && treeViewItemCalleTiaItemNode.AllowDrag)
            {
                if (treeViewItemCalleTiaItemNode.ItemEntry == null)
                {
                    return;
                }

                CalleTiaTreeViewModel.DoDrag(
                    new NodeItemDragEventArgs(treeViewItemCalleTiaItemNode.ItemEntry, treeViewItemCalleTiaItemNode.DataFormat));

                // Marked handled so that enclosing TreeViewItems, through which MouseMove bubbles,
                // do not run this handler again for their own headers.
                e.Handled = true;
            }
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Copies the tree's selection into the view model; null passes through when the
            // selection is cleared.
            CalleTiaTreeViewModel.SelectedItem = (ICalleTiaTreeNodeItem)(e.NewValue);
        }

        /// <summary>
        ///     With the method below, an odd right mouse click on a node will be localized
        ///     TreeViewItem側
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Finds the TreeViewItem that contains the clicked element, then focuses and
                // selects it, so the context menu acts on the node under the cursor rather than on
                // the previous selection.
                if (VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) is TreeViewItem result)
                {
                    result.Focus();
                    result.IsSelected = true;
                    e.Handled = true;
                }
            }
            catch (System.Exception ex) when (!(ex is System.SystemException))
            {
                // Only exceptions that are not SystemException are caught and logged; system
                // exceptions propagate.
                APEnvironment.LogWrapper.Error(GetType().ToString(), ex.Message);
            }
        }

        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Makes the same selection as the bubbling handler, but in the preview phase,
                // before other elements see the click.
                if (VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) is TreeViewItem result)
                {
                    result.Focus();
                    result.IsSelected = true;
                    e.Handled = true;
                }
            }
            catch (System.Exception ex) when (!(ex is System.SystemException))
            {
                APEnvironment.LogWrapper.Error(GetType().ToString(), ex.Message);
            }
        }

        /// <summary>
        /// Walks up the visual parents until it reaches an element whose exact runtime type is T,
        /// so subclasses of T do not match; returns null if the root is passed without a match.
        /// </summary>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            while ((source != null) && (source.GetType() != typeof(T)))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            return source;
        }

        /// <summary>
        ///     With the method below, an odd right mouse click on a empty area will be unselected
        ///     TreeView側
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clears the current selection; clicks on a node are marked handled by the item
            // handlers above.
            if (CalleTiaTreeViewModel.SelectedItem != null)
            {
                CalleTiaTreeViewModel.SelectedItem.IsSelected = false;
            }
        }

        private void TreeView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Rebuilds the context menu from whatever is selected after the right-button-down
            // handlers ran, which is null after a click that cleared the selection.
            CalleTiaTreeViewModel.CalleTiaContextMenuVM.ReBuild(CalleTiaTreeViewModel.SelectedItem);
        }

        /// <summary>
        ///     鼠标点击到空白处，取消选定的树控件节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Does nothing when the tree has no selection; otherwise deselects through the view
            // model's selected node.
            if (treeView.SelectedItem == null)
            {
                return;
            }
               
            if (CalleTiaTreeViewModel.SelectedItem != null)
            {
                CalleTiaTreeViewModel.SelectedItem.IsSelected = false;
            }
        }

        /// <summary>
        ///     Prevents the MouseWheel events from being caught by the internal scrollviewer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Re-raises the wheel input as a plain MouseWheel event on the given ScrollViewer with
            // the same delta, and marks the original handled so the tree's inner scroll viewer
            // does not scroll.
            var eventArg =
                new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = MouseWheelEvent,
                    Source = e.Source
                };

            if (sender is ScrollViewer scrollViewer)
            {
                scrollViewer.RaiseEvent(eventArg);
            }

            e.Handled = true;

        }

        private void TreeView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Sends wheel input over the tree to the element named scrollViewer.
            ScrollViewer_PreviewMouseWheel(scrollViewer, e);
        }

        #region 处理快捷键事件的函数

        /// <summary>
        ///     阻止节点被选中时自动滚动到可见区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Handling the request stops WPF from scrolling a newly selected node into view.
            e.Handled = true;
        }

        private void Add_To_Favorite_CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (CalleTiaTreeViewModel.SelectedItem == null)
            {
                e.CanExecute = false;
                return;
            }

            // Enabled only when the selected node is outside the favorites category.
            e.CanExecute = !(CalleTiaTreeViewModel.SelectedItem.CategoryType == CategoryTypes.MyFavorite);
        }

        private void Add_To_Favorite_CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Passes this view as the command parameter.
            CalleTiaTreeViewModel.AddToFavoriteCommand.Command.Execute(this);

            e.Handled = true;
        }

        private void Delete_CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (CalleTiaTreeViewModel.SelectedItem == null)
            {
                e.CanExecute = false;
                return;
            }

            // Follows the node's EnableDelete rule: customized items, or favorites nodes that have
            // a parent.
            e.CanExecute = CalleTiaTreeViewModel.SelectedItem.EnableDelete;
        }

        private void Delete_CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CalleTiaTreeViewModel.DeleteCommand.Command.Execute(this);
        }

        private void Rename_CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (CalleTiaTreeViewModel.SelectedItem == null)
            {
                e.CanExecute = false;
                return;
            }

            // Follows the node's IsEnableRename rule, including any explicit override.
            e.CanExecute = CalleTiaTreeViewModel.SelectedItem.IsEnableRename;
        }

        private void Rename_CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CalleTiaTreeViewModel.RenameCommand.Command.Execute(this);
        }
        #endregion

    }
}
