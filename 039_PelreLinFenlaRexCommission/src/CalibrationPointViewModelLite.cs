/*
 * A calibration point with a weight and a raw-data string. The point belongs to an
 * AX5CalibrationChannelViewModel, which gives it its position and read-only state. Changes are
 * reported to the owner through the DataChanged callback. Only RawData and WeightData are
 * serialized to JSON. Both weight properties share one backing field, so a restored WeightData
 * value is what Weight returns.
 */
using PelreLin.FenlaRex.Commission.LCWizard.InterfacesAndEvents;
using PelreLin.FenlaRex.Commission.LCWizard.Mvvm;
using PelreLin.FenlaRex.ControlLib;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// OptIn means Newtonsoft.Json only serializes the members marked with JsonProperty, so the
    /// non-serialized properties Weight, IsReadonly and SequenceId are left out.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CalibrationPointViewModelLite : ValidatableViewModelBase
    {
        /// <summary>
        /// ChannelVm must be assigned before SequenceId, IsReadonly or the Weight setter is used,
        /// because they use it without a null check.
        /// </summary>
        internal AX5CalibrationChannelViewModel ChannelVm { get; set; }

        /// <summary>
        /// This is a settable delegate property, not an event. The argument is true only when the
        /// change came through the Weight setter.
        /// </summary>
        public EventHandler<DataChangedEventArgs> DataChanged { get; set; }

        public CalibrationPointViewModelLite()
        {

        }

        private string _rawData = string.Empty;
        [JsonProperty]
        public virtual string RawData
        {
            get
            {
                return _rawData;
            }
            set
            {
                // The comparison keeps a repeated assignment of the same text from raising a
                // second DataChanged.
                if (_rawData != value)
                {
                    Set(ref _rawData, value);
                    DataChanged?.Invoke(this, new DataChangedEventArgs(false));
                }
            }
        }

        public virtual bool IsReadonly
        {
            get
            {
                // The first point is always read-only. The other points become read-only once the
                // channel reports that calibration has started.
                return SequenceId == 1 || ChannelVm.IsCalibrationStarted;
            }
        }

        /// <summary>
        /// Gets the index number of this point.
        /// </summary>
        public int SequenceId
        {
            get
            {
                // The value is one-based: the first point in the list gives 1. A point that is not
                // in the list gives 0, because IndexOf returns -1.
                return ChannelVm.CalibrationPoints.IndexOf(this) + 1;
            }
        }

        private double _weight;
        public virtual double Weight
        {
            get
            {
                return _weight;
            }
            set
            {
                // The channel's raw data is cleared before the new weight is stored, so readings
                // taken for the old weights are not kept.
                if (!_weight.Equals(value))
                {
                    ChannelVm.ClearRawData();
                    Set(ref _weight, value);
                    DataChanged?.Invoke(this, new DataChangedEventArgs(true));
                }
            }
        }

        /// <summary>
        /// WeightData writes the same field as Weight but does not clear raw data, so loading a
        /// saved weight keeps the saved raw readings.
        /// </summary>
        [JsonProperty]
        public virtual double WeightData
        {
            get
            {
                return _weight;
            }
            set
            {
                if (!_weight.Equals(value))
                {
                    Set(ref _weight, value);
                    DataChanged?.Invoke(this, new DataChangedEventArgs(false));
                }
            }
        }

        /// <summary>
        /// Validate the weight value input by the end user.
        /// </summary>
        /// <param name="newValue">New value of weight.</param>
        /// <returns>Returns the error message if the value is invalid.</returns>
        [PropertyValidate("Weight")]
        public string ValidateWeight(double newValue)
        {
            // With no channel attached there is nothing to compare against, so every value passes.
            if (ChannelVm == null)
            {
                return string.Empty;
            }

            string errorMessage = string.Empty;

            int index = ChannelVm.CalibrationPoints.IndexOf(this);

            // Weights must strictly increase along the list. For example, if the previous point
            // has weight 10, a new value of 10 or 5 gives the error and 10.5 passes.
            if (index > 0 && ChannelVm.CalibrationPoints[index - 1].Weight >= newValue)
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
            // Revalidating before raising the notifications lets a point show or clear its error
            // after a neighbouring weight has changed.
            ValidateProperty("Weight", Weight);
            RaisePropertyChanged("Weight");
            RaisePropertyChanged("RawData");
            RaisePropertyChanged("SequenceId");
            RaisePropertyChanged("IsReadonly");
        }
    }
}
