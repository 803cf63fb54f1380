using GalaSoft.MvvmLight.Command;
using PelreLin.FenlaRex.Commission.LCWizard.Service;

namespace PelreLin.FenlaRex.Commission.LCWizard.Interfaces
{
    /// <summary>
    /// Possible types of a channel (device)
    /// </summary>
    public enum ChannelType
    {
        /// <summary>
        /// Is not defined.
        /// </summary>
        Unknown,

        /// <summary>
        /// ECAT-LC channel type AS02LC_A.
        /// </summary>
        AS02LC_A,

        /// <summary>
        /// ECAT-LC channel type AX_501LC10_0A.
        /// </summary>
        AX_501LC10_0A
    }

    /// <summary>
    /// The connected device view model which is shown as item in the channelsListBox.
    /// </summary>
    internal interface IChannelViewModel
    {
        /// <summary>
        /// Gets or sets the selected index in the channel list
        /// </summary>
        int SelectedIndex { get; set; }

        /// <summary>
        /// Gets the channel type.
        /// </summary>
        ChannelType ChannelType { get; }

        /// <summary>
        /// Gets the channel identifier.
        /// </summary>
        int ChannelId { get; }

        /// <summary>
        /// Gets or sets the calibration point number as wizard DataGridTemplate bind to view model.
        /// </summary>
        int CalibrationPointNumber { get; set; }

        /// <summary>
        /// Gets a value indicating whether the calibration process is started.
        /// </summary>
        bool IsCalibrationStarted { get; }

        /// <summary>
        /// Gets the channel calibration status caption, e.g. "Calibration is off"
        /// </summary>
        string ChannelStatusCaption { get; }

        /// <summary>
        /// Gets the channel image path.
        /// </summary>
        string ImagePath { get; }

        /// <summary>
        /// Some channel types do not support calibration
        /// </summary>
        bool IsCalibrationTableEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether tare enabled.
        /// </summary>
        bool IsTareEnabled { get; }

        /// <summary>
        /// Current tare value, shown as text.
        /// </summary>
        string TareValue { get; }

        /// <summary>
        /// Gets the calibration process message, e.g. "Point 3 is calibrating"
        /// </summary>
        string CalibrationProcessMessage { get; }

        /// <summary>
        /// Gets a value indicating whether channel is disabled.
        /// </summary>
        bool IsChannelDisabled { get; }

        /// <summary>
        /// Commands for tare subtraction, clearing it, and zeroing the selected channel.
        /// </summary>
        RelayCommand SubtractingTareCommand { get; }

        RelayCommand ClearSubtractingTareCommand { get; }

        RelayCommand TareZeroCommand { get; }

        /// <summary>
        /// Restores the channel's sort order.
        /// </summary>
        void Sort();
    }
}
