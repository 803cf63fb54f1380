using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.Tests
{
    /// <summary>A kind of Modbus device, as the editor's matchings identify it (this build's identifications).</summary>
    struct Kind
    {
        public int Type;
        public string Id;
        public Kind(int nType, string stId) { Type = nType; Id = stId; }
    }

    /// <summary>
    /// The Modbus devices the tests' program knows (their descriptions: the connectors with the parameters the editor
    /// reads), and a project with a controller of a series to add them under.
    /// </summary>
    class ModbusProject
    {
        internal const string VERSION = "1.0.0.0";
        internal static readonly Kind ComAdapter = new Kind(92, "7002 0002");
        internal static readonly Kind ComAdapterV1 = new Kind(92, "7002 0001");
        internal static readonly Kind ComMaster = new Kind(90, "7002 0100");
        internal static readonly Kind ComSlave = new Kind(91, "7002 0101");
        internal static readonly Kind ComSlaveStandalone = new Kind(91, "7002 0102");
        internal static readonly Kind TcpMaster = new Kind(88, "7002 0200");
        internal static readonly Kind TcpSlave = new Kind(89, "7002 0201");
        internal static readonly Kind TcpSlaveStandalone = new Kind(89, "7002 0202");

        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        /// <summary>The remote device type every slave description offers, with no address series (a standard Modbus device).</summary>
        internal const string STANDARD_DEVICE = "Standard Modbus Device";

        static readonly Lazy<bool> s_installed = new Lazy<bool>(() =>
        {
            Param[] com =
            {
                new Param(1, "std:USINT", "1").Enum("RS-232", "RS-485", "RS-422"),
                new Param(2, "std:UINT", "1").Range(1, 2),
                new Param(4, "std:USINT", "1").Enum("9600", "19200", "38400", "115200"),
                new Param(6, "std:USINT", "1").Enum("7", "8"),
                new Param(7, "std:USINT", "0").Enum("None", "Odd", "Even"),
                new Param(8, "std:USINT", "0").Enum("1", "2"),
                new Param(9, "std:USINT", "2"),
                new Param(10, "std:UDINT", "0").Range(0, 1000),
            };
            Install(ComAdapter, "COM adapter", (2, com));
            Install(ComAdapterV1, "COM adapter (first kind)", (2, com));
            Install(ComMaster, "Modbus serial master", (2, new[] { new Param(1, "std:UINT", "3").Range(0, 10), new Param(2, "std:BOOL", "TRUE") }));
            Install(ComSlave, "Modbus serial slave", (1, new[]
            {
                new Param(1, "USINT", "1").Range(1, 247),
                new Param(2, "std:UINT", "1000").Range(10, 65535),
                new Param(3, "std:USINT", "0").Enum(STANDARD_DEVICE),
                RemoteDevice(61001),
            }));
            Install(ComSlaveStandalone, "Modbus serial slave (stand-alone)", (1, new[] { new Param(2, "std:UINT", "1").Range(1, 247), SlaveAddresses(100) }));
            Install(TcpMaster, "Modbus TCP master", (1, new Param[0]));
            Install(TcpSlave, "Modbus TCP slave", (1, new[]
            {
                new Param(100, "USINT", "1").Range(1, 247),
                new Param(101, "std:UINT", "1000").Range(10, 65535),
                new Param(102, "std:STRING", "[192,168,1,10]"),
                new Param(103, "std:UINT", "502").Range(1, 65535),
                new Param(104, "std:BOOL", "TRUE"),
                new Param(105, "std:USINT", "0").Enum(STANDARD_DEVICE),
                RemoteDevice(61001),
            }));
            Install(TcpSlaveStandalone, "Modbus TCP slave (stand-alone)", (2, new[]
            {
                new Param(1000, "std:UINT", "502").Range(1, 65535),
                new Param(1001, "std:UINT", "1").Range(1, 247),
                SlaveAddresses(2000),
            }));
            return true;
        });

        /// <summary>A remote device type's parameter: a standard Modbus device (no series), 125 registers and 2000 coils at most.</summary>
        static Param RemoteDevice(long lId) => new Param(lId, "localTypes:REMOTE_DEV", null).With(
            new Param("RemoteDev", "std:STRING", "'" + STANDARD_DEVICE + "'"),
            new Param("DevAmt", "std:UINT", "1"),
            new Param("ProtocolType", "std:STRING", "'stdMdbs'"),
            new Param("MaxCoilQtySet", "std:UINT", "2000"),
            new Param("MaxRegQtySet", "std:UINT", "125"));

        /// <summary>A stand-alone slave's areas: each area's device start address, quantity and Modbus start address.</summary>
        static Param SlaveAddresses(long lId)
        {
            var member = new Func<string, object, uint, Param>((name, value, max) => new Param(name, "std:UDINT", value.ToString()).Range(0, max));
            return new Param(lId, "localTypes:SLAVE_ADDRESS_INFO", null).With(
                member("HoldingRegMWStartAddr", 0, 9999), member("HoldingRegMWQuantity", 100, 1000), member("HoldingRegMWModbusAddr", 0, 65535),
                member("HoldingRegQWStartAddr", 0, 9999), member("HoldingRegQWQuantity", 100, 1000), member("HoldingRegQWModbusAddr", 1000, 65535),
                member("InputRegIWStartAddr", 0, 9999), member("InputRegIWQuantity", 100, 1000), member("InputRegIWModbusAddr", 0, 65535),
                member("CoilsMBStartAddr", 0, 9999), member("CoilsMBQuantity", 10, 100), member("CoilsMBModbusAddr", 0, 65535),
                member("CoilsQBStartAddr", 0, 9999), member("CoilsQBQuantity", 10, 100), member("CoilsQBModbusAddr", 1000, 65535),
                member("InputCoilsQIStartAddr", 0, 9999), member("InputCoilsQIQuantity", 10, 100), member("InputCoilsQIModbusAddr", 0, 65535));
        }

        static void Install(Kind kind, string stName, params (int connectorId, Param[] parameters)[] connectors)
        {
            var list = new DescriptionConnectors();
            foreach (var (connectorId, parameters) in connectors)
                list.Add(new DescriptionConnector { ConnectorId = connectorId, HostParameterSet = new ParamSet(parameters) });
            TestDeviceRepository.Install(new TestDescription
            {
                DeviceIdentification = new Identification { Type = kind.Type, Id = kind.Id, Version = VERSION },
                DeviceInfo = new TestDeviceInfo { Name = stName },
                Connectors = list
            });
        }

        internal readonly IProject Project;
        internal readonly Guid Controller;

        /// <summary>A new project with a controller of that series.</summary>
        internal ModbusProject(string stSeries = "AX-3 standard")
        {
            _ = s_installed.Value;
            Project = Host.NewProject();
            string stControllerId = Host.Controllers.First(c => c.Series == stSeries).Id;
            Controller = SystemInstances.ObjectMgr.AddObject(Project.Handle, Guid.Empty, Guid.NewGuid(), New(Host.CONTROLLER_TYPE, stControllerId), "PLC", -1);
        }

        /// <summary>Adds a device of that kind under the parent (the controller when none is given).</summary>
        internal Guid Add(Kind kind, string stName, Guid parent = default(Guid))
        {
            return SystemInstances.ObjectMgr.AddObject(Project.Handle, parent == Guid.Empty ? Controller : parent, Guid.NewGuid(), New(kind.Type, kind.Id), stName, -1);
        }

        static IDeviceObject New(int nType, string stId)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY);
            return (IDeviceObject)factory.Create(new[] { nType.ToString(), stId, VERSION });
        }

        internal IDeviceObject Read(Guid device) => (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(Project.Handle, device).Object;

        internal IConnector Connector(Guid device, int nConnectorId) =>
            Read(device).Connectors.Cast<IConnector>().First(c => c.ConnectorId == nConnectorId);

        internal string Value(Guid device, int nConnectorId, long lParameterId) => Connector(device, nConnectorId).HostParameterSet.GetParameter(lParameterId)?.Value;

        internal void Set(Guid device, int nConnectorId, long lParameterId, string stValue) => Connector(device, nConnectorId).HostParameterSet.GetParameter(lParameterId).Value = stValue;

        internal TestEditorFrame Frame(Guid device) => new TestEditorFrame(Project.Handle, device);

        /// <summary>
        /// The device editor's way to the connector's editor: the connector editor factory (of those the program loaded)
        /// that matches the connector best creates it; the frame is given to it. The pages get the editor's connector context.
        /// </summary>
        internal (IConnectorEditor Editor, IConnectorContext Context) OpenEditor(Guid device, int nConnectorId)
        {
            IDeviceObject deviceObject = Read(device);
            IConnector connector = Connector(device, nConnectorId);
            IConnectorEditorFactory best = null;
            int nBest = -1;
            foreach (Guid typeGuid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IConnectorEditorFactory).FullName))
            {
                IConnectorEditorFactory factory;
                try { factory = ComponentManager.Singleton.CreateInstance(typeGuid) as IConnectorEditorFactory; }
                catch (Exception) { continue; }
                int nMatch = factory == null ? -1 : factory.GetMatch(deviceObject, connector);
                if (nMatch > nBest)
                {
                    nBest = nMatch;
                    best = factory;
                }
            }
            IConnectorEditor editor = best?.Create(deviceObject, connector, null);
            if (editor != null)
                editor.ConnectorEditorFrame = Frame(device);
            return (editor, editor == null ? null : new ConnectorContextBase(editor));
        }
    }
}
