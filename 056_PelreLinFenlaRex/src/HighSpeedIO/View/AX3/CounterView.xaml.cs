/*
 * Hosts the AX3 counter settings view. The constructor builds a CounterVM from the supplied
 * high-speed IO configuration and makes it the data context, and Reload forwards to that view
 * model. SetOnlineStatus pushes one online flag into the counter mode, encoder axis basic
 * parameter and transmission mechanism view models of every counter tab item. Dispose releases the
 * view model once.
 */
using PelreLin.FenlaRex.ControlLib;

using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;

using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
	/// Interaction logic for CounterView.xaml
	/// </summary>
    public partial class CounterView : UserControl, IDiaView, IDisposable
    {
        #region Private Fields

        private CounterVM _viewModel;
        private bool _disposed = false;

        #endregion Private Fields

        #region Constructors

        public CounterView(IHighSpeedIOConfig highSpeedIOConfig)
        {
            InitializeComponent();

            // Kept in _viewModel as well as DataContext; Dispose releases this field's instance,
            // not whatever DataContext holds at that time.
            _viewModel = new CounterVM(highSpeedIOConfig);
            DataContext = _viewModel;
        }

        #endregion Constructors

        #region Public Methods

        public void Reload()
        {
            // Goes through DataContext rather than _viewModel, so the call is skipped when
            // DataContext is null or not a CounterVM.
            if (DataContext is CounterVM counterVM)
            {
                counterVM.Reload();
            }
        }

        public void SetOnlineStatus(bool online)
        {
            // The scroll viewer is enabled in both the online and the offline case; only the item
            // view models receive the flag.
            CounterScrollViewer.IsEnabled = true;

            if (CounterTab.Items.Count > 0)
            {
                // Every tab item must be a CounterParameterVM and its EncoderAxisTransMechVM a
                // TransMechBasicVM, otherwise these casts throw InvalidCastException.
                foreach (CounterParameterVM item in CounterTab.Items)
                {
                    if (online)
                    {
                        item.CounterMode.IsOnline = true;
                        item.EncoderAxisUserControlVM.EncoderAxisBasicParaVM.IsOnline = true;
                        ((TransMechBasicVM)item.EncoderAxisUserControlVM.EncoderAxisTransMechVM).IsOnline = true;
                    }
                    else
                    {
                        item.CounterMode.IsOnline = false;
                        item.EncoderAxisUserControlVM.EncoderAxisBasicParaVM.IsOnline = false;
                        ((TransMechBasicVM)item.EncoderAxisUserControlVM.EncoderAxisTransMechVM).IsOnline = false;
                    }
                }
            }
        }


        #endregion Public Methods

        #region IDisposable Implementation

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops, so the view model is disposed at most once.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _viewModel.Dispose();
                _viewModel = null;
            }

            // Set on both paths, so a call with disposing false marks the view disposed without
            // releasing the view model.
            _disposed = true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion IDisposable Implementation
    }
}
