// Written for this build: the channel view model of the EtherCAT load cell module's calibration (the AX5 data model's channel):
// its calibration points, with only the members its callers use.
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using PelreLin.FenlaRex.Commission.LCWizard.Service;

namespace PelreLin.FenlaRex.Commission.LCWizard.Mvvm
{
    internal class AX5CalibrationChannelViewModel : ViewModelBase
    {
        private bool _isCalibrationStarted;

        public AX5CalibrationChannelViewModel(int channelId, AX5DataModel dataModel)
        {
            ChannelId = channelId;
            DataModel = dataModel;
        }

        /// <summary>The channel (0-based).</summary>
        public int ChannelId { get; private set; }

        /// <summary>The data model the channel's points are read from and written to.</summary>
        public AX5DataModel DataModel { get; private set; }

        /// <summary>The calibration points in their order on the curve.</summary>
        public ObservableCollection<CalibrationPointViewModelLite> CalibrationPoints { get; } = new ObservableCollection<CalibrationPointViewModelLite>();

        /// <summary>A calibration of the channel is running: every point may then be measured, not only the first.</summary>
        public bool IsCalibrationStarted
        {
            get { return _isCalibrationStarted; }
            set { Set(ref _isCalibrationStarted, value); }
        }

        /// <summary>Forgets the measured raw values of all points (the weights stay).</summary>
        public void ClearRawData()
        {
            foreach (var point in CalibrationPoints)
            {
                point.RawData = string.Empty;
            }
        }

        /// <summary>Orders the points by weight, ascending (a stable sort: equal weights keep their order).</summary>
        public void Sort()
        {
            var sorted = CalibrationPoints.OrderBy(p => p.Weight).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                int index = CalibrationPoints.IndexOf(sorted[i]);
                if (index != i)
                {
                    CalibrationPoints.Move(index, i);
                }
            }
        }
    }
}
