using PelreLin.FenlaRex.ControlLib;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.FenlaRex.CommonUtilities.Implement;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    /// <summary>
    /// Class: ConfigGridContainer
    /// 
    /// Base class for the container control of the config grid
    /// </summary>
    public class ConfigGridContainer : UserControl, IConfigGridView
    {
        protected ConfigGrid _configGrid;
        public ConfigGridContainer()
        {
            // Both handlers are attached in the base constructor, so derived controls only
            // override the handlers and never subscribe themselves.
            MouseRightButtonDown += OnMouseRightButtonDown;
            KeyUp += OnDeleteKeyUp;
        }
        /// <summary>
        /// Virtual method to handle the mouse click event.
        /// It is up to the derived class to handle the event
        /// </summary>
        public virtual void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// Public method to delegate to the ConfigGrid to refresh the View
        /// </summary>
        public void Refresh()
        {
            // ViewSource may still be null before the grid is bound, and then the refresh is
            // skipped.
            _configGrid.ViewSource?.Refresh();
        }
        /// <summary>
        /// Public method to delegate to the ConfigGrid to perform the filter
        /// </summary>
        public void SetFilterSelectedItems(string columnName, IList<string> selectedItems)
        {
            _configGrid.SetFilterSelectedItems(columnName, selectedItems);
        }
        /// <summary>
        /// Public method to delegate to the ConfigGrid to perform the search
        /// </summary>
        public void SetSearchText(string searchText)
        {
            _configGrid.SetSearchText(searchText);
        }

        /// <summary>
        /// Since ConfigGrid can bind ICollectionView of DataContext
        /// When every time ConfigGrid is loaded, we must bind ODParametersViewModel.View again
        /// Otherwise, it will throw exception about unregister ViewSource while parameters filter operate
        /// </summary>
        protected void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The data context may be something other than ODParametersViewModel, in which case
            // the view is left unbound.
            ODParametersViewModel viewModel = this.DataContext as ODParametersViewModel;
            if (viewModel == null)
            {
                return;
            }

            // This runs on every Loaded event, not once, because the grid can be unloaded and
            // loaded again when tabs switch.
            viewModel.View = this;
        }

        public virtual void OnDeleteKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }
    }
}
