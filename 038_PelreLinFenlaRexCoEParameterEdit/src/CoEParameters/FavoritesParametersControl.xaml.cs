/*
 * Shows the favorite CoE parameters, with a one-item right-click menu and removal by the Delete
 * key. Both handlers find the FavoritesParamsViewModel through the ConfigGrid that encloses the
 * event's original source. The mouse handler waits DELAY_INTERVAL ms and opens a menu only over a
 * row. The key handler, wired to KeyUp by the base constructor, acts only for Delete.
 */
using PelreLin.FenlaRex.CommonUtilities.Implement;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    /// <summary>
    /// Class: FavoritesParametersControl
    /// 
    /// This class defines the control to show all CoE favorite parameters
    /// </summary>
    public partial class FavoritesParametersControl : ConfigGridContainer
    {
        private const int DELAY_INTERVAL = 200;
        public FavoritesParametersControl()
        {
            InitializeComponent();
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

            // The async void handler returns to the event source here, and the menu is built 200
            // ms later.
            await Task.Delay(DELAY_INTERVAL);
            FavoritesParamsViewModel viewModel = ((e.OriginalSource as FrameworkElement).GetParentOfType<ConfigGrid>() as FrameworkElement).DataContext as FavoritesParamsViewModel;
            DataGridRow selectedRow = (e.OriginalSource as FrameworkElement).GetParentOfType<DataGridRow>();
            if (null != selectedRow)
            {
                ContextMenu contextMenu = Utility.CreateContextMenu(selectedRow);
                MenuItem addParaToStartupItem = new MenuItem()
                {
                    Header = Resource.ADD_PARA_TO_STARTUP,
                    Command = viewModel.AddParasToStartupCommand
                };
                // The startup item is enabled only when some selected parameter qualifies for
                // startup and the view model is not online, so it is disabled during an online
                // session.
                addParaToStartupItem.IsEnabled = viewModel.SelectedParamters.Any(p => Utility.IsCanAddedToStartupParameter(p)) && !viewModel.IsOnline;

                contextMenu.Items.Add(addParaToStartupItem);
                contextMenu.IsOpen = true;
            }
        }

        public override void OnDeleteKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // The view model is looked up on every key release, before the key is checked.
            FavoritesParamsViewModel viewModel = ((e.OriginalSource as FrameworkElement).GetParentOfType<ConfigGrid>() as FrameworkElement).DataContext as FavoritesParamsViewModel;
            if (e.Key == Key.Delete)
            {
                // No row or selection is passed; the view model decides what is removed from
                // favorites.
                viewModel.DeleteFavoritesParaClick();
            }
        }
    }
}
