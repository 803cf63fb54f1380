/*
 * Models a device with a table of ports keyed by port id, where each port may hold a connection
 * and, for a fieldbus it does not carry itself, may offer an overlap port through GetOverlapPort.
 * Connections are always stored on the original port in _ports and mirrored onto the overlap port
 * by SetPortConnection, while GetPorts, GetPort and GetInUsePorts show the overlap port wherever
 * the connection's bus differs from the port's own. The port table is built from the device
 * property in the repository. UpdateDevice rebuilds that table for a new identification and then
 * moves the existing connections onto free ports in the new table. Equality and hashing depend
 * only on the instance id.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.CommonUtilities.Utility;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using IDeviceIdentification = PELTELOR.ElreVia.Core.Device.IDeviceIdentification;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.Core.Devices
{
    [StorageVersion("1.0.0.1")]
    [TypeGuid("{A12981A4-F65D-4C4D-974D-D8387FD58F81}")]
    public class DeviceBase : GenericObject2, IDevice
    {
        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("Id")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected IDiaDeviceIdentification _id;

        /// <summary>
        /// The setter stores a clone, so later changes to the caller's object do not reach this
        /// device; null is stored as null.
        /// </summary>
        public IDiaDeviceIdentification Id
        {
            get { return _id; }
            set { _id = (value != null) ? value.Clone() : null; }
        }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("Annotation")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string Annotation { get; set; }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("InstanceId")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected Guid _instanceId;
        /// <summary>
        /// The setter also writes the new id into the DeviceId of every connection on an original
        /// port, so connections stay tied to this instance.
        /// </summary>
        public Guid InstanceId
        {
            get { return _instanceId; }
            set
            {
                _instanceId = value;
                UpdateInstanceId(_instanceId);
            }
        }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("Position")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int Position { get; set; }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("DisplayName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string DisplayName { get; set; }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("SupportFunctionCard")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public bool SupportFunctionCard { get; set; }

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("Ports")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected Dictionary<int, IPort> _ports; // Dictionary <PortId, port>

        [StorageVersion("1.0.0.1")]
        [DefaultSerialization("ParentId")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public Guid ParentId { get; set; }

        /// <summary>
        /// Built fresh on each read from the original ports only, so a connection mirrored onto an
        /// overlap port appears once; unconnected ports add nothing.
        /// </summary>
        public List<IConnection> Connections
        {
            get
            {
                var result = new List<IConnection>();
                foreach (var port in _ports.Values)
                {
                    if (port.Connection != null)
                    {
                        result.Add(port.Connection);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Returns a new list of the stored ports without overlap substitution, so a caller can
        /// keep it after _ports is replaced.
        /// </summary>
        public List<IPort> OriginalPorts
        {
            get { return _ports.Values.ToList(); }
        }

        public DeviceBase()
        {
            _id = new DiaDeviceIdentification();
            _ports = new Dictionary<int, IPort>();
        }

        // do not call Id setter
        public DeviceBase(IDiaDeviceIdentification id)
        {
            // The clone is stored, but the repository lookups below receive the caller's id.
            _id = (id != null) ? id.Clone() : null;
            _ports = new Dictionary<int, IPort>();

            IDiaDeviceProperty deviceProperty;
            // Ports come only from the device property. A device found only in the ELREVIA
            // repository ends up with no ports.
            if (DeviceRepo.GetDeviceProperty(id, out deviceProperty))
            {
                SetDisplayName(deviceProperty.DefaultInstanceName);
                Annotation = deviceProperty.DeviceName;
                UpdateDevicePorts(deviceProperty);
            }
            else
            {
                var device = APEnvironment.ElreViaDevRepo.GetDevice(id);
                if (device != null)
                {
                    var di = device.DeviceInfo as IDeviceInfo5;
                    SetDisplayName(di.DefaultInstanceName ?? string.Empty);
                    Annotation = di.Name;
                }
                else
                {
                    // When neither repository knows the id, the device keeps an empty port table
                    // and empty names.
                    Annotation = DisplayName = string.Empty;
                }
            }

            // Goes through the setter, which rewrites the DeviceId of any connection already on
            // the new ports.
            InstanceId = Guid.NewGuid();
            Position = 0;
        }

        /// <summary>
        /// Copies another device; the copy refers to the same connection objects as src, because
        /// AddConnection does not clone them.
        /// </summary>
        public DeviceBase(IDevice src)
        {
            
            if (src == null) throw new ArgumentNullException("src");

            _ports = new Dictionary<int, IPort>();
            // src.GetPorts() is the display view, so a connected port seen through its overlap
            // port is copied as that overlap port under its own PortId.
            foreach (var port in src.GetPorts())
            {
                _ports.Add(port.PortId, port.Clone());
            }

            // Connections are attached after the ports exist, because AddConnection ignores a
            // connection whose PortId is not in _ports.
            foreach (var connection in src.Connections)
            {
                AddConnection(connection);
            }

            _id = src.Id.Clone();
            Annotation = src.Annotation;
            // The field is set directly, so the setter does not rewrite the DeviceId of the copied
            // connections.
            _instanceId = src.InstanceId;
            Position = src.Position;
            DisplayName = src.DisplayName;
            ParentId = src.ParentId;
        }

        public IDevice Clone()
        {
            // MemberwiseClone is shallow, so the clone shares _ports, _id and every port and
            // connection with this device.
            return MemberwiseClone() as DeviceBase;
        }

        public virtual void Cleanup() { }
        /// <summary>
        /// get connection by portId
        /// </summary>
        /// <param name="portId"></param>
        /// <returns></returns>
        public IConnection GetConnection(int portId)
        {
            IPort port;
            // TryGetValue leaves port null for an unknown id, so an unknown id and an unconnected
            // port both give null.
            _ports.TryGetValue(portId, out port);
            if (port == null)
            {
                return null;
            }
            return port.Connection;
        }

        /// <summary>
        /// Add Connection
        /// </summary>
        /// <param name="connection"></param>
        public void AddConnection(IConnection connection)
        {
            if (connection == null)
            {
                return;
            }
            // A connection whose PortId is not in the table is dropped silently.
            if (_ports.ContainsKey(connection.PortId))
            {
                var port = _ports[connection.PortId];
                SetPortConnection(port, connection.FieldbusType, connection);
            }
        }

        private void SetPortConnection(IPort port, FBusType busType, IConnection connection)
        {
            port.Connection = connection;
            IPort overlapPort;
            // The overlap port only gets the connection when the port's own fieldbus mask lacks
            // busType and an overlap port exists for it.
            if (TryGetOverlapPort(port, busType, out overlapPort))
            {
                overlapPort.Connection = connection;
            }
        }

        /// <summary>
        /// Delete Connection
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public bool RemoveConnection(IConnection connection)
        {
            if (connection == null)
            {
                return false;
            }
            IPort port;
            _ports.TryGetValue(connection.PortId, out port);
            if (port == null)
            {
                return false;
            }
            // Clears both the original port and, when one applies, its overlap port for the
            // connection's bus; the connection object itself is left as it is.
            SetPortConnection(port, connection.FieldbusType, null);
            return true;
        }

        /// <summary>
        /// get all port for display
        /// node: for connection show overlap port, but not include origianl port
        /// </summary>
        /// <returns></returns>
        public List<IPort> GetPorts()
        {
            var list = new List<IPort>();
            foreach (var port in _ports.Values)
            {
                // A port is shown as itself when it is free or carries its connection on its own
                // bus; otherwise its overlap port for that bus is shown, and a port without one is
                // left out.
                if (port.Connection == null || (port.Fieldbus & port.Connection.FieldbusType) != 0)
                {
                    list.Add(port);
                }
                else
                {
                    var overlapPort = port.GetOverlapPort(port.Connection.FieldbusType);
                    if (overlapPort != null)
                    {
                        list.Add(overlapPort);
                    }
                }
            }
            return list;
        }

        public List<IPort> GetInUsePorts(FBusType busType)
        {
            var list = new List<IPort>();
            foreach (var port in _ports.Values)
            {
                if (port.Connection == null)
                {
                    continue;
                }

                // A connected port whose own mask includes busType is listed whatever bus its
                // connection uses; an overlap port is listed only when the connection's bus equals
                // busType exactly.
                if ((port.Fieldbus & busType) != 0)
                {
                    list.Add(port);
                } 
                else
                {
                    var overlapPort = port.GetOverlapPort(busType);
                    if (overlapPort != null && port.Connection.FieldbusType == busType)
                    {
                        list.Add(overlapPort);
                    }
                }
            }
            return list;
        }

        protected IPort GetOriginalPort(int portId)
        {
            IPort port;
            _ports.TryGetValue(portId, out port);
            return port;
        }

        public IPort GetPort(int portId)
        {
            IPort port = GetOriginalPort(portId);
            if (port == null)
            {
                return null;
            }
            // Same choice as GetPorts: a port carrying a connection on another bus is returned as
            // its overlap port, which may be null.
            if (port.Connection == null || (port.Fieldbus & port.Connection.FieldbusType) != 0)
            {
                return port;
            }
            return port.GetOverlapPort(port.Connection.FieldbusType);
        }

        public IPort GetPort(int portId, FBusType busType)
        {
            IPort port = GetOriginalPort(portId);
            if (port == null)
            {
                return null;
            }
            // For a bus outside the port's own mask the overlap port is returned, and it is null
            // when none exists.
            if ((port.Fieldbus & busType) == 0)
            {
                return port.GetOverlapPort(busType);
            }
            return port;
        }

        private static bool TryGetOverlapPort(IPort port, FBusType busType, out IPort overlapPort)
        {
            overlapPort = null;
            // A port that carries busType itself needs no overlap port, so this returns false even
            // though GetOverlapPort is never asked.
            if ((port.Fieldbus & busType) != 0)
            {
                return false;
            }
            overlapPort = port.GetOverlapPort(busType);
            return overlapPort != null;
        }

        public bool IsOverlapPort(int portId, FBusType busType)
        {
            IPort port = GetOriginalPort(portId);
            return port != null && IsOverlapPort(port, busType);
        }

        private static bool IsOverlapPort(IPort port, FBusType busType)
        {
            IPort overlapPort;
            return TryGetOverlapPort(port, busType, out overlapPort);
        }

        public void AddPort(IPort port)
        {
            if (port == null)
            {
                return;
            }
            // Dictionary.Add throws ArgumentException when a port with the same PortId is already
            // stored.
            _ports.Add(port.PortId, port);
        }

        public bool RemovePort(IPort port)
        {
            // Gives false for a null port or an unknown id instead of throwing.
            return (port != null && _ports.ContainsKey(port.PortId) && _ports.Remove(port.PortId));
        }

        public bool RemovePort(int portId)
        {
            return (_ports.ContainsKey(portId) && _ports.Remove(portId));
        }

        public bool IsPortInUse(int portId)
        {
            IPort port;
            _ports.TryGetValue(portId, out port);
            return port != null && port.Connection != null;
        }

        public void SetDisplayName(string name)
        {
            DisplayName = name;
        }

        protected void UpdateInstanceId(Guid newId)
        {
            foreach (var port in _ports.Values)
            {
                if (port.Connection != null)
                {
                    port.Connection.DeviceId = newId;
                }
            }
        }

        /// <summary>
        /// Compensate funcion: for alcad file, the device description's port list may be different with IPort list
        /// especial for coupler device
        /// 
        /// When id is changed, should keep original port and update datas connect the original port
        /// </summary>
        /// <param name="id"></param>
        public virtual void UpdateDevice(IDiaDeviceIdentification id)
        {
            _id = (id != null) ? id.Clone() : null;

            // The old port list must be taken before UpdateDevicePorts replaces _ports, because it
            // is the only source of the connections to carry over.
            var oldPortList = OriginalPorts;
            // If the repository has no property for id, _ports becomes empty and every old
            // connection is dropped, since no free port can be found.
            UpdateDevicePorts(id);

            UpdatePortConnections(oldPortList);
        }

        public IPort GetUnusedPort(FBusType fbType)
        {
            // Once the EtherCAT limit of an AX8Basic device is reached, no port is offered at all.
            if (IsExceedECATMaxUnderAX8Basic(fbType)) return null;

            // Ports that carry fbType themselves are tried first; only when none is free does the
            // second loop fall back to the overlap port of a free port.
            foreach (var port in _ports.Values)
            {
                if ((port.Fieldbus & fbType) != 0 && port.Connection == null)
                {
                    return port;
                }
            }

            foreach (var port in _ports.Values)
            {
                if (port.Connection != null)
                {
                    continue;
                }
                var overlapPort = port.GetOverlapPort(fbType);
                if (overlapPort != null)
                {
                    return overlapPort;
                }
            }

            return null;
        }

        private void UpdatePortConnections(List<IPort> oldPortList)
        {
            // Connections on a port's own bus are placed first, so they get the first pick of free
            // ports before connections that were held through overlap ports.
            foreach (var port in oldPortList.Where(port => port.Connection != null && !IsOverlapPort(port, port.Connection.FieldbusType)))
            {
                UpdatePort(port, port.Connection);
            }

            foreach (var port in oldPortList.Where(port => port.Connection != null && IsOverlapPort(port, port.Connection.FieldbusType)))
            {
                // For these the overlap port stands in as the old port, so its PortId, IP address
                // and station data are what get carried over.
                UpdatePort(port.GetOverlapPort(port.Connection.FieldbusType), port.Connection);
            }
        }

        private IPort TryGetUnusedPort(int portId, FBusType fbType)
        {
            if (IsExceedECATMaxUnderAX8Basic(fbType)) return null;

            // When the old port id is already taken in the new table, any free port for the bus is
            // used instead.
            if (IsPortInUse(portId))
            {
                return GetUnusedPort(fbType);
            }

            // GetPort may give the port itself or its overlap port for fbType; when it gives null,
            // the search falls back to any free port.
            var unusedPort = GetPort(portId, fbType);
            return unusedPort ?? GetUnusedPort(fbType);
        }

        private bool IsExceedECATMaxUnderAX8Basic(FBusType fbType)
        {
            var deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(this.InstanceId);
            if (fbType == FBusType.EtherCAT)
            {
                if (deviceObject is IDeviceObject5 deviceObject5)
                {
                    if (APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObject, DeviceTypeConstants.AX8Basic_DEVICE_SERIES))
                    {
                        var inUsePorts = GetInUsePorts(fbType);
                        // The limit comes from the custom setting "ethercat". If it is missing or
                        // not an integer, TryParse fails and no limit applies. For example, with a
                        // value of 2 and two EtherCAT ports already in use, 2 >= 2 gives true.
                        if (int.TryParse(new CustomSettings(deviceObject5.DeviceInfo.Custom).GetSettingValue("ethercat", null), out int portsCount)
                            && inUsePorts.Count >= portsCount)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private void UpdatePort(IPort oldPort, IConnection connection)
        {
            if (oldPort == null || connection == null)
            {
                return;
            }
            IPort port = TryGetUnusedPort(oldPort.PortId, connection.FieldbusType);
            if (port != null)
            {
                // The chosen port may be an overlap port, so the connection is set through the
                // original port that has the same id, and SetPortConnection mirrors it onto the
                // overlap port.
                var originalPort = GetOriginalPort(port.PortId);
                SetPortConnection(originalPort, connection.FieldbusType, connection);
                // The connection is given the new port's id, and its fieldbus type is set to the
                // chosen port's mask so that later lookups match the port.
                connection.PortId = port.PortId;
                (connection as Connection).SetFieldbusType(port.Fieldbus);

                // The address and station data are written onto the chosen port object, which may
                // be the overlap port and not the stored original.
                port.IPAddress = oldPort.IPAddress;
                port.StationInfo = oldPort.StationInfo;
                port.StationSubInfo = oldPort.StationSubInfo;
            }
        }

        protected void UpdateDevicePorts(IDeviceIdentification id)
        {
            IDiaDeviceProperty deviceProperty;

            if (DeviceRepo.GetDeviceProperty(id, out deviceProperty))
            {
                UpdateDevicePorts(deviceProperty);
            }
            else
            {
                // With no property found, the device ends up with no ports rather than keeping the
                // old ones.
                _ports = new Dictionary<int, IPort>();
            }
        }

        protected void UpdateDevicePorts(IDiaSharedDeviceProperty deviceProperty)
        {
            // A null property leaves the current port table untouched.
            if (deviceProperty == null) return;

            var newPortList = new Dictionary<int, IPort>();
            foreach (var port in deviceProperty.PortList)
            {
                // Ports of type Unknown are skipped. A repeated PortId in PortList makes Add throw
                // before _ports is replaced.
                if (port.Type != PortType.Unknown)
                {
                    newPortList.Add(port.PortId, port.Clone());//clone; because portlist is shared
                }
            }

            _ports = newPortList;
        }

        public override bool Equals(object obj)
        {
            // Two devices are equal when their instance ids match, whatever their type, ports or
            // identification.
            return (obj is IDevice) && (_instanceId == (obj as IDevice).InstanceId);
        }

        public override int GetHashCode()
        {
            return InstanceId.GetHashCode();
        }

        public virtual IDevice FindDevice(Guid objectGuid)
        {
            // Checks only this device's own instance id; it returns null on a mismatch.
            if (InstanceId != objectGuid)
            {
                return null;
            }

            return this;
        }

        /// <summary>
        /// Virtual, so a derived type can supply another repository; both the constructor and
        /// UpdateDevicePorts read the device property through it.
        /// </summary>
        protected virtual IDiaDeviceRepository2 DeviceRepo
        {
            get => APEnvironment.DiaDeviceRepo;
        }
    }
}
