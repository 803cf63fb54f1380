using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.Tests;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Tests
{
    /// <summary>
    /// A motion control module of the product line (a pulse module, the PU view's; or a high-speed counter module, the
    /// HC view's) as the tests' program knows it: its description with the pins of its two axes (in the description's
    /// custom section) and its object dictionary (the description file: the function, polarity and filter objects of the
    /// pins), its slave connector with the product code, the count of its startup parameters and none yet; and a project
    /// with a controller and the module.
    /// </summary>
    class Module
    {
        internal const int MODULE_TYPE = 4097;
        internal const string PU_ID = "7001 4101";
        internal const string HC_ID = "7001 4001";
        internal const string VERSION = "1.0.0.0";
        internal const long NUMBER_OF_SDO = 0x61000000L;

        /// <summary>The pins: X0 and X1 on axis 0, X2 on axis 1; each a function, a polarity and a filter object.</summary>
        internal const string PINS = @"
<PinGroups><PinGroup Index='0' Name='Axis 0'/><PinGroup Index='1' Name='Axis 1'/></PinGroups>
<Pins>
  <Pin Name='X0' Channel='0' IOType='Input' SignalType='Digital'>
    <Function Address='16#2010:16#00' IOType='Input'/><Polarity Address='16#2011:16#00'/><Filter Address='16#2012:16#00' ValueLimited='true'/>
  </Pin>
  <Pin Name='X1' Channel='0' IOType='Input' SignalType='Digital'>
    <Function Address='16#2020:16#00' IOType='Input'/><Polarity Address='16#2021:16#00'/><Filter Address='16#2022:16#00' ValueLimited='true'/>
  </Pin>
  <Pin Name='X2' Channel='1' IOType='Input' SignalType='Digital'>
    <Function Address='16#2030:16#00' IOType='Input'/><Polarity Address='16#2031:16#00'/><Filter Address='16#2012:16#00' ValueLimited='true'/>
  </Pin>
</Pins>";

        static string Objects(int index, string pin) => $@"
  <Object><Index>#x{index:X4}</Index><Name LcId='1033'>{pin} function</Name><Type>DTFUNC</Type><BitSize>8</BitSize><Info><DefaultValue>0</DefaultValue></Info><Flags><Access>rw</Access></Flags></Object>
  <Object><Index>#x{index + 1:X4}</Index><Name LcId='1033'>{pin} polarity</Name><Type>USINT</Type><BitSize>8</BitSize><Info><DefaultValue>0</DefaultValue></Info><Flags><Access>rw</Access></Flags></Object>
  <Object><Index>#x{index + 2:X4}</Index><Name LcId='1033'>{pin} filter</Name><Type>DTFILTER</Type><BitSize>8</BitSize><Info><DefaultValue>0</DefaultValue></Info><Flags><Access>rw</Access></Flags></Object>";

        internal static readonly string ESI = @"<?xml version='1.0' encoding='utf-8'?>
<EtherCATInfo Version='1.2'>
  <Vendor><Id>#x0000AAAA</Id></Vendor>
  <Descriptions><Devices><Device>
    <Type ProductCode='#x00004101' RevisionNo='#x00010000'>Test motion module</Type>
    <Profile><Dictionary>
      <DataTypes>
        <DataType><Name>USINT</Name><BitSize>8</BitSize></DataType>
        <DataType><Name>DTFUNC</Name><BaseType>USINT</BaseType><BitSize>8</BitSize>
          <EnumInfo><Text LcId='1033'>General input</Text><Enum>0</Enum></EnumInfo>
          <EnumInfo><Text LcId='1033'>Home switch</Text><Enum>1</Enum></EnumInfo>
          <EnumInfo><Text LcId='1033'>Positive limit</Text><Enum>2</Enum></EnumInfo>
          <EnumInfo><Text LcId='1033'>Negative limit</Text><Enum>3</Enum></EnumInfo>
        </DataType>
        <DataType><Name>DTFILTER</Name><BaseType>USINT</BaseType><BitSize>8</BitSize>
          <EnumInfo><Text LcId='1033'>No filter</Text><Enum>0</Enum></EnumInfo>
          <EnumInfo><Text LcId='1033'>1 ms</Text><Enum>1</Enum></EnumInfo>
          <EnumInfo><Text LcId='1033'>4 ms</Text><Enum>2</Enum></EnumInfo>
        </DataType>
      </DataTypes>
      <Objects>" + Objects(0x2010, "X0") + Objects(0x2020, "X1") + Objects(0x2030, "X2") + @"
      </Objects>
    </Dictionary></Profile>
  </Device></Devices></Descriptions>
</EtherCATInfo>";

        internal readonly IProject Project;
        internal readonly Guid Controller;
        internal readonly Guid Guid;

        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        internal Module(string id = PU_ID, string pins = PINS)
        {
            Project = Host.NewProject();
            string esiPath = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(esiPath, ESI);
            var info = new TestDeviceInfo { Name = "Test motion module", Custom = pins };
            info.AddFile("Common.File.XML.NativeDescription", esiPath);
            TestDeviceRepository.Install(new TestDescription
            {
                DeviceIdentification = new Identification { Type = MODULE_TYPE, Id = id, Version = VERSION },
                DeviceInfo = info,
                Connectors = new DescriptionConnectors
                {
                    new DescriptionConnector { ConnectorId = 1, ModuleType = 65, HostParameterSet = Parameters((0x40100102L, "16#00004101", "std:UDINT"), (0x40100103L, "16#00010000", "std:UDINT"), (NUMBER_OF_SDO, "0", "std:UINT")) }
                }
            });
            Controller = SystemInstances.ObjectMgr.AddObject(Project.Handle, System.Guid.Empty, System.Guid.NewGuid(), New(4096, "7001 0001"), "PLC", -1);
            Guid = SystemInstances.ObjectMgr.AddObject(Project.Handle, Controller, System.Guid.NewGuid(), New(MODULE_TYPE, id), "Module", -1);
        }

        static IParameterSet Parameters(params (long id, string value, string type)[] parameters)
        {
            IDeviceObject holder = New(1, "holder");
            foreach (var (id, value, type) in parameters)
                ((IParameterSet2)holder.DeviceParameterSet).AddParameter(id, null, null, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, type, value);
            return holder.DeviceParameterSet;
        }

        internal static IDeviceObject New(int nType, string stId)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY);
            return (IDeviceObject)factory.Create(new[] { nType.ToString(), stId, VERSION });
        }

        internal IDeviceObject Read() => (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(Project.Handle, Guid).Object;

        internal IConnector Connector
        {
            get
            {
                foreach (IConnector connector in Read().Connectors)
                    if (connector.ConnectorId == 1)
                        return connector;
                return null;
            }
        }

        internal TestEditorFrame Frame => new TestEditorFrame(Project.Handle, Guid);
    }
}
