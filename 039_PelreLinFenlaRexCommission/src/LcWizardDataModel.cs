/*
 * Gives a calibration wizard access to one device's commissioning parameters: per-channel point
 * counts, calibration weights and raw readings, and the settings that control how channel values
 * are displayed. The constructor resolves the device's commissioning data model once, and every
 * later read or write goes through it. Point data is handled by nested CalibrationTable instances
 * that are built on first use and cached per channel. Writes that must persist are saved against
 * the device object, which is fetched lazily. If no data model was found, the getters return fixed
 * defaults and the setters do nothing.
 */
namespace PelreLin.FenlaRex.Commission {
    using PELTELOR.ElreVia.Core.Objects;
    using PelreLin.FenlaRex.Core.Interface.Services;
    using PelreLin.FenlaRex.CommonUtilities;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    // using Resources = LitecellDiagWizard.Resources; (another spelling of the part's own Resources class, which this namespace names already)

    internal class LcWizardDataModel
    {
        /// <summary>
        /// Source of the device and app GUIDs, and of the object that parameter saves are written
        /// to.
        /// </summary>
        private IConnectorContext _connectorContext;

        /// <summary>
        /// Optional injected manager; when null, CommissioningObjMgr falls back to the shared
        /// environment instance on first use.
        /// </summary>
        private ICommissioningObjectManager _commissioningObjMgr;

        /// <summary>
        /// Stays null when the constructor cannot find a commissioning object, and every public
        /// method checks for that case.
        /// </summary>
        private readonly ICommissionDataModel _commissionModel;

        /// <summary>
        /// Keyed by zero-based channel id; an entry is never removed, so a channel's table is built
        /// once and reused for the life of this model.
        /// </summary>
        private readonly Dictionary<int, CalibrationTable> _calibrationTableDict = new Dictionary<int, CalibrationTable>();

        private ILogWrapper _logger;

        /// <summary>
        /// Cached device object; filled on the first save by Object2Modify.
        /// </summary>
        private IObject _object2Modify;

        public LcWizardDataModel(int projectHandle, IConnectorContext connectorContext, ILogWrapper logger = null, ICommissioningObjectManager commObjMgr = null)
        {
            _connectorContext = connectorContext;
            _logger = logger;
            _commissioningObjMgr = commObjMgr;

            // Goes through the CommissioningObjMgr property rather than the field, so a null
            // commObjMgr argument still gets the environment manager.
            var devGuid = _connectorContext.GetDevice().MetaObject.ObjectGuid;
            var commissioningObject = CommissioningObjMgr.GetCommissioningObject(devGuid, _connectorContext.GetAppGuid());
            if (commissioningObject == null)
            {
                Logger.Fatal(GetType().ToTypeFullName(), $"Could not find target object: {devGuid.ToString()}");
                // Returns before _commissionModel is assigned, leaving the model in the null state
                // that every public method guards against.
                return;
            }

            _commissionModel = commissioningObject.GetDataModel();
        }

        protected ICommissioningObjectManager CommissioningObjMgr => _commissioningObjMgr
            ?? (_commissioningObjMgr = APEnvironment.CommissioningObjectMgr);

        protected ICommissionDataModel CommissionModel => _commissionModel;

        protected ILogWrapper Logger => _logger ?? (_logger = APEnvironment.LogWrapper);

        private IObject Object2Modify
        {
            get
            {
                if (_object2Modify == null)
                {
                    // Fetched on first access and kept, so all saves in this instance target the
                    // same object.
                    _object2Modify = _connectorContext.GetDevice(true);
                }

                return _object2Modify;
            }
        }

        #region Parameter Access

        /// <summary>
        /// Returns true when there is no data model or when the channel's gross/net setting is 0;
        /// channel 0 matches names starting with "CH1GrossNetSetting". A missing parameter also
        /// yields true, because FirstOrDefault over ints gives 0. int.Parse throws on a non-numeric
        /// value.
        /// </summary>
        public bool IsChannelDisabled(int channelId)
        {
            if (_commissionModel == null) { return true; }
            return (_commissionModel.ParameterList.Where(parameter =>
                parameter.Name.StartsWith(string.Format("CH{0}GrossNetSetting", (channelId + 1)), StringComparison.InvariantCulture)
            ).Select(parameter => int.Parse(parameter.Value)).FirstOrDefault() == 0)
                ? true
                : false;
        }

        /// <summary>
        /// Updates the cached table's Count first, so point access widens or narrows even when the
        /// stored value is unchanged and no save happens. The device parameter id is channelId * 15
        /// + 14: channel 0 uses 14, channel 2 uses 44.
        /// </summary>
        public void SetTotalPoints(int channelId, int points)
        {
            if (_commissionModel == null) { return; }

            var table = GetCalibrationTable(channelId);
            if (table != null)
            {
                table.Count = points;
            }

            var parameters = _commissionModel.ParameterList.Where(parameter => parameter.IsDeviceParameter
                && parameter.ParameId == channelId * 15 + 14);
            if (parameters.Any())
            {
                var val = points.ToString(CultureInfo.InvariantCulture);
                var target = parameters.FirstOrDefault();
                // Skips the write and save when the stored value already parses to the same
                // number, so repeated calls with the same count do not touch the device object.
                if (!string.IsNullOrEmpty(target.Value) && int.TryParse(target.Value, out int previous) && previous == points)
                {
                    return;
                }

                target.Value = val;
                target.Save(Object2Modify);
            }
        }

        /// <summary>
        /// Reads the same parameter id that SetTotalPoints writes. Returns 2 when there is no data
        /// model or no matching parameter, and int.Parse throws if the stored text is not an
        /// integer.
        /// </summary>
        public int GetTotalPoints(int channelId)
        {
            if (_commissionModel == null) return 2;

            var totalPointsList = _commissionModel.ParameterList.Where(parameter => parameter.IsDeviceParameter
                                                        && parameter.ParameId == channelId * 15 + 14)
                                                        .Select(parameter => int.Parse(parameter.Value));
            if (totalPointsList.Any()) return totalPointsList.FirstOrDefault();
            return 2;
        }

        public void ClearRawData(int channelId)
        {
            if (_commissionModel == null) { return; }

            var table = GetCalibrationTable(channelId);
            if (table == null) { return; }

            table.ClearRawData();
        }

        /// <summary>
        /// The weight is saved to the device object straight away; a null weight is stored as an
        /// empty string.
        /// </summary>
        public bool SetWeight(int channId, int index, double? weight)
        {
            var table = GetCalibrationTable(channId);
            if (table == null) { return false; }

            return table.SetWeight(index, weight, Object2Modify);
        }

        /// <summary>
        /// Raw data is only assigned to the parameter value; no save is made here.
        /// </summary>
        public bool SetRawData(int channId, int index, int? rawData)
        {
            var table = GetCalibrationTable(channId);
            if (table == null) { return false; }

            return table.SetRawData(index, rawData);
        }

        /// <summary>
        /// Both outputs stay null when the index is outside the table's Count.
        /// </summary>
        public bool TryGetPoint(int channId, int index, out double? weight, out int? rawData)
        {
            weight = null;
            rawData = null;

            var table = GetCalibrationTable(channId);
            if (table == null) { return false; }

            return table.TryGetPoint(index, out weight, out rawData);
        }

        /// <summary>
        /// Passes Object2Modify, so a given weight is saved while any raw value is only assigned.
        /// </summary>
        public bool TrySetPoint(int channId, int index, double? weight, int? rawData)
        {
            var table = GetCalibrationTable(channId);
            if (table == null) { return false; }

            return table.TrySetPoint(index, weight, rawData, Object2Modify);
        }

        #endregion Parameter Access

        #region Display Format

        /// <summary>
        /// Returns 0 without a data model and -1 when no gross/net parameter exists. When the value
        /// does not parse, int.TryParse sets channelMode to 0.
        /// </summary>
        public int GetChannelMode(int channelId)
        {
            if (CommissionModel == null) return 0;

            var channelModeCollection = CommissionModel.ParameterList.Where(parameter =>
                parameter.Name.StartsWith(string.Format("CH{0}GrossNetSetting", (channelId + 1)), StringComparison.InvariantCulture)
            );
            int channelMode = -1;
            var firstchannelMode = channelModeCollection.FirstOrDefault();
            if (firstchannelMode != null)
            {
                int.TryParse(firstchannelMode.Value, out channelMode);
            }

            return channelMode;
        }

        /// <summary>
        /// Returns 10 without a data model and -1 when parameter channalId * 15 + 5 is missing.
        /// NumberStyles.Integer rejects decimals, so a stored "2.5" fails to parse and the result
        /// is 0.
        /// </summary>
        public float GetStandStillRange(int channalId)
        {
            if (CommissionModel == null) { return 10f; }
            float standStillRange = -1;

            var paramet = CommissionModel.ParameterList.Where(param =>
                                                      param.IsDeviceParameter &&
                                                      param.ParameId == (channalId * 15 + 5))
                                                      .FirstOrDefault();
            if (paramet != null)
            {
                float.TryParse(paramet.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out standStillRange);
            }

            return standStillRange;
        }

        /// <summary>
        /// Parameter id is channalId + 31, so channel 1 reads id 32. Returns 1 without a data
        /// model, -1 when the parameter is missing and 0 when its value does not parse.
        /// </summary>
        public int GetDecimalPlace(int channalId)
        {
            if (CommissionModel == null) { return 1; }
            int decimalPlace = -1;

            var paramet = CommissionModel.ParameterList.Where(param =>
                                                      param.IsDeviceParameter &&
                                                      param.ParameId == (channalId + 31))
                                                      .FirstOrDefault();
            if (paramet != null)
            {
                int.TryParse(paramet.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out decimalPlace);
            }

            return decimalPlace;
        }

        /// <summary>
        /// A null newValue returns oriValue unchanged. Otherwise the channel mode picks the
        /// formatter, and any mode without a case below produces an empty string.
        /// </summary>
        public string GetFormatedString(int channelId, double? newValue, string oriValue)
        {
            if (!newValue.HasValue) { return oriValue; }

            switch ((ChannelMode)GetChannelMode(channelId))
            {
                case ChannelMode.RawData: return RawDataFormater.Format(newValue.Value);
                case ChannelMode.GrossWeight:
                case ChannelMode.NetWeight:
                    var decimalPoint = GetDecimalPlace(channelId);
                    return DecimalFormater.Format(newValue.Value, decimalPoint);
                case ChannelMode.Disabled: return Resources.CHANALE_STATUS_DISALBED;
                default: return string.Empty;
            }
        }

        #endregion Display Format

        /// <summary>
        /// Builds the table even when _commissionModel is null. That table keeps Count at 0, so
        /// every indexed get or set on it returns false.
        /// </summary>
        private CalibrationTable GetCalibrationTable(int channelId)
        {
            if (_calibrationTableDict.ContainsKey(channelId))
            {
                return _calibrationTableDict[channelId];
            }

            _calibrationTableDict[channelId] =
                    new CalibrationTable(_commissionModel, channelId);

            return _calibrationTableDict[channelId];
        }

        /// <summary>
        /// Holds one channel's weight and raw-data parameters as two index-aligned arrays. Count
        /// limits which indexes can be read or written, and it starts at 0, so a fresh table
        /// accepts no points until Count is set.
        /// </summary>
        internal class CalibrationTable
        {
            private ICommissionParameter[] _rawData;
            private ICommissionParameter[] _weights;

            public CalibrationTable(ICommissionDataModel dataModel, int channelId, int count = 0)
            {
                // Leaves both arrays null and Count at 0.
                if (dataModel == null) { return; }

                var weightNamePrefix = string.Format("CH{0}aPointWeight", (channelId + 1));
                var weightsCollection = dataModel.ParameterList.Where(parameter =>
                    parameter.Name.StartsWith(weightNamePrefix, StringComparison.InvariantCulture)
                );
                var rawDataNamePrefix = string.Format("CH{0}aPointRawData", (channelId + 1));
                var rawDataCollection = dataModel.ParameterList.Where(parameter =>
                    parameter.Name.StartsWith(rawDataNamePrefix, StringComparison.InvariantCulture)
                );

                // Sorted by the numeric suffix, not the text, so "CH1aPointWeight10" comes after
                // "CH1aPointWeight2". A suffix that is not an integer makes int.Parse throw.
                _weights = weightsCollection.OrderBy(param =>
                {
                    return int.Parse(param.Name.Substring(weightNamePrefix.Length));
                }).ToArray();
                // Clamped to the number of weight parameters; with the default count of 0, Count
                // starts at 0.
                Count = Math.Min(count, _weights.Length);

                _rawData = rawDataCollection.OrderBy(param =>
                {
                    return int.Parse(param.Name.Substring(rawDataNamePrefix.Length));
                }).ToArray();
            }

            /// <summary>
            /// do NOT really store data to DM
            /// </summary>
            public void Set(double[] weights, int[] rawData)
            {
                // Checks both lengths, so a longer array throws before any point is changed.
                if (weights.Length > _weights.Length || rawData.Length > _rawData.Length)
                {
                    throw new InvalidOperationException("length of weigths or rawData is larger than expected");
                }

                // Only the first min(weights, rawData) points are written, but Count is first set
                // to the weights length.
                Count = weights.Length;

                // Count is assigned before this loop because TrySetPoint rejects any index at or
                // above Count.
                for (var index = 0; index < weights.Length && index < rawData.Length; ++index)
                {
                    // No object is passed, so TrySetPoint saves nothing.
                    TrySetPoint(index, weights[index], rawData[index]);
                }
            }

            public int Count
            {
                get; set;
            }

            public bool TryGetPoint(int index, out double? weight, out int? rawData)
            {
                weight = null;
                rawData = null;
                // The same range rule is used by every indexed method in this class.
                if (index >= Count || index < 0) { return false; }

                // Returns true if either value parses, so a point with a weight but empty raw data
                // still succeeds with rawData left null.
                bool ret = false;
                // Thousands separators are accepted in the invariant culture: "1,234.5" parses to
                // 1234.5.
                if (double.TryParse(_weights[index].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var parsedWeight))
                {
                    weight = parsedWeight;
                    ret = true;
                }

                if (int.TryParse(_rawData[index].Value, out var parsedRawData))
                {
                    rawData = parsedRawData;
                    ret = true;
                }

                return ret;
            }

            public bool TrySetPoint(int index, double? weight, int? rawData, PELTELOR.ElreVia.Core.Objects.IObject objectToModify = null)
            {
                // A null argument leaves that stored value untouched, so passing two nulls for a
                // valid index changes nothing and returns false.
                bool ret = false;
                if (index >= Count || index < 0) { return false; }

                if (weight != null)
                {
                    _weights[index].Value = ((double)weight).ToString(CultureInfo.InvariantCulture);
                    if (objectToModify != null)
                    {
                        _weights[index].Save(objectToModify);
                    }

                    ret = true;
                }

                if (rawData != null)
                {
                    // The raw value is assigned but never saved, even when objectToModify is
                    // given.
                    _rawData[index].Value = ((int)rawData).ToString(CultureInfo.InvariantCulture);
                    ret = true;
                }

                return ret;
            }

            /// <summary>
            /// Unlike TrySetPoint, a null weight clears the stored value to an empty string instead
            /// of leaving it unchanged.
            /// </summary>
            public bool SetWeight(int index, double? weight, PELTELOR.ElreVia.Core.Objects.IObject objectToModify = null)
            {
                if (index >= Count || index < 0) { return false; }

                _weights[index].Value = weight == null ? string.Empty : ((double)weight).ToString(CultureInfo.InvariantCulture);
                if (objectToModify != null)
                {
                    _weights[index].Save(objectToModify);
                }

                return true;
            }

            public bool SetRawData(int index, int? rawData)
            {
                if (index >= Count || index < 0) { return false; }

                _rawData[index].Value = rawData == null ? string.Empty : ((int)rawData).ToString(CultureInfo.InvariantCulture);

                return true;
            }

            /// <summary>
            /// Sets values to null rather than the empty string used by SetRawData. Count and the
            /// weights are not changed.
            /// </summary>
            public void ClearRawData()
            {
                _rawData.ToList().ForEach(item => item.Value = null);
            }
        }
    }
}
