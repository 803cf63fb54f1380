using GalaSoft.MvvmLight.Command;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;
using System;

namespace PelreLin.FenlaRex.Commission.LCWizard.Interfaces
{
    /// <summary>
    /// Wizard state for commissioning the load-cell channels of one device. It must be disposed
    /// when the wizard closes.
    /// </summary>
    public interface IWizardViewModel : IDisposable
    {
        /// <summary>
        /// Returned as object; callers cast it to the channel view model they expect.
        /// </summary>
        object GetChannelViewModel(int channelId);

        /// <summary>
        /// Gets the device object
        /// </summary>
        IDeviceObject5 Device { get; }

        /// <summary>
        /// Gets the sorted channel list
        /// </summary>
        IEnumerable<ChannelItem> GetChannel { get; }

        /// <summary>
        /// Gets the channel list, Items are sorted by channel id.
        /// </summary>
        IEnumerable<ChannelItem> Channels { get; }

        /// <summary>
        /// Gets or sets the selected channel.
        /// </summary>
        ChannelItem SelectedChannel { get; set; }

        /// <summary>
        /// Gets the caption for the current selected channel:
        /// </summary>
        string SelectedChannelCaption { get; }

        /// <summary>
        /// Gets or sets the current weight of the selectd channel. Whilst a device-weight in [g] would make more sense it is also provided in [t] (e.g. 0.001 for 1 [kg]).
        /// The unit is dependent on a wizard internal converting procedure (obviously dependable on the device properties, e.g. DecimalPOs).
        /// </summary>
        string CurrentWeight { get; set; }

        /// <summary>
        /// Gets the calibration error tip message.
        /// </summary>
        string CalibrationErrorTip { get; }

        /// <summary>
        /// Gets a value indicating whether the error region is visible.
        /// </summary>
        bool IsCalibrationErrorVisible { get; }

        /// <summary>
        /// Gets a value indicating whether the combo box usesd for choose the connect channel is enabled
        /// </summary>
        bool IsChannelModeDisable { get; }

        /// <summary>
        /// Enables or disables the calibration points on the device
        /// </summary>
        RelayCommand ToggleCommand { get; }

        /// <summary>
        /// Calibrates the channel: The current weight has to be equal to the value of the selected calibration point.
        /// </summary>
        RelayCommand CalibrateCommand { get; }

        /// <summary>
        /// Gets the channel download command.
        /// </summary>
        RelayCommand ChannelDownloadCommand { get; }

        /// <summary>
        /// Gets the upload command.
        /// </summary>
        RelayCommand UploadCommand { get; }

        /// <summary>
        /// Gets the download command.
        /// </summary>
        RelayCommand DownloadCommand { get; }

        /// <summary>
        /// Gets the import command.
        /// </summary>
        RelayCommand ImportCommand { get; }

        /// <summary>
        /// Gets the export command.
        /// </summary>
        RelayCommand ExportCommand { get; }

        /// <summary>
        /// Gets a value indicating whether the export command can be executed.
        /// </summary>
        bool IsExportCommandEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether the import command can be executed.
        /// </summary>
        bool IsImportCommandEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether the upload command can be executed.
        /// </summary>
        bool IsUploadCommandEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether the download command can be executed.
        /// </summary>
        bool IsDownloadCommandEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether the toggle button is enabled.
        /// </summary>
        bool IsToggleCommandEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether the calibrate command is enabled.
        /// </summary>
        bool IsCalibrateCommandEnabled { get; }

        /// <summary>
        /// Gets a  value indicating whether the channel download command is enabled.
        /// </summary>
        bool IsChannelDownloadCmdEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether calibration is started.
        /// </summary>
        bool IsCalibrationStarted { get; }

        /// <summary>
        /// Gets the caption for the toggle command, i.e. "Start" if command stopped, "Stop" if command started.
        /// </summary>
        string ToggleCommandCaption { get; }
    }
}
