using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Tests
{
    public class ObjectDictionaryHelperTests
    {
        static IStructuredObject AddRecord(CANObjectDictionary od, uint uiIndex, ObjectOwner owner, params string[] values)
        {
            IStructuredObject obj = od.AddStructuredObject("Object", uiIndex, ObjectTypes.RECORD, owner);
            for (int i = 0; i < values.Length; i++)
                obj.SubObjectList.AddSubObject((uint)i, "Entry", ObjectTypes.VAR, DataTypes.UNSIGNED32, i == 1 ? AccessTypes.ACCESS_RO : AccessTypes.ACCESS_RW).DefaultValue = values[i];
            return obj;
        }

        static uint[] Mappings(PDOObject pdo)
        {
            return pdo.lMappings.Select(m => m.Value).ToArray();
        }

        [Fact]
        public void IoRangeHelper_MapsInputRangesToTxPdosAndOutputRangesToRxPdos_AndWritesTheRangeObjects()
        {
            var od = new CANObjectDictionary();
            AddRecord(od, 0x1800, ObjectOwner.Device, "0x02", "$NODEID+0x180", "0xFF");
            var ranges = new List<IORange>
            {
                new IORange { IOType = IORangeEnum.Input, stRangeName = "In", nCount = 5, stDatatype = "WORD", uiIndex = 0x2000 },
                new IORange { IOType = IORangeEnum.Output, stRangeName = "Out", nCount = 2, stDatatype = "BYTE", uiIndex = 0x2100 }
            };

            var helper = new IoRangeHelper(od, new CODB_Database(), ranges);
            helper.CreatePDOMappings();
            helper.SaveToOD();

            var pdos = new PDOInfo(od);
            Assert.Equal(new uint[] { 0x1800, 0x1801, 0x1802 }, pdos.lTxPDOList.Keys);
            Assert.Equal(new uint[] { 0x20000110, 0x20000210, 0x20000310, 0x20000410 }, Mappings(pdos.lTxPDOList[0x1801]));
            Assert.Equal(new uint[] { 0x20000510 }, Mappings(pdos.lTxPDOList[0x1802]));
            Assert.Equal(new uint[] { 0x21000108, 0x21000208 }, Mappings(pdos.lRxPDOList[0x1400]));
            Assert.Equal(ObjectOwner.IORange, pdos.lTxPDOList[0x1801].eOwner);
            var inputs = (IStructuredObject)od.GetObject(0x2000);
            Assert.Equal("0x05", inputs.SubObjectList[0].DefaultValue);
            ISimpleObject channel = inputs.SubObjectList[5];
            Assert.Equal(new object[] { "In_5", ChannelType.INPUT, "std:WORD", "16#2000:16#5", "Tx IoRange 16#2000: In", true },
                new object[] { channel.ParameterName, channel.IoChannelDescription.IOChannelType, channel.IoChannelDescription.stDataType, channel.IoChannelDescription.stDescription, channel.IoChannelDescription.Section.Name, channel.PDOMapping });
        }

        [Fact]
        public void SdoRangeHelper_ReplacesTheSdoRangeObjectsByUnmappableArrays()
        {
            var od = new CANObjectDictionary();
            od.AddStructuredObject("Old", 0x2300, ObjectTypes.ARRAY, ObjectOwner.SDORange);
            var ranges = new List<SDOParameter> { new SDOParameter { stRangeName = "Par", nCount = 2, stDatatype = "DINT", uiIndex = 0x2200, accessType = AccessTypes.ACCESS_RO } };

            new SdoRangeHelper(od, ranges).SaveToOD();

            Assert.Null(od.GetObject(0x2300));
            ISimpleObject par = ((IStructuredObject)od.GetObject(0x2200)).SubObjectList[2];
            Assert.Equal(new object[] { "Par_2", DataTypes.INTEGER32, AccessTypes.ACCESS_RO, false, ChannelType.INPUT, "RO SDORange 16#2200: Par" },
                new object[] { par.ParameterName, par.DataType, par.AccessType, par.PDOMapping, par.IoChannelDescription.IOChannelType, par.IoChannelDescription.Section.Name });
        }

        [Fact]
        public void SRDOInfo_ReadsTheSrdosAndFindsTheMappingOfAnEntry()
        {
            var od = new CANObjectDictionary();
            AddRecord(od, 0x1301, ObjectOwner.Device, "0x06", "1", "25", "20", "0xFE", "$NODEID+0xFF", "$NODEID+0x100");
            AddRecord(od, 0x1381, ObjectOwner.Device, "4", "0x60000108", "0x60010108", "0x60000210", "0x60010210");

            var info = new SRDOInfo(od);

            Assert.Equal(1u, info.uiNrOfSRDOS);
            SRDOObject srdo = info.lSRDOList[0x1301];
            Assert.Equal(new object[] { InformationDirection.TX, InformationDirection.TX, (ushort)25, (byte)20, 0xFFu, true },
                new object[] { srdo.AllowedInformationDirection, srdo.InformationDirection, srdo.SCT, srdo.SRVT, srdo.COBID1.uiCOBID, srdo.COBID1.bIsFormula });
            SRDOMapping mapping = info.GetMapping(0x6001, 2);
            Assert.Same(mapping, info.GetMapping(0x6000, 2));
            Assert.Equal(8u, mapping.uiStartBit);
            Assert.Null(info.GetMapping(0x6000, 3));
        }

        [Fact]
        public void IoRangeSelectModel_ShowsARangeAsARowWithItsIndexInIecHex()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            Type modelType = typeof(IORange).Assembly.GetType("PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.IoRangeSelectModel");
            object model = Activator.CreateInstance(modelType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { new TreeTableView() }, null);
            var range = new IORange { stRangeName = "In", nCount = 3, stDatatype = "WORD", uiIndex = 0x2100, bForceNewPdo = false };

            var node = (ITreeTableNode)modelType.GetMethod("AddSDONode").Invoke(model, new object[] { range });

            Assert.Equal(new object[] { "In", 3, "WORD", "16#2100", false }, Enumerable.Range(0, 5).Select(node.GetValue));
            Assert.False(node.IsEditable(0));
        }
    }
}
