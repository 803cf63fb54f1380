// Missing code of part 261 (not shipped with it), written for this build: the settings of the step ConfigureGateway (stored
// under the keys of the device driver 247's ConfigureGateway; its gateway driver item and parameter list are used).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestDriverDevices;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    public class ConfigureGatewayModel : AbstractPropertyChangeModel
    {
        public const string GATEWAY_NAME = "GatewayName";
        public const string DRIVER_GUID = "DriverGuid";
        public const string AUTO_CREATE = "AutoCreate";
        public const string PARAMETER_X = "Param_";

        string _stGatewayName = string.Empty;
        GatewayDriverItem _driver;
        bool _bAutoCreate = true;

        public string GatewayName
        {
            get => _stGatewayName;
            set { _stGatewayName = value ?? string.Empty; NotifyPropertyChanged(nameof(GatewayName)); }
        }

        /// <summary>The driver the gateway is reached through; choosing another one lists its parameters (values of the same type are kept).</summary>
        public GatewayDriverItem GatewayDriver
        {
            get => _driver;
            set
            {
                if (value != null && value.Driver != null && (_driver == null || _driver.DriverGuidAsString != value.DriverGuidAsString))
                    GatewayParams.RefillAndUseExistingValues(value.Driver);
                _driver = value;
                NotifyPropertyChanged(nameof(GatewayDriver));
            }
        }

        /// <summary>Whether the step creates the gateway when none has the name.</summary>
        public bool AutoCreate
        {
            get => _bAutoCreate;
            set { _bAutoCreate = value; NotifyPropertyChanged(nameof(AutoCreate)); }
        }

        public GatewayParameters GatewayParams { get; } = new GatewayParameters();

        internal void Load(TestCaseData data)
        {
            GatewayName = data.ReadString(GATEWAY_NAME);
            _driver = data.Exists(DRIVER_GUID) ? new GatewayDriverItem(data.ReadString(DRIVER_GUID)) : null;
            AutoCreate = data.ReadBool(AUTO_CREATE, true);
            GatewayParams.Clear();
            foreach (string stName in ParameterNames(data))
            {
                long lId;
                if (long.TryParse(stName.Substring(PARAMETER_X.Length), out lId))
                    GatewayParams.Add(new GatewayParameter(lId, data.ReadString(stName), GatewayParams));
            }
            NotifyPropertyChanged(nameof(GatewayDriver));
        }

        internal void Save(TestCaseData data)
        {
            data.UpdateString(GATEWAY_NAME, GatewayName);
            data.UpdateString(DRIVER_GUID, _driver == null ? null : _driver.DriverGuidAsString);
            data.UpdateBool(AUTO_CREATE, AutoCreate);
            foreach (string stName in ParameterNames(data))
                data.Remove(stName);
            foreach (GatewayParameter parameter in GatewayParams)
                data.UpdateString(PARAMETER_X + parameter.Id, parameter.GetConfiguration());
        }

        /// <summary>Takes name, driver and parameters of a configured gateway.</summary>
        internal void SetDataFromGateway(IGateway gateway)
        {
            if (gateway == null)
                return;
            GatewayName = gateway.Name;
            _driver = gateway.Driver != null ? new GatewayDriverItem(gateway.Driver) : new GatewayDriverItem(gateway.DriverGuid.ToString());
            GatewayParams.Refill(gateway);
            NotifyPropertyChanged(nameof(GatewayDriver));
        }

        static List<string> ParameterNames(TestCaseData data)
        {
            var names = new List<string>();
            foreach (PELTELOR.ElreVia.TestManager.Storage.ITestActionConfigurationEntry entry in data.Action.Configuration)
            {
                if (entry.Name.StartsWith(PARAMETER_X, StringComparison.Ordinal))
                    names.Add(entry.Name);
            }
            return names;
        }
    }
}
