using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.DeviceConverter;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using PelreLin.FenlaRex.Devices.Interface;
using Xunit;

namespace PelreLin.FenlaRex.HighSpeedIO.Tests
{
    /// <summary>
    /// Job: keeping the high-speed IO configuration on a device/firmware update: 044's device converter runs the updaters
    /// of the category of each updated device (the plug-ins implementing IDeviceUpdater); 056's DIO updater hands the
    /// bus cycle task of the digital IO over to the digital IO of the new firmware.
    /// </summary>
    public class UpdateTests
    {
        static IPSNode Node(Hsio hsio, Guid guid) => SystemInstances.ObjectMgr.GetProjectStructure(hsio.Project.Handle).FindNode(guid, true);

        /// <summary>The updaters 056 brings, as 044's device converter makes them (every IDeviceUpdater plug-in type).</summary>
        internal static IDeviceUpdater[] Updaters() => ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IDeviceUpdater).FullName)
            .Select(g => ComponentManager.Singleton.CreateInstance(g)).OfType<IDeviceUpdater>()
            .Where(u => u.GetType().Assembly == typeof(Utilities).Assembly).ToArray();

        /// <summary>The digital IO's driver needs the bus cycle (as its description says; the stand-in devices have no driver description).</summary>
        internal static IDeviceObject NeedsBusCycle(IDeviceObject device)
        {
            IDriverInfo driverInfo = ((IDeviceObject5)device).DriverInfo;
            driverInfo.GetType().GetProperty("NeedsBusCycle").SetValue(driverInfo, true);
            return device;
        }

        static IDriverInfo5 DriverInfo(IDeviceObject device) => (IDriverInfo5)((IDeviceObject5)device).DriverInfo;

        [Fact]
        public void DigitalIOUpdatedToNewFirmware_KeepsItsBusCycleTask()
        {
            var hsio = new Hsio();
            Guid dio = hsio.Add(hsio.BuiltInIO, NeedsBusCycle(Hsio.New(Hsio.ID, "DIO")), "DIO");
            Guid task = Guid.NewGuid();
            var toModify = (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToModify(hsio.Project.Handle, dio).Object;
            DriverInfo(toModify).BusCycleTaskGuid = task;
            SystemInstances.ObjectMgr.SetObject(((IObject)toModify).MetaObject, true, null);

            var parent = new PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdate(null, Node(hsio, hsio.BuiltInIO), null);
            var update = new IODeviceUpdate(parent, Node(hsio, dio),
                new ModuleIdentification { Type = Hsio.TYPE, Id = Hsio.ID, Version = "1.1.0.0", ModuleId = "DIO" }, string.Empty);
            // The update itself (044's device converter): the digital IO becomes a device of the new description in its place.
            SystemInstances.ObjectMgr.RemoveObject(hsio.Project.Handle, dio);
            SystemInstances.ObjectMgr.AddObject(hsio.Project.Handle, hsio.BuiltInIO, dio, NeedsBusCycle(Hsio.New(Hsio.ID, "DIO")), "DIO", -1);
            Assert.Equal(Guid.Empty, DriverInfo(hsio.Read(dio)).BusCycleTaskGuid);

            IDeviceUpdater updater = Assert.Single(Updaters(), u => u.Category == update.Category);
            updater.HandleAfterUpdate(update);

            Assert.Equal(task, DriverInfo(hsio.Read(dio)).BusCycleTaskGuid);
        }

        [Fact]
        public void BuiltInIOUpdatedInPlace_LeavesAFunctionDeviceThatNoFunctionUses()
        {
            var hsio = new Hsio();
            // a counter outside the pulse encoder: no counter function of the configuration is bound to it
            Guid counter = hsio.AddModule(hsio.BuiltInIO, "CNT", "Counter 0");
            var update = new PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdate(null, Node(hsio, hsio.BuiltInIO),
                new ModuleIdentification { Type = Hsio.TYPE, Id = Hsio.ID, Version = "1.1.0.0", ModuleId = "HSIO" });
            var counterUpdate = new PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdate(update, Node(hsio, counter),
                new ModuleIdentification { Type = Hsio.TYPE, Id = Hsio.ID, Version = "1.1.0.0", ModuleId = "CNT" });
            update.SubdeviceUpdateList.Add(counterUpdate);
            update.SetUpdateFlags(DeviceUpdateFlags.Existing);

            var updater = (IDeviceUpdater2)Assert.Single(Updaters(), u => u.Category == DeviceCategory.HighSpeedIO);
            updater.HandleBeforeUpdate(new IDeviceUpdate[] { update, counterUpdate });
            updater.HandleAfterUpdate(update);

            Assert.True(SystemInstances.ObjectMgr.ExistsObject(hsio.Project.Handle, counter));
        }
    }

    /// <summary>Rules of the update and compare side: the device comparer and the parameter wrappers of the digital IO.</summary>
    public class UpdateRulesTests
    {
        [Fact]
        public void DeviceComparer_TakesTheBuiltInIOAndItsFunctionDevices_ButNotTheDigitalIOOrTheController()
        {
            var hsio = new Hsio();
            Guid dio = hsio.AddModule(hsio.BuiltInIO, "DIO", "DIO");
            Guid counter = hsio.AddModule(hsio.AddModule(hsio.BuiltInIO, "PE", "Pulse Encoder"), "CNT", "Counter 0");
            IDeviceObjectComparerFactory comparer = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IDeviceObjectComparerFactory).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance(g)).OfType<IDeviceObjectComparerFactory>()
                .Single(c => c.GetType().Assembly == typeof(Utilities).Assembly);
            IObject Read(Guid g) => (IObject)hsio.Read(g);

            Assert.Equal(1, comparer.GetMatch(Read(hsio.BuiltInIO), Read(hsio.BuiltInIO)));
            Assert.Equal(1, comparer.GetMatch(Read(counter), Read(counter)));
            Assert.Equal(0, comparer.GetMatch(Read(dio), Read(dio)));
            Assert.Equal(0, comparer.GetMatch(Read(hsio.Controller), Read(hsio.Controller)));
            Assert.True(comparer.CheckEquality(Read(counter), Read(hsio.BuiltInIO), false, false, false));
        }

        [Fact]
        public void TheDigitalIOWrappers_LoadAndMatchNoDevice()
        {
            // 044's wrapper factory registers every IDDFWrapperSource; 056's subdevice updater asks its counter wrapper
            // by name whether a function device of the built-in IO is one it converts (the definitions were not
            // shipped: the written ones are empty).
            var factory = ComponentManager.Singleton.CreateInstance<IDDFWrapperFactory>(new Guid("{0FF36657-713C-4F73-9C08-D797C157BF15}"));
            foreach (string name in new[] { "DIO_Counter_DDFWrapper", "HSIO_DIO_DDFWrapper" })
            {
                IDDFWrapper wrapper = factory.Create(name);
                Assert.True(wrapper.Load());
                Assert.False(wrapper.IsMatchedDevice(new ModuleIdentification { Type = Hsio.TYPE, Id = Hsio.ID, Version = Hsio.VERSION, ModuleId = "CNT" }));
                Assert.False(wrapper.IsMatchedDevice(new ModuleIdentification { Type = Hsio.TYPE, Id = Hsio.ID, Version = Hsio.VERSION, ModuleId = "DIO" }));
            }
        }
    }
}
