/*
 * A WPF control that hosts the calibration wizard. On every Loaded event it disposes the previous
 * wizard view model and creates a new one, choosing the type from the device identification. It
 * then shows a single CalibrationChannelControl for the channel picked in the combo box. Dispose
 * releases the current view model once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static PelreLin.FenlaRex.Commission.APEnvironment; // the part's environment class (a namespace of that name is not declared)
using PelreLin.FenlaRex.Commission.LCWizard.Interfaces;
using PelreLin.FenlaRex.Commission.LCWizard.Mvvm;

namespace PelreLin.FenlaRex.Commission
{
	public partial class CalibrationView : UserControl, IDisposable
	{
		IConnectorContext _connectorContext;
		bool _disposed;
        /// <summary>
        /// Returns null when DataContext is not an IWizardViewModel.
        /// </summary>
        IWizardViewModel ViewModel
        {
            get
            {
                return (this.DataContext as IWizardViewModel);
            }
        }
		public CalibrationView(IConnectorContext context)
		{
			_connectorContext = context;

			InitializeComponent();
			Loaded += CalibrationView_Loaded;
		}

		void CalibrationView_Loaded(object sender, RoutedEventArgs e)
		{
			(ViewModel as IDisposable)?.Dispose();
			DataContext = this.CreateViewModel();
			// Called directly to build the first channel panel; the handler does not read its
			// arguments.
			ChannelComboBox_SelectionChanged(null, null);
		}
		private object CreateViewModel()
		{
            var device = _connectorContext.GetDevice(false).DeviceIdentification;
			// A device that matches the given type check gets the AX5 wizard; every other device
			// gets the generic wizard.
			if (DeviceTypeHelper.IsCompatibleDevice(device, 65, "1DD_1051720001000000", string.Empty))
			{
				return new AX5LCWizardViewModel(_connectorContext, this);
			}
            return new LcWizardViewModel(_connectorContext, this, null, null, null);
		}
		void ChannelComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The panel is cleared first, so it only ever holds the control for the current
			// channel.
			this.channelContainerPanel.Children.Clear();
			var calibrationUI = new CalibrationChannelControl
			{
				DataContext = ViewModel.GetChannelViewModel(this.channelComboBox.SelectedIndex),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Stretch
            };
			channelContainerPanel.Children.Add(calibrationUI);
		}
		void Control_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			var element = e.Source as IInputElement;
			// A click on a source that is not focusable moves focus to the hidden text box, which
			// takes focus away from the control that held it.
			if (element == null || !element.Focusable)
			{
				hiddenTextBox.Focus();
			}
		}
		public void Dispose()
		{
			// Repeated calls return early, so the view model is disposed only once.
			if (_disposed)
			{
				return;
			}
			(this.ViewModel as IDisposable)?.Dispose();
			_disposed = true;
		}
	}
}
