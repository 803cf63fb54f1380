using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Tests
{
    /// <summary>
    /// The function cards of the test controller as the tests' program knows them: their descriptions (the communication
    /// settings of the serial Modbus cards and of the CANopen card on connector 2, the remote devices a serial card may
    /// exchange data with, the station range) and a project with the controller and its cards (and its remote bus master).
    /// </summary>
    class Cards
    {
        internal const int CONTROLLER_TYPE = 4096;
        internal const string CONTROLLER_ID = "7002 0001";
        internal const int CARD_TYPE = 4098;
        internal const string F232 = "7002 0232";
        internal const string F422 = "7002 0422";
        internal const string F485 = "7002 0485";
        internal const string FCOPM = "7002 0C01";
        internal const int MASTER_TYPE = 4099;
        internal const string MASTER_ID = "7002 0B01";
        internal const int NIO_TYPE = 4100;
        internal const string NIO_ID = "7002 2001";
        internal const string VERSION = "1.0.0.0";
        internal const string REMOTE_DEVICE = "StdModbus";

        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        /// <summary>The descriptions of the cards (the RS-232 and RS-422 cards know the SCMRS transmission mode, the RS-485 card not).</summary>
        internal static void Install()
        {
            Serial(F232, "RS-232 card", scmrs: true);
            Serial(F422, "RS-422 card", scmrs: true);
            Serial(F485, "RS-485 card", scmrs: false);
            var fcopm = Description(FCOPM, "CANopen card", new DescriptionParameters()
                .Enum(2, "Protocol", "0", ("CANopen master", "0"), ("CANopen slave", "1"))
                .Add(3, "Station ID", "std:USINT", "1", "1", "127"));
            TestDeviceRepository.Install(fcopm);
        }

        static void Serial(string id, string name, bool scmrs)
        {
            var modes = scmrs ? new[] { ("None", "0"), ("ASCII", "1"), ("RTU", "2"), ("SCMRS", "5") } : new[] { ("None", "0"), ("ASCII", "1"), ("RTU", "2") };
            var description = Description(id, name, new DescriptionParameters()
                .Enum(2, "Transmission mode", "2", modes)
                .Add(3, "Data exchange", "std:USINT", "0")
                .Add(5, "Station ID", "std:USINT", "1", "1", "247")
                .Enum(6, "Baud rate", "0", ("9600", "0"), ("19200", "1"), ("38400", "2"), ("115200", "3"))
                .Enum(7, "Data bits, parity, stop bits", "1", ("7,E,1", "0"), ("8,N,1", "1"), ("8,E,1", "2"), ("8,O,1", "3"))
                .Add(8, "Delay time", "std:UINT", "0", "0", "1000")
                .Add(9, "Retry count", "std:UINT", "3", "0", "20")
                .Add(11, "Alarm", "std:USINT", "0", "0", "1")
                .Enum(10000, "Mode", "0", ("Polling", "0"), ("Event", "1"))
                .Add(10001, "Auto-scan", "std:USINT", "0", "0", "1")
                .Add(70000, "Update cycle", "std:UINT", "100", "10", "10000")
                .Add(70001, "Connection timeout", "std:UINT", "1000", "100", "10000")
                .Add(61000, "Remote devices", "std:UINT", "1")
                .Struct(61001, "Remote device", "localTypes:RemoteDev", ("RemoteDev", "'" + REMOTE_DEVICE + "'"), ("DevAmt", "1"),
                    ("ProtocolType", "'stdMdbs'"), ("MaxCoilQtySet", "256"), ("MaxRegQtySet", "100")));
            var remoteTypes = new TypeEnum();
            remoteTypes.Components.Add(new TypeEnumComponent { Name = REMOTE_DEVICE, Value = "0" });
            description.TypeDefinitions.Types["local:RemoteDevType"] = remoteTypes;
            description.TypeDefinitions.Types["local:Range_StationID"] = new TypeRange { Min = "1", Max = "247" };
            TestDeviceRepository.Install(description);
        }

        static TestDescription Description(string id, string name, DescriptionParameters settings)
        {
            return new TestDescription
            {
                DeviceIdentification = new Identification { Type = CARD_TYPE, Id = id, Version = VERSION },
                DeviceInfo = new TestDeviceInfo { Name = name },
                Connectors = new DescriptionConnectors
                {
                    new DescriptionConnector { ConnectorId = 1, ModuleType = 8, HostParameterSet = new DescriptionParameters() },
                    new DescriptionConnector { ConnectorId = 2, ModuleType = 9, HostParameterSet = settings },
                },
            };
        }

        internal readonly IProject Project;
        internal readonly Guid Controller;

        internal Cards()
        {
            Project = Host.NewProject();
            Controller = Add(Guid.Empty, CONTROLLER_TYPE, CONTROLLER_ID, "PLC");
        }

        /// <summary>The controller's remote bus master (after the cards: the cards' slots are their places below the controller).</summary>
        internal Guid Master() => Add(Controller, MASTER_TYPE, MASTER_ID, "LocalBus");

        internal Guid Add(Guid parent, int type, string id, string name, int index = -1) => Add(parent, New(type, id), name, index);

        internal Guid Add(Guid parent, IDeviceObject device, string name, int index = -1) =>
            SystemInstances.ObjectMgr.AddObject(Project.Handle, parent, Guid.NewGuid(), device, name, index);

        /// <summary>A card in the next slot of the controller.</summary>
        internal Guid Card(string id, int slot = -1) => Add(Controller, CARD_TYPE, id, "Card", slot);

        internal static IDeviceObject New(int type, string id)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY);
            return (IDeviceObject)factory.Create(new[] { type.ToString(), id, VERSION });
        }

        internal IDeviceObject Read(Guid guid) => (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(Project.Handle, guid).Object;

        internal static IConnector Connector(IDeviceObject device, int id = 2)
        {
            foreach (IConnector connector in device.Connectors)
                if (connector.ConnectorId == id)
                    return connector;
            return null;
        }

        internal IConnector Connector(Guid card, int id = 2) => Connector(Read(card), id);

        internal static string Value(IConnector connector, long id) => connector.HostParameterSet.GetParameter(id)?.Value;

        internal TestEditorFrame Frame(Guid card) => new TestEditorFrame(Project.Handle, card);

        /// <summary>Sets parameters of a device's connector (id, value) as an editor does: on the object to modify, stored.</summary>
        internal void Set(Guid device, int connector, params (long id, string value)[] values)
        {
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(Project.Handle, device);
            IConnector target = Connector((IDeviceObject)meta.Object, connector);
            foreach (var (id, value) in values)
                target.HostParameterSet.GetParameter(id).Value = value;
            SystemInstances.ObjectMgr.SetObject(meta, true);
        }

        /// <summary>Changes the device (e.g. disables it), stored.</summary>
        internal void Change(Guid device, Action<IDeviceObject> change)
        {
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(Project.Handle, device);
            change((IDeviceObject)meta.Object);
            SystemInstances.ObjectMgr.SetObject(meta, true);
        }
    }
}
