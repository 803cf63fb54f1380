// Missing code of part 261 (not shipped with it), written for this build: the settings of a step on a device parameter (stored
// under the keys of the device driver 247's parameter steps): the device or connector, which parameter set, the parameter and
// the value.
using System.Globalization;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    public class ParameterTestModel : AbstractPropertyChangeModel
    {
        public const string DEVICE_PATH = "DevicePath";
        public const string IS_DEVICE_PARAMETER = "IsDeviceParameter";
        public const string CONNECTOR_ID = "ConnectorID";
        public const string PARAM_ID = "ParamID";
        public const string SUBELEMENT_ID = "SubElementID";
        public const string VALUE = "Value";

        string _stDevicePath = string.Empty;
        bool _bIsDeviceParameter = true;
        int _nConnectorId;
        string _stParamId = string.Empty;
        string _stSubElementId = string.Empty;
        string _stValue = string.Empty;

        public string DevicePath { get => _stDevicePath; set { _stDevicePath = value ?? string.Empty; NotifyPropertyChanged(nameof(DevicePath)); } }

        /// <summary>A parameter of the device itself; else a host parameter of its connector <see cref="ConnectorID"/>.</summary>
        public bool IsDeviceParameter
        {
            get => _bIsDeviceParameter;
            set { _bIsDeviceParameter = value; NotifyPropertyChanged(nameof(IsDeviceParameter)); NotifyPropertyChanged(nameof(IsHostParameter)); }
        }

        public bool IsHostParameter
        {
            get => !_bIsDeviceParameter;
            set { IsDeviceParameter = !value; }
        }

        public int ConnectorID { get => _nConnectorId; set { _nConnectorId = value; NotifyPropertyChanged(nameof(ConnectorID)); } }

        public string ParamID { get => _stParamId; set { _stParamId = value ?? string.Empty; NotifyPropertyChanged(nameof(ParamID)); } }

        /// <summary>The sub element of the parameter (dotted for deeper levels); empty for the parameter itself.</summary>
        public string SubElementID { get => _stSubElementId; set { _stSubElementId = value ?? string.Empty; NotifyPropertyChanged(nameof(SubElementID)); } }

        public string Value { get => _stValue; set { _stValue = value ?? string.Empty; NotifyPropertyChanged(nameof(Value)); } }

        internal virtual void LoadFrom(TestCaseData data)
        {
            DevicePath = data.ReadString(DEVICE_PATH);
            IsDeviceParameter = data.ReadBool(IS_DEVICE_PARAMETER, true);
            ConnectorID = data.ReadInt(CONNECTOR_ID, 0);
            ParamID = data.ReadString(PARAM_ID);
            SubElementID = data.ReadString(SUBELEMENT_ID);
            Value = data.ReadString(VALUE);
        }

        internal virtual void SaveTo(TestCaseData data)
        {
            data.UpdateString(DEVICE_PATH, DevicePath);
            data.UpdateBool(IS_DEVICE_PARAMETER, IsDeviceParameter);
            data.UpdateString(CONNECTOR_ID, IsDeviceParameter ? null : ConnectorID.ToString(CultureInfo.InvariantCulture));
            data.UpdateString(PARAM_ID, ParamID);
            data.UpdateString(SUBELEMENT_ID, string.IsNullOrEmpty(SubElementID) ? null : SubElementID);
            data.UpdateString(VALUE, Value);
        }
    }
}
