/*
 * Shows the full CoE parameter grid and builds its right-click menu. The base container wires the
 * mouse handler. After a short wait, the override walks up from the clicked element to two
 * ancestors: the enclosing ConfigGrid, whose DataContext supplies the AllParametersViewModel, and
 * the DataGridRow. A menu opens only when a row was hit. Its four items bind to the view model's
 * commands, and only the startup item's enabled state is set here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using System.Linq;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using System;
using System.Threading.Tasks;
using PelreLin.FenlaRex.CommonUtilities.Implement;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    /// <summary>
    /// Class: AllParametersControl
    /// 
    /// This class defines the control to show all CoE parameters
    /// </summary>
    public partial class AllParametersControl : ConfigGridContainer
    {
        private const int DELAY_INTERVAL = 200;
        public AllParametersControl()
        {
            InitializeComponent();
            // The base class's Refresh, filter and search methods all delegate to _configGrid, so
            // it must be set after InitializeComponent creates the named grid.
            _configGrid = configGrid;
        }
        /// <summary>
        /// Public method to handle right button click event
        /// </summary>
        public async override void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Because the handler is async void, the event returns to its raiser at this await,
            // and the menu is built DELAY_INTERVAL (200) ms later.
            await Task.Delay(DELAY_INTERVAL);
            AllParametersViewModel viewModel = ((e.OriginalSource as FrameworkElement).GetParentOfType<ConfigGrid>() as FrameworkElement).DataContext as AllParametersViewModel;
            DataGridRow selectedRow = (e.OriginalSource as FrameworkElement).GetParentOfType<DataGridRow>();
            // A click whose source has no DataGridRow ancestor opens no menu.
            if (null != selectedRow)
            {
                ContextMenu contextMenu = Utility.CreateContextMenu(selectedRow);
                MenuItem addParaToStartupItem = new MenuItem()
                {
                    Header = Resource.ADD_PARA_TO_STARTUP,
                    Command = viewModel.AddParasToStartupCommand
                };

                // The item is enabled only if at least one selected parameter can be added to
                // startup and the editor is offline. For example, two selected with one qualifying
                // while offline enables it, but any selection while online disables it.
                addParaToStartupItem.IsEnabled = viewModel.SelectedParamters.Any(p => Utility.IsCanAddedToStartupParameter(p)) && !viewModel.IsOnline;
                contextMenu.Items.Add(new MenuItem()
                {
                    Header = Resource.ADD_PARA_TO_FAVORITES,
                    Command = viewModel.AddParasToFavoritesCommand
                });

                // The insertion order fixes the menu order: favorites, startup, import, export.
                contextMenu.Items.Add(addParaToStartupItem);
                contextMenu.Items.Add(new MenuItem()
                {
                    Header = Resource.IMPORT_OFFLINE_VALUES,
                    Command = viewModel.ImportOfflineValuesCommand
                });

                contextMenu.Items.Add(new MenuItem()
                {
                    Header = Resource.EXPORT_OFFLINE_VALUES,
                    Command = viewModel.ExportOfflineValuesCommand
                });

                contextMenu.IsOpen = true;
            }
        }
    }
}
