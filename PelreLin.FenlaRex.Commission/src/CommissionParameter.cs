// Written for this build: one commissioning parameter (read from the configuration and from the legacy files as JSON);
// Load and Save copy its value from or to the device parameter it names.
using System;
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Commission
{
    internal class CommissionParameter : ICommissionParameter
    {
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("connectorId")] public int ConnectorId { get; set; } = -1;
        [JsonProperty("paramId")] public long ParameId { get; set; }
        [JsonProperty("componentPath")] public string ComponentPath { get; set; }
        [JsonProperty("onlineVariablePath")] public string OnlineVariablePath { get; set; }
        [JsonProperty("isDeviceParameter")] public bool IsDeviceParameter { get; set; }
        [JsonProperty("isMonitorVar")] public bool IsMonitorVar { get; set; }
        [JsonProperty("value")] public string Value { get; set; }
        [JsonProperty("dataType")] public string DataType { get; set; }
        [JsonProperty("uploadPath")] public string UploadPath { get; set; }
        [JsonProperty("isUpload")] public bool IsUpload { get; set; }
        [JsonProperty("downloadPath")] public string DownloadPath { get; set; }
        [JsonProperty("isDownload")] public bool IsDownload { get; set; }

        /// <summary>Reads the value of the device parameter; false when the parameter is not a device parameter or not found.</summary>
        public bool Load(IObject targetObj)
        {
            IDataElement element = FindElement(targetObj);
            if (element == null)
            {
                return false;
            }
            Value = element.Value;
            return true;
        }

        /// <summary>Writes the value to the device parameter; false when the parameter is not a device parameter or not found.</summary>
        public bool Save(IObject targetObj)
        {
            IDataElement element = FindElement(targetObj);
            if (element == null || Value == null)
            {
                return false;
            }
            element.Value = Value;
            return true;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>The parameter (by id) of the device or of its connector, then the sub element its component path names.</summary>
        private IDataElement FindElement(IObject targetObj)
        {
            if (!IsDeviceParameter || !(targetObj is IDeviceObject device))
            {
                return null;
            }
            IParameterSet set = device.DeviceParameterSet;
            if (ConnectorId >= 0)
            {
                set = null;
                foreach (IConnector connector in device.Connectors)
                {
                    if (connector.ConnectorId == ConnectorId)
                    {
                        set = connector.HostParameterSet;
                        break;
                    }
                }
            }
            IDataElement element = set?.GetParameter(ParameId);
            if (element != null && !string.IsNullOrEmpty(ComponentPath))
            {
                foreach (string part in ComponentPath.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    element = element.HasSubElements ? element[part] : null;
                    if (element == null)
                    {
                        break;
                    }
                }
            }
            return element;
        }
    }
}
