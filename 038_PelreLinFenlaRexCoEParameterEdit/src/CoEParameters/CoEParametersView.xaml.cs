using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using PelreLin.FenlaRex.WPFViews.Views;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    public partial class CoEParametersView : UserControl, IDisposable
    {
        #region Private Fields

        private const int REDUNDANT_HEIGHT = 12;
        private bool _disposed = false;
        /// <summary>
        /// Starts true so the first click opens the popup; ComboBoxPreviewMouseDown sets it back to
        /// true.
        /// </summary>
        private bool _popupClosed = true;
        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// It Initializes a new instance of the <see cref="CoEParametersView" /> class.
        /// </summary>
        public CoEParametersView()
        {
            // DispatcherHelper captures the dispatcher of the thread running this constructor, so
            // later calls marshal onto this view's UI thread.
            InitializeComponent();
            DispatcherHelper.Initialize();
        }
        #endregion

        #region Eventhandler

        /// <summary>
        /// Handles a parameter change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Reload(object sender, ParameterChangedEventArgs e)
        {
        }

        #endregion

        #region Event Method

        /// <summary>
        /// A trigger event that is executed when clicking on a tree view items.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItemSelected(object sender, RoutedEventArgs e)
        {
            // Selected bubbles up from any tree item, so choosing any category closes the
            // drop-down.
            popup.IsOpen = false;
        }

        /// <summary>
        /// when button is clicked set the width and height of drop down.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            // PreviewMouseDown runs before Click for a mouse press, so mouse clicks always pass. A
            // Click with no mouse press before it, such as from the keyboard, is ignored while the
            // popup is marked open.
            if (!_popupClosed)
            {
                return;
            }
            // The size is set before opening, so the drop-down matches the combobox width and the
            // tree height.
            popup.Width = treeViewCombobox.Width;
            popup.Height = treeView.Height;
            popup.IsOpen = true;
            _popupClosed = false;
        }

        /// <summary>
        /// Marks the popup as closed when the drop-down button is pressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBoxPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _popupClosed = true;
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Cleanup the control.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only  unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing, so the DataContext is disposed at most once.
            if (this._disposed)
            {
                return;
            }

            if (disposing)
            {
                (this.DataContext as IDisposable)?.Dispose();
            }

            this._disposed = true;
        }

        /// <summary>
        /// Cleanup the control.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        private void CoEControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //上半部分controlpanel和prodcut的高度
            var buttonGridHeight = buttonGrid.Height.Value + categoryCombobox.Height.Value + REDUNDANT_HEIGHT;
            // Example: rows 40 + 30 + 12 = 82, so a control 500 high gives each panel 418.
            var height = CoEControl.Height - buttonGridHeight;
            this.favoritesPanel.Height = height;
            this.startupParametersPanel.Height = height;
            this.allParametersPanel.Height = height;
        }
    }
}
