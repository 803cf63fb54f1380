using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.CoEParameterEditor.Tests
{
    /// <summary>
    /// An EtherCAT slave (a test servo drive) as the tests' program knows it: its description file (ESI) with its object
    /// dictionary and parameter categories, its description in the device repository (the slave connector with the product
    /// code and revision, and the description file), and a project with a controller, an EtherCAT master and the slave.
    /// </summary>
    class Slave
    {
        internal const int CONTROLLER_TYPE = 4096;
        internal const int MASTER_TYPE = 64;
        internal const int SLAVE_TYPE = 65;
        internal const string SLAVE_ID = "AAAA_00001234";
        internal const string VERSION = "1.0.0.0";
        internal const uint PRODUCT_CODE = 0x1234;
        internal const uint REVISION = 0x10000;
        internal const string DESCRIPTION_FILE_KEY = "Common.File.XML.NativeDescription";

        /// <summary>The description file: the object dictionary of the drive (identity record, device name, an array of
        /// PDO assignments, an enumeration, a mappable position with a range, a speed with a range in category "Motion").</summary>
        internal const string ESI = @"<?xml version='1.0' encoding='utf-8'?>
<EtherCATInfo Version='1.2'>
  <Vendor><Id>#x0000AAAA</Id><Name>Test vendor</Name></Vendor>
  <Descriptions>
    <Devices>
      <Device Physics='YY'>
        <Type ProductCode='#x00001234' RevisionNo='#x00010000'>Test servo drive</Type>
        <Name LcId='1033'>Test servo drive</Name>
        <Info>
          <VendorSpecific>
            <Categories>
              <Category Id='1'><Name LcId='1033'><![CDATA[Motion]]></Name></Category>
              <Category Id='2' ParentId='1'><Name LcId='1033'><![CDATA[Limits]]></Name></Category>
            </Categories>
          </VendorSpecific>
        </Info>
        <Profile>
          <Dictionary>
            <DataTypes>
              <DataType><Name>USINT</Name><BitSize>8</BitSize></DataType>
              <DataType><Name>UINT</Name><BitSize>16</BitSize></DataType>
              <DataType><Name>UDINT</Name><BitSize>32</BitSize></DataType>
              <DataType><Name>DINT</Name><BitSize>32</BitSize></DataType>
              <DataType><Name>STRING(24)</Name><BitSize>192</BitSize></DataType>
              <DataType><Name>DT1018</Name><BitSize>80</BitSize>
                <SubItem><SubIdx>0</SubIdx><Name>Number of entries</Name><Type>USINT</Type><BitSize>8</BitSize><BitOffs>0</BitOffs><Flags><Access>ro</Access></Flags></SubItem>
                <SubItem><SubIdx>1</SubIdx><Name>Vendor ID</Name><Type>UDINT</Type><BitSize>32</BitSize><BitOffs>16</BitOffs><Flags><Access>ro</Access></Flags></SubItem>
                <SubItem><SubIdx>2</SubIdx><Name>Product code</Name><Type>UDINT</Type><BitSize>32</BitSize><BitOffs>48</BitOffs><Flags><Access>ro</Access></Flags></SubItem>
              </DataType>
              <DataType><Name>DT1C12ARR</Name><BaseType>UINT</BaseType><BitSize>32</BitSize><ArrayInfo><LBound>1</LBound><Elements>2</Elements></ArrayInfo></DataType>
              <DataType><Name>DT1C12</Name><BitSize>48</BitSize>
                <SubItem><SubIdx>0</SubIdx><Name>Number of entries</Name><Type>USINT</Type><BitSize>8</BitSize><BitOffs>0</BitOffs><Flags><Access>rw</Access></Flags></SubItem>
                <SubItem><Name>Elements</Name><Type>DT1C12ARR</Type><BitSize>32</BitSize><BitOffs>16</BitOffs><Flags><Access>rw</Access></Flags></SubItem>
              </DataType>
              <DataType><Name>DT6060EN</Name><BaseType>USINT</BaseType><BitSize>8</BitSize>
                <EnumInfo><Text LcId='1033'>Profile position</Text><Enum>1</Enum></EnumInfo>
                <EnumInfo><Text LcId='1033'>Cyclic sync position</Text><Enum>8</Enum></EnumInfo>
              </DataType>
            </DataTypes>
            <Objects>
              <Object><Index>#x1000</Index><Name LcId='1033'>Device type</Name><Type>UDINT</Type><BitSize>32</BitSize>
                <Info><DefaultData>92010200</DefaultData></Info><Flags><Access>ro</Access></Flags></Object>
              <Object><Index>#x1008</Index><Name LcId='1033'>Device name</Name><Type>STRING(24)</Type><BitSize>192</BitSize>
                <Info><DefaultData>5465737420736572766F</DefaultData></Info><Flags><Access>ro</Access></Flags></Object>
              <Object><Index>#x1018</Index><Name LcId='1033'>Identity</Name><Type>DT1018</Type><BitSize>80</BitSize>
                <Info>
                  <SubItem><Name>Number of entries</Name><Info><DefaultData>02</DefaultData></Info></SubItem>
                  <SubItem><Name>Vendor ID</Name><Info><DefaultData>AAAA0000</DefaultData></Info></SubItem>
                  <SubItem><Name>Product code</Name><Info><DefaultData>34120000</DefaultData></Info></SubItem>
                </Info><Flags><Access>ro</Access></Flags></Object>
              <Object><Index>#x1C12</Index><Name LcId='1033'>Sync manager 2 assignment</Name><Type>DT1C12</Type><BitSize>48</BitSize>
                <Info>
                  <SubItem><Name>Number of entries</Name><Info><DefaultData>02</DefaultData></Info></SubItem>
                  <SubItem><Name>SubIndex 001</Name><Info><DefaultData>0016</DefaultData></Info></SubItem>
                  <SubItem><Name>SubIndex 002</Name><Info><DefaultData>0116</DefaultData></Info></SubItem>
                </Info><Flags><Access>rw</Access></Flags></Object>
              <Object><Index>#x2000</Index><Name LcId='1033'>Max speed</Name><Type>UINT</Type><BitSize>16</BitSize>
                <Info><MinValue>0</MinValue><MaxValue>3000</MaxValue><DefaultValue>1500</DefaultValue></Info><Flags><Access>rw</Access></Flags>
                <Properties><Property><Name>CategoryId</Name><Value>1</Value></Property></Properties></Object>
              <Object><Index>#x6060</Index><Name LcId='1033'>Modes of operation</Name><Type>DT6060EN</Type><BitSize>8</BitSize>
                <Info><DefaultValue>8</DefaultValue></Info><Flags><Access>rw</Access></Flags>
                <Properties><Property><Name>CategoryId</Name><Value>1</Value></Property></Properties></Object>
              <Object><Index>#x607A</Index><Name LcId='1033'>Target position</Name><Type>DINT</Type><BitSize>32</BitSize>
                <Info><MinValue>-100000</MinValue><MaxValue>100000</MaxValue><DefaultValue>0</DefaultValue></Info><Flags><Access>rw</Access><PdoMapping>R</PdoMapping></Flags>
                <Properties><Property><Name>CategoryId</Name><Value>2</Value></Property></Properties></Object>
            </Objects>
          </Dictionary>
        </Profile>
      </Device>
    </Devices>
  </Descriptions>
</EtherCATInfo>";

        internal readonly IProject Project;
        internal readonly Guid Controller;
        internal readonly Guid Master;
        internal readonly Guid Drive;
        internal readonly string EsiPath;

        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        /// <summary>Installs the description (with that description file text) and makes the project with the slave; the slave shows the CoE page.</summary>
        internal Slave(string esi = ESI, string productCode = "16#00001234", string revision = "16#00010000")
        {
            Project = Host.NewProject();
            EsiPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(EsiPath, esi);
            var info = new TestDeviceInfo { Name = "Test servo drive" };
            info.AddFile(DESCRIPTION_FILE_KEY, EsiPath);
            TestDeviceRepository.Install(new TestDescription
            {
                DeviceIdentification = new Identification { Type = SLAVE_TYPE, Id = SLAVE_ID, Version = VERSION },
                DeviceInfo = info,
                Connectors = new DescriptionConnectors
                {
                    new DescriptionConnector { ConnectorId = 1, ModuleType = SLAVE_TYPE, HostParameterSet = Parameters((0x40100102L, productCode), (0x40100103L, revision)) }
                }
            });

            Controller = Add(Guid.Empty, New(CONTROLLER_TYPE, "7001 0001"), "PLC");
            Master = Add(Controller, New(MASTER_TYPE, "EtherCAT Master"), "EtherCAT_Master");
            IDeviceObject drive = New(SLAVE_TYPE, SLAVE_ID);
            ((ICustomItemList2)((IDeviceObject6)drive).CustomItems).Add("<" + Constants.SHOW_COE_CONFIG + "/>", -1);
            Drive = Add(Master, drive, "Drive");
        }

        /// <summary>A parameter set with those host parameters (ids and values), as a description holds them.</summary>
        static IParameterSet Parameters(params (long id, string value)[] parameters)
        {
            IDeviceObject holder = New(1, "holder");
            foreach (var (id, value) in parameters)
                ((IParameterSet2)holder.DeviceParameterSet).AddParameter(id, null, null, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UDINT", value);
            return holder.DeviceParameterSet;
        }

        static IDeviceObject New(int nType, string stId)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY);
            return (IDeviceObject)factory.Create(new[] { nType.ToString(), stId, VERSION });
        }

        Guid Add(Guid parent, IDeviceObject device, string stName)
        {
            return SystemInstances.ObjectMgr.AddObject(Project.Handle, parent, Guid.NewGuid(), device, stName, -1);
        }

        internal IDeviceObject Read(Guid guid) => (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(Project.Handle, guid).Object;

        /// <summary>The slave connector of the drive.</summary>
        internal IConnector Connector
        {
            get
            {
                foreach (IConnector connector in Read(Drive).Connectors)
                    if (connector.ConnectorId == 1)
                        return connector;
                return null;
            }
        }
    }
}
