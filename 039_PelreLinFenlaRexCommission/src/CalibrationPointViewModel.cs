using PelreLin.FenlaRex.ControlLib;
using GalaSoft.MvvmLight;
using System;
using System.Globalization;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// The view model that represents a calibration point of a product channel.
    /// </summary>
    internal class CalibrationPointViewModel : ValidatableViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationPointViewModel"/> class.
        /// </summary>
        /// <param name="context">The commission context available in this plugin.</param>
        /// <param name="channelVm">The channel view model that this instance belongs to.</param>
        public CalibrationPointViewModel(ICommissionContext context, CalibrationChannelViewModel channelVm, LcWizardDataModel dataModel)
        {
            _context = context;
            _channelVm = channelVm;
            _dataModel = dataModel;
        }

        private readonly ICommissionContext _context;

        private readonly LcWizardDataModel _dataModel;

        /// <summary>
        /// To indicate which channel this point belongs to.
        /// </summary>
        private readonly CalibrationChannelViewModel _channelVm;

        private double? _weight;

        /// <summary>
        /// Call this when the calibration state or channel state changes, because IsReadonly and
        /// IsCalibrating are computed rather than stored.
        /// </summary>
        public void RaiseStatusChanged()
        {
            RaisePropertyChanged("IsReadonly");
            RaisePropertyChanged("IsCalibrating");
        }

        /// <summary>
        /// Calling this function to explicitly refresh the data related to this point data.
        /// </summary>
        public void RaiseConfigChanged()
        {
            RaisePropertyChanged("Weight");
            RaisePropertyChanged("RawData");
        }

        /// <summary>
        /// Gets the index number of this point.
        /// </summary>
        public int SequenceId
        {
            get
            {
                // Position is derived from the list on every read, so it follows re-sorting. A
                // point not in the list reports 0.
                return _channelVm.CalibrationPoints.IndexOf(this) + 1;
            }
        }

        public bool IsReadonly
        {
            get
            {
                // The first point is always read-only. Points are also read-only while started or
                // while the channel is disabled.
                return SequenceId == 1 || _context.Started || _dataModel.IsChannelDisabled(_channelVm.ChannelId);
            }
        }

        public double? Weight
        {
            get
            {
                // The weight is loaded lazily from the data model the first time it is read and
                // then cached.
                if (!_weight.HasValue)
                {
                    if (_dataModel.TryGetPoint(_channelVm.ChannelId, _channelVm.CalibrationPoints.IndexOf(this),
                        out double? weight, out int? rawData) && weight.HasValue)
                    {
                        _weight = weight;
                    }
                    else
                    {
                        // If the data model has no point (or no weight) at this index, 0 is shown
                        // but not cached, so a later read can still load the real value.
                        return 0;
                    }
                }
                return _weight;
            }
            set
            {
                bool weightChanged = SetWeight(value);
                if (weightChanged)
                {
                    // Points are re-sorted after a weight change so they stay in ascending weight
                    // order.
                    _channelVm?.Sort();
                }
            }
        }

        public bool SetWeight(double? value)
        {
            if (!object.Equals(_weight, value))
            {
                Set(ref _weight, value);
                _dataModel.SetWeight(_channelVm.ChannelId, _channelVm.CalibrationPoints.IndexOf(this), _weight);
                // Any weight change invalidates the raw readings of the whole channel, not just
                // this point.
                ClearRawData();
                return true;
            }
            return false;
        }

        private void ClearRawData()
        {
            _dataModel.ClearRawData(_channelVm.ChannelId);
            foreach (var point in _channelVm.CalibrationPoints)
            {
                point.RawData = null;
            }
        }

        private int? _rawData;

        public string RawData
        {
            get
            {
                // Raw data is loaded from the data model only while nothing is cached.
                if (!_rawData.HasValue && _dataModel.TryGetPoint(_channelVm.ChannelId, _channelVm.CalibrationPoints.IndexOf(this),
                    out double? weight, out int? rawData) )
                {
                    _rawData = rawData;
                }
                if (_rawData != null)
                {
                    return string.Format(CultureInfo.InvariantCulture, LCWizardConst.HEX_FORMAT_STRING, _rawData.Value);
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _rawData = null;
                }
                else
                {
                    // Expects a "0x" prefix, which is skipped by position. If parsing fails, the
                    // previous value is kept and written back.
                    if (Int32.TryParse(value.Substring(LCWizardConst.DOUBLE_FACTOR),
                        NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int val))
                    {
                        _rawData = val;
                    }
                }
                // The data model is updated even when the new value clears or keeps the current
                // one.
                _dataModel.SetRawData(_channelVm.ChannelId, _channelVm.CalibrationPoints.IndexOf(this), _rawData);
                RaisePropertyChanged();
            }
        }

        private bool _isCalibrating;
        public bool IsCalibrating
        {
            get
            {
                return _isCalibrating;
            }
            set
            {
                Set(ref _isCalibrating, value);
            }
        }

        /// <summary>
        /// Validate the weight value input by the end user.
        /// </summary>
        /// <param name="newValue">New value of weight.</param>
        /// <returns>Returns the error message if the value is invalid.</returns>
        [PropertyValidate("Weight")]
        public string ValidateWeight(double? newValue)
        {
            string errorMessage = string.Empty;

            int index = _channelVm.CalibrationPoints.IndexOf(this);

            // Each weight must be strictly greater than the weight of the point before it; equal
            // weights are rejected too.
            if (index > 0 && _channelVm.CalibrationPoints[index -1].Weight >= newValue)
            {
                errorMessage = Resources.CALIBRATION_POINT_WEIGHT_SAME_ERROR;
            }

            return errorMessage;
        }

        /// <summary>
        /// Refresh this whole object.
        /// </summary>
        public void Refresh()
        {
            // Revalidates the weight, since a neighbouring point may have changed its weight or
            // its position.
            ValidateProperty("Weight", Weight);
            RaisePropertyChanged("Weight");
            RaisePropertyChanged("SequenceId");
            RaisePropertyChanged("IsReadonly");
        }
    }
}
