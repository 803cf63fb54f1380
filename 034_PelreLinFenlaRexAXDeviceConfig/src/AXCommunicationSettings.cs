/*
 * Serves as the base for controller-specific communication settings. The constructor stores the
 * device object and any injected helpers, then asks the factory singleton for the PLC IP settings
 * helper that subclasses use to read per-port IP data. Each helper property returns the injected
 * instance when one was given and otherwise falls back to the matching APEnvironment member.
 * Subclasses supply GetIpSettings. The gateway and online address lookups work only when the
 * device's communication settings implement ICommunicationSettings6.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal abstract class AXCommunicationSettings : ICommunicationSettings
    {
        private IProjectStructureHelper _psHelper;
        private IDeviceObjectHelper _deviceObjectHelper;
        private IDataElementHelper _dataElementHelper;

        /// <summary>
        /// This is assigned only in the constructor. The as cast leaves it null when the factory
        /// returns a helper of another type, and subclasses then see a null IPSettingsHelper.
        /// </summary>
        private readonly PLCIPSettingsHelper _ipSettingsHelper;
        private PELTELOR.ElreVia.Core.Online.IOnlineManager14 _onlineMgr;

        public abstract IDictionary<string, IpSettings> GetIpSettings();

        protected AXCommunicationSettings(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject,
            PELTELOR.ElreVia.Core.Online.IOnlineManager14 onlineMgr = null,
            IProjectStructureHelper psHelper = null,
            IDeviceObjectHelper deviceObjHelper = null,
            IDataElementHelper elementHelper = null)
        {
            this.DeviceObject = deviceObject;
            this._psHelper = psHelper;
            this._deviceObjectHelper = deviceObjHelper;
            this._dataElementHelper = elementHelper;
            this._onlineMgr = onlineMgr;
            this._ipSettingsHelper =
                PLCIPSettingsHelperFactory.Instance.GetPLCIPSettingsHelper(deviceObject) as PLCIPSettingsHelper;
        }

        /// <summary>
        /// Returns false with a null gateway when the settings are not ICommunicationSettings6.
        /// Otherwise OnlineMgr looks up the gateway by the stored gateway value, and the result is
        /// true only if that lookup finds one.
        /// </summary>
        public virtual bool GetGateway(out PELTELOR.ElreVia.Core.Online.IGateway gateway)
        {
            gateway = null;
            if (!(this.DeviceObject.CommunicationSettings is
                PELTELOR.ElreVia.DeviceObject.ICommunicationSettings6 commSettings)) return false;
            gateway = this.OnlineMgr.GetGateway(commSettings.Gateway);
            return gateway != null;
        }

        public virtual bool GetOnlineDeviceAddress(out PELTELOR.ElreVia.Core.Online.IDeviceAddress deviceAddr)
        {
            deviceAddr = null;
            // A null device object yields false and a null address.
            if (this.DeviceObject == null) return false;
            if (!(this.DeviceObject.CommunicationSettings is
                PELTELOR.ElreVia.DeviceObject.ICommunicationSettings6 commSettings)) return false;
            deviceAddr = commSettings.Address;
            return deviceAddr != null;
        }

        protected virtual IProjectStructureHelper PSHelper
        {
            get
            {
                // An injected helper takes precedence. The fallback is read again on every access
                // and is not cached.
                return this._psHelper != null ? this._psHelper : APEnvironment.PSHelper;
            }
            set => this._psHelper = value;
        }

        protected virtual IDeviceObjectHelper DeviceObjectHelper
        {
            get
            {
                return this._deviceObjectHelper != null
                    ? this._deviceObjectHelper
                    : APEnvironment.DeviceObjectHelper;
            }
            set => this._deviceObjectHelper = value;
        }

        protected virtual IDataElementHelper DataElementHelper
        {
            get
            {
                return this._dataElementHelper != null ? this._dataElementHelper : APEnvironment.DataElementHelper;
            }
            set => this._dataElementHelper = value;
        }

        protected PLCIPSettingsHelper IPSettingsHelper => this._ipSettingsHelper;

        protected PELTELOR.ElreVia.Core.Online.IOnlineManager14 OnlineMgr
        {
            // Follows the same rule: the injected manager wins, otherwise APEnvironment.OnlineMgr
            // is read on each access.
            get { return this._onlineMgr != null ? this._onlineMgr : APEnvironment.OnlineMgr; }
            set => this._onlineMgr = value;
        }

        /// <summary>
        /// The setter is private, and only the constructor assigns the device object.
        /// </summary>
        protected PELTELOR.ElreVia.DeviceObject.IDeviceObject DeviceObject { get; private set; }
    }
}
