/*
 * Handles mouse and key input on a grid of startup parameters. A right click opens a context menu
 * to import or export offline values, the Delete key removes selected nodes, and a left click on a
 * cell in the COLUMN_NAME_NEXT_LINE column decides whether that cell can take focus. The two
 * overrides find their view model by walking up from the event's original source to the enclosing
 * ConfigGrid and reading its DataContext as StartupParametersViewModel. They return quietly when
 * there is none, and the view model's IsOnline flag turns off import, export and deletion.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using PelreLin.FenlaRex.WPFViews.Views;
using GalaSoft.MvvmLight;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    /// <summary>
    /// Interaction logic for StartupParametersControl.xaml
    /// </summary>
    public partial class StartupParametersControl : ConfigGridContainer
    {
        #region Private

        /// <summary>
        /// Time delay after the context menu appears.
        /// </summary>
        private const int DELAY_INTERVAL = 200;

        #endregion  Private

        #region Constructors

        public StartupParametersControl()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        #endregion Constructors

        #region Event Methods

        #region ConfigGridContainer

        public override async void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            //右键开始菜单
            await Task.Delay(DELAY_INTERVAL);
            // Runs after the DELAY_INTERVAL (200 ms) await, so the menu is built and opened only
            // once that delay has passed.
            if (e == null || !(e.OriginalSource is FrameworkElement element))
            {
                return;
            }
            // The view model comes from the nearest ConfigGrid ancestor of the clicked element,
            // not from this control's own DataContext.
            var viewModel = (element.GetParentOfType<ConfigGrid>()).DataContext as StartupParametersViewModel;
            if (viewModel == null)
            {
                return;
            }
            var startupParameters = viewModel.StartupParameters;
            // If sender is not a StartupParametersControl, the cast yields null and the menu has
            // no PlacementTarget.
            var menu = new ContextMenu { PlacementTarget = sender as StartupParametersControl };
            menu.SetValue(AutomationProperties.NameProperty, "DropDown");
            var fromFileMenuItem = new MenuItem()
            {
                Header = Resource.IMPORT_OFFLINE_VALUES,
                Command = viewModel.ImportSdoCommand
            };
            var toFileMenuItem = new MenuItem()
            {
                Header = Resource.EXPORT_OFFLINE_VALUES,
                Command = viewModel.ExportSdoCommand
            };
            // Offline, import is always enabled and export only when StartupParameters has at
            // least one entry; for example, an empty list gives import on and export off. Online,
            // both items are disabled.
            if (!viewModel.IsOnline)
            {
                fromFileMenuItem.IsEnabled = true;
                toFileMenuItem.IsEnabled = startupParameters.Any();
            }
            else
            {
                fromFileMenuItem.IsEnabled = false;
                toFileMenuItem.IsEnabled = false;
            }

            menu.Items.Add(fromFileMenuItem);
            menu.Items.Add(toFileMenuItem);
            menu.IsOpen = true;
        }

        public override void OnDeleteKeyUp(object sender, KeyEventArgs e)
        {
            //删除Startup参数
            if (e == null || !(e.OriginalSource is FrameworkElement element))
            {
                return;
            }
            var viewModel = (element.GetParentOfType<ConfigGrid>()).DataContext as StartupParametersViewModel;
            if (viewModel == null)
            {
                return;
            }
            var selectedNodes = viewModel.SelectedNodes;
            // Deletion needs all three: the Delete key, offline mode and a non-empty selection.
            if (e.Key != Key.Delete || viewModel.IsOnline || !selectedNodes.Any())
            {
                return;
            }

            // only delete unreadonly node
            if (selectedNodes.Any(s => !s.IsReadonly))
            {
                // The check passes when any one selected node is writable, so a selection of two
                // read-only nodes and one writable node still calls DeleteSelectedNode.
                viewModel.DeleteSelectedNode();
            }
        }

        /// <summary>
        /// 判断Next载入栏的cell是否能编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseLeftButtonDownCell(object sender, MouseButtonEventArgs e)
        {
            if (!(e.OriginalSource is DependencyObject source))
            {
                return;
            }
            var cell = source.GetParentOfType<DataGridCell>(this);
            if (cell == null || !(cell.Column is DataGridTemplateColumn))
            {
                return;
            }
            // Only template columns whose ColumnHeader DisplayName equals COLUMN_NAME_NEXT_LINE go
            // on to the editability check.
            if (!(cell.Column.Header is ColumnHeader header) || header.DisplayName != Resource.COLUMN_NAME_NEXT_LINE)
            {
                return;
            }
            var dataGridRow = cell.GetParentOfType<DataGridRow>(this);
            // Looks up the cell at index 8 of the same row; its CheckBox content decides whether
            // the clicked cell is editable.
            var dataGridCell = GetVisualChild<DataGridCellsPresenter>(dataGridRow)
               .ItemContainerGenerator.ContainerFromIndex(8) as DataGridCell;
            // The cell stays editable unless that cell holds a CheckBox whose IsChecked is exactly
            // false. A missing CheckBox, true, or null (indeterminate) all count as editable.
            if (!(dataGridCell?.Content is CheckBox checkContent) || checkContent.IsChecked != false)
            {
                cell.IsTabStop = true;
                cell.Focusable = true;
                AutomationProperties.SetItemStatus(cell, "CanEdit");
                return;
            }

            // An unchecked box makes the cell skip tab navigation and refuse focus, and marks it
            // CanNotEdit for automation.
            cell.IsTabStop = false;
            cell.Focusable = false;
            AutomationProperties.SetItemStatus(cell, "CanNotEdit");
        }

        /// <summary>
        /// Obtain visual child control
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        private T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            // Searches depth-first. Each child is tested first and, if it is not a T, searched
            // recursively before its next sibling, so the first match in that order is returned,
            // or null when none exists.
            var child = default(T);
            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < numVisuals; i++)
            {
                var downChild = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = downChild as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(downChild);
                    if (child != null)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
            return child;
        }

        #endregion ConfigGridContainer

        #endregion Event Methods
    }
}
