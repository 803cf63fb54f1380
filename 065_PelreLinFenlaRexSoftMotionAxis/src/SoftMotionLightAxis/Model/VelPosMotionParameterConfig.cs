/*
 * Edits four drive timing values, shown as decimal strings and stored as unsigned integers in
 * hundredths in drive SDOs. Slots 0 to 3 of the parallel arrays hold, in order, acceleration
 * begin, deceleration begin, acceleration arrival and deceleration arrival. LoadConfiguration
 * fills the arrays through Utility.LoadFromSDO and turns the raw values into the strings. Each
 * setter keeps the text and converts it back into its value slot. ReleaseDeviceObjectAccess writes
 * the slots to the drive and then reloads.
 */
using System;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.ConfigData;
using System.Globalization;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model
{
    public class VelPosMotionParameterConfig : SMLMotionParameterConfig
    {
        private readonly IConnectorContext _connectorContext;
        private bool _isSDOUpdating;

        /// <summary>
        /// The three arrays are parallel and indexed 0 to 3 as above. The config and value slots
        /// start as nulls, and FormatDoubleValue copes with a null config slot.
        /// </summary>
        private SDOParamConfig[] _sdoParamConfigArray = new SDOParamConfig[4];
        private uint?[] _sdoValueArray = new uint?[4];
        private SDOIdentifier[] _sdoIdentifierArray;

        private string _accBeginTimeStrVal;
        private string _decBeginTimeStrVal;
        private string _accArrivalTimeStrVal;
        private string _decArrivalTimeStrVal;

        /// <summary>
        /// The base class gets a null identifier and binds its ramp-type enumeration through
        /// devObjProvider alone.
        /// </summary>
        public VelPosMotionParameterConfig(IConnectorContext connectorContext, IDeviceObjectProvider devObjProvider, string pageGuid) : base(devObjProvider, null)
        {
            _connectorContext = connectorContext;
            // The SDO identifiers are chosen by page guid from the parent device object, which is
            // read once here.
            _sdoIdentifierArray = ConfigData.ConfigData.Instance.BuildSDOArray(pageGuid, _connectorContext.ParentDevObjProvider.GetDeviceObjectToRead(null, false));
        }

        public void ReleaseDeviceObjectAccess()
        {
            // With no parent provider, nothing is written or reloaded.
            if (_connectorContext.ParentDevObjProvider != null)
            {
                // Writing comes first because LoadConfiguration hands the value slots to
                // Utility.LoadFromSDO and rebuilds the strings from them. Reloading first could
                // replace edited slots before they are written.
                UpdateSDOs();
                LoadConfiguration();
            }
        }

        public void LoadConfiguration()
        {
            Utility.LoadFromSDO(_sdoIdentifierArray, _sdoParamConfigArray, _sdoValueArray, _connectorContext.ParentDevObjProvider, Constants.DRIVE_CONNECTOR_ID);
            LoadOnlySDOValueToField();
        }

        private void LoadOnlySDOValueToField()
        {
            // Raw values are hundredths, so 250 becomes "2.5" in the invariant culture. An empty
            // slot leaves the string null.
            _accBeginTimeStrVal = _sdoValueArray[0].HasValue ? (Convert.ToDouble(_sdoValueArray[0], System.Globalization.CultureInfo.InvariantCulture) / 100.0).ToString(System.Globalization.CultureInfo.InvariantCulture) : null;

            _decBeginTimeStrVal = _sdoValueArray[1].HasValue ? (Convert.ToDouble(_sdoValueArray[1], System.Globalization.CultureInfo.InvariantCulture) / 100.0).ToString(System.Globalization.CultureInfo.InvariantCulture) : null;

            _accArrivalTimeStrVal = _sdoValueArray[2].HasValue ? (Convert.ToDouble(_sdoValueArray[2], System.Globalization.CultureInfo.InvariantCulture) / 100.0).ToString(System.Globalization.CultureInfo.InvariantCulture) : null;

            _decArrivalTimeStrVal = _sdoValueArray[3].HasValue ? (Convert.ToDouble(_sdoValueArray[3], System.Globalization.CultureInfo.InvariantCulture) / 100.0).ToString(System.Globalization.CultureInfo.InvariantCulture) : null;
        }

        private uint? FormatDoubleValue(string value, SDOParamConfig sdoParamConfig)
        {
            uint? tmpValue;
            // Parsing uses the invariant culture, the same as when showing the
            // value.
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var num))
            {
                // Accepts 0 to 25 inclusive. Anything outside that range, or unparsable text,
                // keeps the current SDO value of the slot, or null when its config is missing.
                if (num < 0 || num > 25)
                {
                    tmpValue = sdoParamConfig?.SDOValue;
                }
                else
                {
                    // Scaled to hundredths and rounded by Convert.ToUInt16: "2.5" gives 250,
                    // "1.234" gives 123, and 25 gives the largest value, 2500.
                    tmpValue = (uint)Convert.ToUInt16(num * 100);
                }
            }
            else
            {
                tmpValue = sdoParamConfig?.SDOValue;
            }

            return tmpValue;
        }

        public string AccBeginTime
        {
            get
            {
                return _accBeginTimeStrVal;
            }
            set
            {
                // Null is ignored, and an unchanged string is neither reconverted nor passed to
                // ForceProjectDirty. The same pattern holds for the other three setters.
                if (value != null)
                {
                    if (_accBeginTimeStrVal != value)
                    {
                        _accBeginTimeStrVal = value;
                        ForceProjectDirty();
                        // Only the slot changes here; nothing reaches the drive until UpdateSDOs
                        // runs from ReleaseDeviceObjectAccess.
                        _sdoValueArray[0] = FormatDoubleValue(value, _sdoParamConfigArray[0]);
                    }
                }
            }
        }

        public string DecBeginTime
        {
            get
            {
                return _decBeginTimeStrVal;
            }
            set
            {
                if (value != null)
                {
                    if (_decBeginTimeStrVal != value)
                    {
                        _decBeginTimeStrVal = value;
                        ForceProjectDirty();
                        _sdoValueArray[1] = FormatDoubleValue(value, _sdoParamConfigArray[1]);

                    }
                }
            }
        }

        public string AccArrivalTime
        {
            get
            {
                return _accArrivalTimeStrVal;
            }
            set
            {
                if (value != null)
                {
                    if (_accArrivalTimeStrVal != value)
                    {
                        _accArrivalTimeStrVal = value;
                        ForceProjectDirty();
                        _sdoValueArray[2] = FormatDoubleValue(value, _sdoParamConfigArray[2]);
                    }
                }
            }
        }

        public string DecArrivalTime
        {
            get
            {
                return _decArrivalTimeStrVal;
            }
            set
            {
                if (value != null)
                {
                    if (_decArrivalTimeStrVal != value)
                    {
                        _decArrivalTimeStrVal = value;
                        ForceProjectDirty();
                        _sdoValueArray[3] = FormatDoubleValue(value, _sdoParamConfigArray[3]);
                    }
                }
            }
        }

        private void UpdateSDOs()
        {
            // The flag skips a nested call made while a write is in progress, and the finally
            // block clears it even when the write throws.
            if (!_isSDOUpdating)
            {
                _isSDOUpdating = true;
                try
                {
                    Utility.UpdateSDO(_sdoIdentifierArray, _sdoParamConfigArray, _sdoValueArray, _connectorContext.ParentDevObjProvider, Constants.DRIVE_CONNECTOR_ID);
                }
                finally
                {
                    _isSDOUpdating = false;
                }
            }
        }

        private void ForceProjectDirty()
        {
            // Requests the device through the connector context with true; each setter calls this
            // before changing its slot.
            _connectorContext.GetDevice(true);
        }
    }
}
