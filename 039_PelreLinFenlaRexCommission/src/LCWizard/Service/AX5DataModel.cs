/*
 * Keeps each channel's calibration points (weight and raw data) in memory and mirrors them to an
 * XML custom item on the device object, named by CONFIG_NAME. Init either seeds two default points
 * per channel and writes a fresh XML template, or rebuilds the lists from the stored XML. Edits,
 * clears, resizes and JSON imports then rewrite the stored item through DownloadToDevice. Each
 * point's DataChanged callback is OnDataChanged, so a user edit can trigger a resort and is
 * written back. Init must run first, because the other members index DataDict by channel directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using PELTELOR.ElreVia.DeviceObject;
using APEnvironment;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Commission.LCWizard.Interfaces;
using PelreLin.FenlaRex.Commission.LCWizard.InterfacesAndEvents;
using PelreLin.FenlaRex.Commission.LCWizard.Mvvm;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.Commission.LCWizard.Service
{
    internal class AX5DataModel
    {
        private readonly IDeviceObject _deviceObj;
        private readonly IWizardViewModel _vm;

        private const string CONFIG_NAME = "ConfigPointData";
        private const string CHANNEL_COUNT = "ChannelCount";
        private const string POINT_COUNT = "PointCount";

        /// <summary>
        /// Number of points each channel gets when no stored configuration exists yet.
        /// </summary>
        private const int DEVICE_POINT_NUM = 2;
        /// <summary>
        /// Shared tolerance: the largest weight difference IsSameData still treats as equal, and
        /// the smallest raw data gap IsRawDataValid accepts between neighbouring points.
        /// </summary>
        private const float FLOAT_DIFF = 0.01f;


        /// <summary>
        /// Twenty entries, one per Point_1..Point_20 element the template writes, so stored XML
        /// never holds more than twenty points per channel.
        /// </summary>
        private readonly List<int> DefaultWeights = new List<int>()
        {
            0,
            1000,
            2000,
            3000,
            4000,
            5000,
            6000,
            7000,
            8000,
            9000,
            10000,
            11000,
            12000,
            13000,
            14000,
            15000,
            16000,
            17000,
            18000,
            19000
        };

        /// <summary>
        /// Keyed by zero-based channel index. Sort, UpdateChannel and import replace the whole
        /// collection, so a collection obtained earlier from GetPoints no longer matches the stored
        /// one afterwards.
        /// </summary>
        private readonly Dictionary<int, ObservableCollection<CalibrationPointViewModelLite>> DataDict = new Dictionary<int, ObservableCollection<CalibrationPointViewModelLite>>();

        internal AX5DataModel(IDeviceObject deviceObj, IWizardViewModel vm)
        {
            this._deviceObj = deviceObj;
            this._vm = vm;
        }

        internal void Init(int channelCount)
        {
            // An existing stored item means a configuration was saved before, so it is loaded
            // instead of defaults.
            if ((this._deviceObj.CustomItems as ICustomItemList3).FindCustomItems(CONFIG_NAME).Length == 0)
            {
                for (int i = 0; i < channelCount; i++)
                {
                    var channelVm = this._vm.GetChannelViewModel(i) as AX5CalibrationChannelViewModel;
                    var pointList = new ObservableCollection<CalibrationPointViewModelLite>();
                    for (int j = 0; j < DEVICE_POINT_NUM; j++)
                    {
                        var pt = new CalibrationPointViewModelLite()
                        {
                            WeightData = (DefaultWeights[j]),
                            ChannelVm = channelVm
                        };
                        pt.DataChanged = this.OnDataChanged;

                        pointList.Add(pt);
                    }

                    this.DataDict[i] = pointList;
                }

                // Default Data
                this.ApplyDataStructure();
                this.DownloadToDevice();
            }
            else
            {
                this.LoadFromDevice();
            }

            //Re-Sort for incorrect csv data structure
            for (int i = 0; i < channelCount; i++)
            {
                // Runs on both paths, so loaded or imported data that was stored out of weight
                // order is put back in order.
                this.Sort(i);
            }
        }

        /// <summary>
        /// Apply the Default Data Structure
        /// </summary>
        private void ApplyDataStructure()
        {
            // Config element
            var configElement = new XElement(CONFIG_NAME);
            configElement.Add(new XAttribute(CHANNEL_COUNT, this.DataDict.Count));

            foreach (var channel in this.DataDict)
            {
                var element = new XElement($"Channel_{channel.Key}");
                // PointCount records the live count, but all twenty Point_ elements are written
                // anyway, so a later grow through LoadFromDevice(expectedNum) finds elements to
                // read.
                element.Add(new XAttribute(POINT_COUNT, channel.Value.Count()));

                foreach (var i in Enumerable.Range(1, 20))
                {
                    var point = new XElement($"Point_{i}");
                    point.Add(new XAttribute("Weight", this.DefaultWeights[i - 1]));
                    point.Add(new XAttribute("RawData", string.Empty));
                    element.Add(point);
                }

                configElement.Add(element);
            }

            // Remove successfully found configElement and download to device 
            var deviceObj = this._deviceObj.CustomItems as ICustomItemList3;
            var itemIndexes = deviceObj.FindCustomItems(CONFIG_NAME);
            if (itemIndexes.Any())
            {
                // Only the first matching item is removed before the new one is appended at -1.
                deviceObj.RemoveAt(itemIndexes.FirstOrDefault());
            }

            deviceObj.Add(configElement.ToString(), -1);
        }

        /// <summary>
        /// Load the point and weight data from the device when initializing the widget.
        /// </summary>
        private void LoadFromDevice(int expectedNum = 0)
        {
            var deviceObj = this._deviceObj.CustomItems as ICustomItemList3;
            // With no stored item there is nothing to load, and DataDict keeps its current
            // contents.
            var itemIndexes = deviceObj.FindCustomItems(CONFIG_NAME);
            if (!itemIndexes.Any())
            {
                return;
            }

            try
            {
                var configElement = XElement.Parse(deviceObj[itemIndexes.FirstOrDefault()].Data);

                var channelNum = int.Parse(configElement.Attribute(CHANNEL_COUNT).Value, CultureInfo.InvariantCulture);
                foreach (var channelID in Enumerable.Range(0, channelNum))
                {
                    var channelVM = this._vm.GetChannelViewModel(channelID) as AX5CalibrationChannelViewModel;
                    var collection = new ObservableCollection<CalibrationPointViewModelLite>();

                    var channelElement = configElement.Element($"Channel_{channelID}");
                    // An expectedNum of 0 uses the stored PointCount. Any other value reads that
                    // many Point_ elements whatever the stored count says. For example,
                    // expectedNum 4 with stored PointCount 2 reads Point_1..Point_4, where Point_3
                    // and Point_4 hold whatever the template or an earlier download left there.
                    var expectPoint = expectedNum == 0 ? int.Parse(channelElement.Attribute(POINT_COUNT).Value, CultureInfo.InvariantCulture) : expectedNum;
                    foreach (var pointIndex in Enumerable.Range(1, expectPoint))
                    {
                        ConfigSinglePoint(channelElement, pointIndex, collection, channelVM);
                    }

                    // Channels are replaced one at a time, so if a later channel throws, earlier
                    // channels already hold the reloaded lists and later ones keep their old
                    // lists.
                    this.DataDict[channelID] = collection;
                }
            }
            catch (Exception e) when (e != null)
            {
                // Missing attributes or unparsable numbers end up here, and the exception is only
                // logged.
                APEnvironment.LogWrapper.Error(this.ToTypeFullName() + "LoadFromDevice", e.Message, null);
            }
        }

        /// <summary>
        /// Create a new instance of CalibrationPointViewModelLite.
        /// </summary>
        private void ConfigSinglePoint(XContainer channelElement, int index, ObservableCollection<CalibrationPointViewModelLite> collection, AX5CalibrationChannelViewModel channelVM)
        {
            var pointElement = channelElement.Element($"Point_{index}");
            if (pointElement == null)
            {
                // A missing Point_ element is skipped, so the collection can end up shorter than
                // the requested count.
                return;
            }

            var rawData = pointElement.Attribute("RawData").Value;
            double weight = double.Parse(pointElement.Attribute("Weight").Value, CultureInfo.InvariantCulture);
            var newPoint = new CalibrationPointViewModelLite()
            {
                RawData = rawData,
                WeightData = weight,
                ChannelVm = channelVM
            };

            newPoint.DataChanged = this.OnDataChanged;
            collection.Add(newPoint);
        }

        /// <summary>
        /// Download data from the point and weight in the collection to the device.
        /// </summary>
        private void DownloadToDevice()
        {
            var deviceObj = this._deviceObj.CustomItems as ICustomItemList3;
            var configItemIndexes = deviceObj.FindCustomItems(CONFIG_NAME);
            if (!configItemIndexes.Any())
            {
                return;
            }

            try
            {
                var configElement = XElement.Parse(deviceObj[configItemIndexes.FirstOrDefault()].Data);

                // Assumes DataDict keys run contiguously from 0 to Count-1.
                foreach (var channelID in Enumerable.Range(0, this.DataDict.Count))
                {
                    var channelElement = configElement.Element($"Channel_{channelID}");
                    channelElement.Attribute(POINT_COUNT).Value = this.DataDict[channelID].Count.ToString(CultureInfo.InvariantCulture);

                    // Only the first Count point elements are overwritten. Elements past the live
                    // count keep their older values, and those are what UpdateChannel later reads
                    // back when it grows a channel.
                    for (int pointID = 1; pointID < this.DataDict[channelID].Count + 1; pointID++)
                    {
                        var p = channelElement.Element($"Point_{pointID}");
                        var c = this.DataDict[channelID][pointID - 1];
                        p.Attribute("RawData").Value = c.RawData;
                        p.Attribute("Weight").Value = c.Weight.ToString(CultureInfo.InvariantCulture);
                    }
                }

                //Remove the incomplete configElement and Download to device
                deviceObj.RemoveAt(configItemIndexes.FirstOrDefault());
                deviceObj.Add(configElement.ToString(), -1);
            }
            catch (Exception innerE) when (innerE != null)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName() + "LoadFromDevice", innerE.Message, null);
            }
        }

        public ObservableCollection<CalibrationPointViewModelLite> GetPoints(int ChannelID)
        {
            // Throws KeyNotFoundException for a channel that was never initialised.
            return this.DataDict[ChannelID];
        }

        public void ClearRawData(int ChannelID)
        {
            foreach (var point in this.DataDict[ChannelID])
            {
                // OnDataChanged is detached around the reset so any DataChanged raised while
                // clearing does not reach it. A single DownloadToDevice follows the loop instead.
                point.DataChanged -= this.OnDataChanged;
                point.RawData = string.Empty;
                point.Refresh();
                point.DataChanged += this.OnDataChanged;
            }

            this.DownloadToDevice();
            this.Sort(ChannelID);
        }

        /// <summary>
        /// Resizes a channel to expectedPointNum points, then clears all of its raw data.
        /// </summary>
        public void UpdateChannel(int ChannelID, int expectedPointNum)
        {
            // Load from device if expected is more than current
            int originalNum = this.DataDict[ChannelID].Count();
            if (expectedPointNum > originalNum)
            {
                // LoadFromDevice reloads every channel with the expected count. The other channels
                // are captured first and restored afterwards, so only ChannelID changes. For
                // example, growing channel 1 from 2 to 4 points gives channel 1 Point_1..Point_4
                // from storage, while channel 0 keeps its own list.
                var otherChannels = this.DataDict.Where(kv => kv.Key != ChannelID).ToList();
                this.LoadFromDevice(expectedPointNum);
                foreach (var kv in otherChannels)
                {
                    this.DataDict[kv.Key] = kv.Value;
                }
            }

            if (expectedPointNum < originalNum)
            {
                // Shrinking keeps the first expectedPointNum points in their current order.
                this.DataDict[ChannelID] = new ObservableCollection<CalibrationPointViewModelLite>(this.DataDict[ChannelID].Take(expectedPointNum));
            }

            this.ClearRawData(ChannelID);
        }

        /// <summary>
        /// Replaces a channel's points with a JSON list. Malformed JSON raises whatever JsonConvert
        /// throws, because only a null result is reported through exception.
        /// </summary>
        public void UpdateChannel(int ChannelID, string content, out Exception exception)
        {
            exception = null;

            var channelVM =  this._vm.GetChannelViewModel(ChannelID) as AX5CalibrationChannelViewModel;
            var pointList = JsonConvert.DeserializeObject<IList<CalibrationPointViewModelLite>>(content);
            if (pointList == null)
            {
                exception = new FormatException(Resources.IMPORT_ERROR_UNKNOWN_FORMAT);
                return;
            }

            var collection = new ObservableCollection<CalibrationPointViewModelLite>();

            foreach (var point in pointList)
            {
                // Only RawData and WeightData are taken from the imported objects. Each new point
                // is bound to this channel's view model and to OnDataChanged.
                var newPoint = new CalibrationPointViewModelLite()
                {
                    RawData = point.RawData,
                    WeightData = point.WeightData,
                    ChannelVm = channelVM
                };

                newPoint.DataChanged = this.OnDataChanged;
                collection.Add(newPoint);
            }

            this.DataDict[ChannelID] = collection;

            // The imported list is stored as given, without sorting.
            this.DownloadToDevice();
        }

        public void Sort(int ChannelID)
        {
            // OrderBy is stable, so points with equal weights keep their relative order.
            this.DataDict[ChannelID] = new ObservableCollection<CalibrationPointViewModelLite>(this.DataDict[ChannelID].OrderBy(i => i.Weight));
            foreach (var point in this.DataDict[ChannelID])
            {
                // For clearing the error icon, if data is re-sorted after edit
                point.Refresh();
            }
        }

        /// <summary>
        /// Respond the event of data changed.
        /// </summary>
        internal void OnDataChanged(object sender, DataChangedEventArgs e)
        {
            // A sender that is not a point skips the resort, but the data is still downloaded.
            var p = sender as CalibrationPointViewModelLite;
            if (e.NeedSort)
            {
                p?.ChannelVm.Sort();
            }

            // Every notification rewrites the whole stored item, not only the changed point.
            this.DownloadToDevice();
        }

        /// <summary>
        /// Simple check whether the dataset is same 
        /// </summary>
        public bool IsSameData(int channelID, IList<IODItemObject> weightGroup, IList<IODItemObject> rawDataGroup)
        {
            // Compares point by point for weightGroup.Count entries. The point collection and
            // rawDataGroup must be at least that long.
            var pointCollection = GetPoints(channelID);
            for (int i = 0; i < weightGroup.Count; i++)
            {
                // Parsed with the current culture. A stored weight of 1000.004 against "1000"
                // differs by 0.004, which is within FLOAT_DIFF, so the weights count as equal.
                var compareRawData = double.TryParse(weightGroup[i].CurrentValue, out double weight);
                if (!compareRawData || Math.Abs(pointCollection[i].WeightData - weight) > FLOAT_DIFF)
                {
                    return false;
                }

                // Raw data must match exactly as strings, with no numeric tolerance.
                if (!string.Equals(pointCollection[i].RawData,  rawDataGroup[i].CurrentValue, StringComparison.InvariantCulture))
                {
                    return false;
                }
            }
            
            return true;
        }

        internal bool IsRawDataValid(int ChannelID)
        {
            // An unknown channel fails silently, without a message box.
            if (!this.DataDict.TryGetValue(ChannelID, out var collection))
            {
                return false;
            }

            // True when every point has raw data, despite the variable's name.
            bool emptyRawData = collection.All(pt => !string.IsNullOrEmpty(pt.RawData));
            if (!emptyRawData)
            {
                // Channel numbers are shown one-based to the user.
                string errTip = string.Format(CultureInfo.CurrentCulture, Resources.CALIBRATION_EMPTY_RAWDATA, ChannelID + 1);
                MessageBox.Show(Form.ActiveForm, errTip, Resources.CALIBRATION_PROMPT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // The direction is fixed by the first pair of points. Every later pair must keep that
            // direction and differ by at least FLOAT_DIFF, so raw data must be strictly ascending
            // or strictly descending.
            bool ascending = false;
            for (int count = 1; count < collection.Count; count++)
            {
                //判断前一个是否大于后一个
                if (!double.TryParse(collection[count - 1].RawData, out double cur) || !double.TryParse(collection[count].RawData, out double next))
                {
                    // Raw data that does not parse as a number fails without any message.
                    return false;
                }

                if (count == 1)
                {
                    ascending = cur < next;
                }

                //Between the points, the difference of Raw_Data value cannot less than 0.01.
                if (cur < next != ascending || Math.Abs(cur - next) < FLOAT_DIFF)
                {
                    // For example, raw data 1.00 then 1.005 differs by only 0.005 and is rejected
                    // here. So is 1, 3, 2, because its second pair reverses the ascending
                    // direction.
                    string errTip = string.Format(CultureInfo.CurrentCulture, Resources.CALIBRATION_WRONG_ASCENDING, ChannelID + 1);
                    MessageBox.Show(Form.ActiveForm, errTip, Resources.CALIBRATION_PROMPT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            // A channel with zero or one point passes after the non-empty check, since the loop
            // never runs.
            return true;
        }
    }
}
