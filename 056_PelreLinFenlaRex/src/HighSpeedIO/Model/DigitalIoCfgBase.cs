/*
 * Base for digital-I/O configuration objects that find their device object either through a
 * connector context or through a device-object GUID resolved by the high-speed I/O configuration.
 * The class implements IDeviceObjectProvider itself and points DeviceObjectProvider at itself, so
 * the read and modify getters resolve nodes through its own GetNode, which forwards to the
 * high-speed I/O configuration. It also holds the interrupt, filter, polarity, DO-select and DI
 * function-type setting lists, plus a static Match test for whether a device and connector belong
 * to this kind of configuration.
 */
using System;
using PelreLin.FenlaRex.HighSpeedIO;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public abstract partial class DigitalIoCfgBase : IDigitalIOConfig, IDeviceObjectProvider
    {
        public static readonly int DIO_CONNECTOR_ID;
        /// <summary>
        /// Must also implement IDeviceObjectProvider: ProjectHandle and GetNode cast to it and
        /// would throw InvalidCastException otherwise.
        /// </summary>
        protected readonly IHighSpeedIOConfig _highSpeedIoConfig;
        protected IConnectorContext _connectorContext;
        protected Guid _guid;

        protected DigitalIoCfgBase(IConnectorContext connectorContext, IHighSpeedIOConfig highSpeedIoConfig)
        {
            _connectorContext = connectorContext;
            _highSpeedIoConfig = highSpeedIoConfig;
            DeviceObjectProvider = this;
        }

        /// <summary>
        /// Leaves _connectorContext null, which makes both device-object getters fall back to
        /// looking up the node by this GUID.
        /// </summary>
        protected DigitalIoCfgBase(Guid dioDeviceObjGuid, IHighSpeedIOConfig highSpeedIoConfig)
        {
            _connectorContext = null;
            _guid = dioDeviceObjGuid;
            _highSpeedIoConfig = highSpeedIoConfig;
            DeviceObjectProvider = this;
        }

        public int ProjectHandle
        {
            get { return ((IDeviceObjectProvider)_highSpeedIoConfig).ProjectHandle; }
        }

        public IPSNode GetNode(Guid objectGuid)
        {
            return ((IDeviceObjectProvider)_highSpeedIoConfig).GetNode(objectGuid);
        }

        public IDeviceObjectProvider DeviceObjectProvider { get; set; }

        public IList<IInterruptConfig> InterruptSettings { get; set; }

        public IList<IFilterConfig> FilterSettings { get; set; }

        public IList<IPolarityConfig> PolaritySettings { get; set; }

        public IList<IDOSelectConfig> DOSelectSettings { get; set; }

        public IList<IDIFuncTypeConfig> DIFuncTypeSettings { get; set; }

        public virtual IDeviceObject GetDeviceObjectToRead(string identifier, bool refresh)
        {
            // The identifier and refresh arguments are not used; a connector context, when one was
            // given, always takes precedence over the GUID lookup.
            if (_connectorContext != null)
            {
                return _connectorContext.GetDevice(false);
            }

            return DeviceObjectProvider.GetNode(_guid).GetObject(false) as IDeviceObject;
        }

        public virtual IDeviceObject GetDeviceObjectToModify(string identifier)
        {
            if (_connectorContext != null)
            {
                return _connectorContext.GetDevice(true);
            }

            return DeviceObjectProvider.GetNode(_guid).GetObject(true) as IDeviceObject;
        }

        /// <summary>
        /// No-op: device objects obtained here are neither released nor committed.
        /// </summary>
        public void Release(string identifier, bool bCommit)
        {
        }

        public virtual void ReleaseAll(bool bCommit)
        {
        } 

        public virtual bool LoadConfiguration()
        {
            return true;
        }

        public static bool Match(IDeviceObject deviceObject, IConnector connector)
        {
            if (deviceObject == null || connector == null)
            {
                return false;
            }

            IModuleIdentification idDevice = (deviceObject as IDeviceObject5).DeviceIdentificationNoSimulation as IModuleIdentification;
            if (idDevice == null)
            {
                return false;
            }

            // True only for a child connector whose id equals DIO_CONNECTOR_ID and whose module
            // identification is digital I/O.
            return connector.ConnectorRole == ConnectorRole.Child && connector.ConnectorId == DIO_CONNECTOR_ID && Utilities.IsDigitalIo(idDevice);
        }

        public bool IsToModify()
        {
            return false;
        }

        public virtual IList<long> ParameterIdList { get; }

        public virtual void UpdateConfigurableComponent(long parameterId, string identifier, object value)
        {
        }

        public virtual void UpdateParameter(long parameterId, object value)
        {
        }
    }
}
