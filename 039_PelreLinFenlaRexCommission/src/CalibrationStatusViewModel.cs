/*
 * Holds the text and on/off indicator state for a calibration status display. Only Status raises
 * change notifications, because the text is fixed when the object is built.
 */
using PelreLin.FenlaRex.ControlLib;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// View model that represents the indicator control beside calibration on/off button.
    /// </summary>
    internal class CalibrationStatusViewModel : ViewModelBase
    {
        public CalibrationStatusViewModel(string text, IndicatorStatus defaultStatus = IndicatorStatus.Off)
        {
            StatusText = text;
            Status = defaultStatus;
        }

        private IndicatorStatus _status;

        public IndicatorStatus Status
        {
            get => _status;
            set => Set(ref _status, value);
        }

        /// <summary>
        /// The setter is private, so the text cannot change after construction and no notification
        /// is raised for it.
        /// </summary>
        public string StatusText { get; private set; }
    }
}
