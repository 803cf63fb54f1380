/*
 * Adds a device-type lookup and remote device repository wiring to ParameterService. Initialize
 * runs the base setup, then creates one channel remote device repository for the connector and
 * hands it to both ChannelService and InitChannelService. A subclass therefore has to set both
 * services before calling Initialize. GetDeviceType reads the connector parameter named by
 * DeviceTypeParameterId and matches it against that parameter's enumeration entries, which
 * GetDeviceTypeEnumValues builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;
using PelreLin.FenlaRex.ModbusEditor.Common;
using DeviceType = PelreLin.FenlaRex.ModbusEditor.Channel.DeviceType;

namespace PelreLin.FenlaRex.ModbusEditor.Common.Service
{
    public abstract class MasterSlaveParameterService : ParameterService
    {
        #region Property

        protected abstract long DeviceTypeParameterId { get; }

        public IChannelService ChannelService { get; protected set; }

        public IInitChannelService InitChannelService { get; protected set; }

        #endregion Property

        public override bool Initialize(IConnectorEditorFrame connectorEditorFrame)
        {
            bool b = base.Initialize(connectorEditorFrame);
            if (!b)
            {
                // A null frame stops here, before the connector is read or the repository is
                // created.
                return b;
            }

            IRemoteDevRepository channelRepo = APEnvironment.TryCreateRemoteDeviceRepo(TypeGuidConstants.GUID_MODBUS_CHANNEL_REMOTE_DEVICE_REPO_GUID);
            channelRepo.Init(connectorEditorFrame.GetConnector(this.ConnectorId, false), ChannelConstants.SUPPORT_REMOTE_DEVICE_PARAMETER_IDS);
            this.ChannelService.RemoteDevRepository = channelRepo;
            this.InitChannelService.RemoteDevRepository = channelRepo;
            return b;
        }

        /// <summary>
        /// Returns a default DeviceType when there is no frame, when the parameter text is not an
        /// integer, or when no enumeration entry matches. For example, the text "3" parses to 3,
        /// and the first entry whose DDFValue equals 3 is returned.
        /// </summary>
        public DeviceType GetDeviceType()
        {
            DeviceType devType = new DeviceType();
            if (this.ConnectorEditorFrame == null)
            {
                return devType;
            }
            string strDevType = Utility.GetConnectorParamValue(this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false), this.DeviceTypeParameterId, null);
            int devTypeVal = -1;
            if (!int.TryParse(strDevType, out devTypeVal))
            {
                return devType;
            }

            var deviceTypeEnumValues = GetDeviceTypeEnumValues().Where(item => object.Equals(item.DDFValue, devTypeVal));
            if (deviceTypeEnumValues.Any())
            {
                devType = deviceTypeEnumValues.First();
            }

            return devType;
        }

        private IList<DeviceType> GetDeviceTypeEnumValues()
        {
            var deviceTypes = new List<DeviceType>();
            IEnumerationDataElement xEnumElement = Utility.GetParamEnumDataElement(this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false), DeviceTypeParameterId);
            foreach (IEnumerationValue item in Utility.GetParameterEnumArray(this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false), this.DeviceTypeParameterId))
            {
                // Enumeration values are parsed with int.Parse, so a non-numeric value throws out
                // of GetDeviceType instead of producing a default DeviceType.
                var devTypeValue = int.Parse(xEnumElement.GetValueForEnumeration(item));
                deviceTypes.Add(new DeviceType() { DevType = item.VisibleName, DDFValue = devTypeValue });
            }

            return deviceTypes;
        }
    }
}
