using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using Xunit;

namespace PelreLin.FenlaRex.CoEParameterEditor.Tests
{
    /// <summary>
    /// Job: the compile check of the stored CoE values against their minimum and maximum, the refresh of the stored
    /// values after a device update, and the device-specific model filters.
    /// </summary>
    public class CompileAndUpdateTests
    {
        static T Plugin<T>() => ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName)
            .Select(g => ComponentManager.Singleton.CreateInstance(g)).OfType<T>().Single(p => p.GetType().Assembly == typeof(Constants).Assembly);

        static void Store(Slave slave, uint index, string value)
        {
            var manager = (IODManager)OnlineServiceTests.Load(slave);
            manager.FindItemObject(index, 0).Value = value;
            manager.Save(slave.Read(slave.Drive), 1);
        }

        [Fact]
        public void StoredValueOutOfItsRange_FailsTheCompileCheckWithAWarning()
        {
            var slave = new Slave();
            Store(slave, 0x2000, "3500");
            var validator = Plugin<ICompileValidator>();
            var result = new ValidationResult();

            Assert.Equal(MatchCode.Device, validator.GetMatch(slave.Read(slave.Drive).DeviceIdentification));
            Assert.False(validator.ValidateAfterCompile(slave.Read(slave.Drive), result));
            IMessage warning = Assert.Single(result.Messages);
            Assert.Equal(Severity.Warning, warning.Severity);

            Store(slave, 0x2000, "3000");
            Assert.True(validator.ValidateAfterCompile(slave.Read(slave.Drive), new ValidationResult()));
        }

        [Fact]
        public void DeviceUpdatedToADescriptionWithoutAnObject_LosesItsStoredValue_AndKeepsTheOthers()
        {
            var slave = new Slave();
            Store(slave, 0x2000, "2750");
            Store(slave, 0x607A, "12");
            string reduced = Slave.ESI.Replace("<Index>#x2000</Index>", "<Index>#x2100</Index>");
            File.WriteAllText(slave.EsiPath, reduced);
            IPSNode node = SystemInstances.ObjectMgr.GetProjectStructure(slave.Project.Handle).FindNode(slave.Drive, true);
            var update = new PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdate(null, node, slave.Read(slave.Drive).DeviceIdentification);

            IDeviceUpdater updater = Plugin<IDeviceUpdater>();
            Assert.Equal(DeviceCategory.SlaveDevice, updater.Category);
            updater.HandleAfterUpdate(update);

            var manager = OnlineServiceTests.Load(slave);
            Assert.Null(manager.FindItemObject(0x2000, 0));
            Assert.Equal("12", manager.FindItemObject(0x607A, 0).Value);
            var keptItems = (ICustomItemList2)((IConnector2)slave.Connector).CustomItems;
            ICustomItem kept = keptItems[Assert.Single(keptItems.FindCustomItems(Constants.XML_ELEMENT_ODITEM_OBJ))];
            Assert.Contains("<Index>16#607A</Index>", kept.Data);
        }

        [Fact]
        public void DeviceNamedInTheModelTable_TakesItsFilter_OtherDevicesTheNormalOne()
        {
            var slave = new Slave();
            string table = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device", "CoEParametersModel.json");
            Directory.CreateDirectory(Path.GetDirectoryName(table));
            File.WriteAllText(table, "[ { \"type\": 65, \"id\": \"" + Slave.SLAVE_ID + "\", \"model\": \"W3\" } ]");
            try
            {
                var factory = Plugin<ICoEParametersModelFilterFactory>();
                Assert.Equal(CoEParametersModelCategory.W3, factory.GetCoEParametersModel(slave.Read(slave.Drive)).Category);
                Assert.Equal(CoEParametersModelCategory.Normal, factory.GetCoEParametersModel(65, "other drive").Category);
                Assert.Equal(CoEParametersModelCategory.MX300, factory.GetCoEParametersModel(CoEParametersModelCategory.MX300).Category);
            }
            finally
            {
                File.Delete(table);
            }
        }
    }
}
