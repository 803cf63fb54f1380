/*
 * Checks that no two listening device bindings in the primary project use the same protocol and
 * port under the same Ethernet connector, and logs a compilation error for each clash. The binding
 * types registered with IStoreListenDeviceBinding are loaded through a DeviceAdapter. Each listen
 * port is then keyed by the connector found by walking up from its device through parent objects.
 * Interface names come from the engine's OEM customization on first use and are cached.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase;
using CodeBase.DeviceBinding;
using CodeBase.Messages;
using Protocols.Verifiers;
using Message = CodeBase.Messages.Message;

namespace Protocols
{
    [TypeGuid("{CB40EE70-A2D9-42a1-819B-B82A82072758}")]
    [SystemInterface("Protocols.ProjectConstraintsVerifier")]
    public class ProjectConstraintsVerifier : BaseProjectConstraintsVerifier
    {
        /// <summary>
        /// Null means the name has not been read yet; an empty string means the customization
        /// provided no value.
        /// </summary>
        private string _ethernetInterfaceName;
        private string _serialInterfaceName;

        public ProjectConstraintsVerifier()
        { }

        private string SerialInterfaceName
        {
            get
            {
                if (_serialInterfaceName == null)
                {
                    IEngine3 engine = SystemInstances.Engine as IEngine3;
                    object interfaceName = engine.OEMCustomization.GetValue("Connectors", "SerialInterfaceName");
                    // An absent value is cached as an empty string, so the customization lookup
                    // runs at most once per instance.
                    _serialInterfaceName = interfaceName != null ? interfaceName.ToString() : string.Empty;
                }
                return _serialInterfaceName;
            }
        }
        private string EthernetInterfaceName
        {
            get
            {
                if (_ethernetInterfaceName == null)
                {
                    IEngine3 engine = SystemInstances.Engine as IEngine3;
                    object interfaceName = engine.OEMCustomization.GetValue("Connectors", "EthernetInterfaceName");
                    _ethernetInterfaceName = interfaceName != null ? interfaceName.ToString() : string.Empty;
                }
                return _ethernetInterfaceName;
            }
        }

        /// <inheritdoc />
        [Obsolete("Old API. Use VerifierFrom()")]
        protected override void Verifier()
        {
            // Only the current primary project is checked.
            int projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            VerifyPortListen(projectHandle);
        }

        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private void VerifyPortListen(int projectHandle)
        {
            IStoreListenDeviceBinding listenTypeStore = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreListenDeviceBinding>();
            DeviceAdapter deviceAdapter = new DeviceAdapter(); ;
            // Only binding types registered in the store are loaded; an empty store produces no
            // bindings and no messages.
            foreach (Type deviceBindingtype in listenTypeStore.GetTypes())
            {
                deviceAdapter.AddDeviceBindType(deviceBindingtype);
            }
            IEnumerable<IDeviceBinding> devices = deviceAdapter.LoadDevices(projectHandle, true, true);
            DeviceBindingVerifier(devices);
        }

        private void DeviceBindingVerifier(IEnumerable<IDeviceBinding> deviceBindings)
        {
            // Holds the first listen seen for each connector, port and protocol combination. Later
            // ones are compared against it.
            List<Listen> listenList = new List<Listen>();

            foreach (IDeviceBinding device in deviceBindings)
            {
                var listenVerifier = device as IListenVerifier;
                // Bindings that do not implement IListenVerifier have no ports to check and are
                // skipped.
                if (listenVerifier == null) continue;
                foreach (var listenDescription in listenVerifier.GetListenPorts())
                {
                    var protocolName = listenDescription.Protocol;
                    var portNumber = listenDescription.Port;
                    var connectorId = GetConnectorId(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
                    // A listen with no Ethernet connector among its device's ancestors is never
                    // compared with any other.
                    if (connectorId == null) continue;
                    // A clash needs all three values to match. For example, two devices under the
                    // same connector both listening on port 1000 with the same protocol clash.
                    // Port 1000 under different connectors, or with different protocols, does not.
                    var duplicated = listenList.Find(device1 => device1.ConnectorId == connectorId
                                                                && device1.PortNumber == portNumber
                                                                && device1.ProtocolName == protocolName);

                    if (duplicated == null)
                    {
                        // Only the first occurrence is recorded, so a third device on the same
                        // port also reports the first device's name.
                        listenList.Add(new Listen { PortNumber = portNumber, ProtocolName = protocolName, ConnectorId = connectorId, DeviceName = device.MetaObject.Name });
                    }
                    else
                    {
                        // The error is attached to the later device and to the listen's position,
                        // with the protocol, port and first device name formatted using the
                        // invariant culture.
                        var message = new CodeBase.Messages.Message(device.MetaObject.ProjectHandle,
                            device.MetaObject.ObjectGuid, 
                            string.Format(CultureInfo.InvariantCulture, Strings.PortListen_PortAlreadyUsed, 
                                protocolName, portNumber, duplicated.DeviceName), 
                            Severity.Error, false, 
                            listenDescription.PositionId);

                        CompilationMessageStore.AddMessage(message);
                    }
                }
            }
        }

        private string GetConnectorId(int projectHandle, Guid objectGuid)
        {
            // Recursively walks the parent chain from the object itself. The first explicit
            // connector whose interface equals the Ethernet name supplies the id. A missing object
            // ends the walk with null.
            if (SystemInstances.ObjectMgr.ExistsObject(projectHandle, objectGuid))
            {
                var obj = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
                var explicitConnector = obj.Object as IExplicitConnector;
                if (explicitConnector != null && explicitConnector.Interface == EthernetInterfaceName)
                {
                    // The connector's own GUID string serves as the grouping key.
                    return explicitConnector.MetaObject.ObjectGuid.ToString();
                }
                else
                {
                    // Connectors with a different interface, and ordinary objects, continue the
                    // search at their parent, so recursion depth equals the object's depth in the
                    // tree.
                    return GetConnectorId(obj.ProjectHandle, obj.ParentObjectGuid);
                }
            }
            return null;
        }

        private class Listen
        {
            public int PortNumber { get; set; }
            public string ProtocolName { get; set; }
            public string ConnectorId { get; set; }
            public string DeviceName { get; set; }
        }
    }
}
