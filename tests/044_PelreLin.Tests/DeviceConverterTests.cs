using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateCommon;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.Interface;
using Xunit;
using ConverterConfig = PelreLin.FenlaRex.Core.DeviceConverter.ConverterConfig;
using ConverterConfigData = PelreLin.FenlaRex.Core.DeviceConverter.ConverterConfigData;
using DeviceUpdate = PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdate;
using NonDeviceUpdate = PelreLin.FenlaRex.Core.DeviceConverter.NonDeviceUpdate;

namespace PelreLin.FenlaRex.Core.Tests
{
    /// <summary>
    /// The device converter of 044 (device update and conversion): the program's converter (a system instance) builds the
    /// update list of a device and its sub-devices and updates them through the host's update device command, in a
    /// primary project of the started host with its main window.
    /// </summary>
    public class DeviceConverterTests
    {
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");
        static readonly Guid FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Guid EVENT_MGR_FACTORY = new Guid("{44E674A1-9CC5-4B80-AC6B-5276882C25B0}");

        class DeviceId : IDeviceIdentification
        {
            public DeviceId(int type, string id, string version) { Type = type; Id = id; Version = version; }
            public int Type { get; }
            public string Id { get; }
            public string Version { get; }
        }

        static readonly DeviceId PLC_1 = new DeviceId(4096, "1001 0001", "1.0.0.0");
        static readonly DeviceId PLC_2 = new DeviceId(4096, "1001 0001", "2.0.0.0");
        static readonly DeviceId DIO_1 = new DeviceId(4097, "2001 0016", "1.0.0.0");
        static readonly DeviceId DIO_2 = new DeviceId(4097, "2001 0016", "2.0.0.0");

        static readonly Lazy<bool> s_host = new Lazy<bool>(() =>
        {
            HostD.Start();
            SystemInstances.Engine.Initialize();
            return true;
        });

        /// <summary>The host as the launcher starts it (initialized engine, main window), with a new primary project.</summary>
        static int NewProject()
        {
            _ = s_host.Value;
            if (SystemInstances.Engine.Frame == null)
            {
                SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(FRAME);
                _ = SystemInstances.FrameForm.Handle;
            }
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            return SystemInstances.Engine.Projects.CreateProject(location, "DeviceUpdate", ProjectAttributes.Primary).Handle;
        }

        static Guid AddDevice(int nProject, Guid parentGuid, string stName, IDeviceIdentification id)
        {
            IObject device = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY)
                .Create(new[] { id.Type.ToString(), id.Id, id.Version });
            return SystemInstances.ObjectMgr.AddObject(nProject, parentGuid, Guid.NewGuid(), device, stName, -1);
        }

        static string VersionOf(int nProject, Guid objectGuid)
        {
            return ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(nProject, objectGuid).Object).DeviceIdentification.Version;
        }

        static IDeviceConverter Converter => ComponentManager.Singleton.GetSystemInstance<IDeviceConverter>();

        [Fact]
        public void UpdateDevices_UpdatesTheDeviceToTheNewVersion()
        {
            int nProject = NewProject();
            Guid plc = AddDevice(nProject, Guid.Empty, "PLC", PLC_1);
            IEventManager events = ComponentManager.Singleton.CreateInstance<IEventMgrFactory>(EVENT_MGR_FACTORY).Create();
            var heard = new List<string>();
            EventHandler<DeviceUpdateEventArgs> handler = (sender, e) => heard.Add(e.Stage + " " + e.DeviceIdentificationOld.Version + "->" + e.DeviceIdentification.Version);
            events.AddEventHandler(EventNameConstants.PROJTREE_DEVICE_UPDATED_EVENT_NAME, handler);
            try
            {
                Assert.True(Converter.UpdateDevices(nProject, PLC_2, plc));
            }
            finally
            {
                events.RemoveEventHandler(EventNameConstants.PROJTREE_DEVICE_UPDATED_EVENT_NAME, handler);
            }

            Assert.Equal("2.0.0.0", VersionOf(nProject, plc));
            // The project tree hears of the update before and after the converter's own handling of it.
            Assert.Equal(new[] { "BeforeConverterUpdated 1.0.0.0->2.0.0.0", "AfterConverterUpdated 1.0.0.0->2.0.0.0" }, heard);
        }

        [Fact]
        public void PrepareUpdateList_WithoutUpdateAll_RunsOnlyTheRequestedDevice()
        {
            int nProject = NewProject();
            Guid plc = AddDevice(nProject, Guid.Empty, "PLC", PLC_1);
            Guid dio = AddDevice(nProject, plc, "DIO", DIO_1);

            IDeviceUpdateRequest onlyDevice = Converter.PrepareUpdateList(false, nProject, PLC_2, plc);
            IDeviceUpdateRequest all = Converter.PrepareUpdateList(true, nProject, PLC_2, plc);

            Assert.Equal(new[] { plc, dio }, onlyDevice.DeviceUpdateList.Select(update => update.ObjectGuid));
            Assert.Equal(new[] { true, false }, onlyDevice.DeviceUpdateList.Select(update => update.HasUpdateFlags(DeviceUpdateFlags.IgnoreMainDevice)));
            Assert.Equal(new[] { true, true }, all.DeviceUpdateList.Select(update => update.HasUpdateFlags(DeviceUpdateFlags.IgnoreMainDevice)));
            Assert.Same(onlyDevice.DeviceUpdateList[0], onlyDevice.DeviceUpdateList[1].ParentDeviceUpdate);
            // Same device, other version: the root keeps its device.
            Assert.True(onlyDevice.DeviceUpdateList[0].HasUpdateFlags(DeviceUpdateFlags.KeepOldDevice));
        }

        [Fact]
        public void UpdateDevices_OfTwoDevicesToTheSameNewDevice_RunsOneUpdateForBoth()
        {
            int nProject = NewProject();
            Guid plc = AddDevice(nProject, Guid.Empty, "PLC", PLC_1);
            Guid dio1 = AddDevice(nProject, plc, "DIO_1", DIO_1);
            Guid dio2 = AddDevice(nProject, plc, "DIO_2", DIO_1);
            IDeviceUpdateRequest request = Converter.PrepareUpdateList(true, nProject, DIO_2, new List<Guid> { dio1, dio2 });

            Assert.True(Converter.UpdateDevices(null, request));

            Assert.False(request.DeviceUpdateList[0].SkipUpdateAction);
            Assert.True(request.DeviceUpdateList[1].SkipUpdateAction);
            Assert.Equal(new[] { dio2 }, request.DeviceUpdateList[0].TargetSameDeviceGuids);
            Assert.Equal("2.0.0.0", VersionOf(nProject, dio1));
            Assert.Equal("2.0.0.0", VersionOf(nProject, dio2));
            Assert.Equal("1.0.0.0", VersionOf(nProject, plc));
        }

        [Fact]
        public void ParamConverter_CarriesTheSetValuesOfTheOldDevice_ToTheWritableParametersOfTheNewOne()
        {
            int nProject = NewProject();
            Guid oldGuid = AddDevice(nProject, Guid.Empty, "Old", DIO_1);
            Guid newGuid = AddDevice(nProject, Guid.Empty, "New", new DeviceId(4097, "2002 0016", "1.0.0.0"));
            var oldDevice = (IDeviceObject5)SystemInstances.ObjectMgr.GetObjectToRead(nProject, oldGuid).Object;
            foreach (long id in new long[] { 1, 2, 3 })
            {
                IParameter parameter = oldDevice.DeviceParameterSet.AddParameter(id, "P" + id, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "UINT");
                ((IDataElement7)parameter).SetDefaultValue("0");
                parameter.Value = id == 2 ? "0" : (id * 7).ToString();
            }
            IMetaObject target = SystemInstances.ObjectMgr.GetObjectToModify(nProject, newGuid);
            var newDevice = (IDeviceObject5)target.Object;
            foreach (long id in new long[] { 1, 2, 3 })
            {
                IParameter parameter = newDevice.DeviceParameterSet.AddParameter(id, "P" + id, AccessRight.ReadWrite, id == 3 ? AccessRight.Read : AccessRight.ReadWrite, ChannelType.None, "UINT");
                parameter.Value = "5";
            }

            Converter.ParamConverter.ConvertParameter(null, oldDevice, newDevice, true);
            SystemInstances.ObjectMgr.SetObject(target, true, null);

            // 1 is copied; 2 keeps its value (the old one is its default); 3 may not be written offline.
            Assert.Equal(new[] { "7", "5", "5" }, new long[] { 1, 2, 3 }.Select(id => newDevice.DeviceParameterSet.GetParameter(id).Value));
        }

        [Fact]
        public void UpdateFlags_AnUpdatedDeviceStaysSelected_AndOnlyASubDeviceCanBeConverted()
        {
            var root = new DeviceUpdate(null, null, null);
            var sub = new DeviceUpdate(root, null, null);
            root.SetUpdateFlags(DeviceUpdateFlags.IsSelected | DeviceUpdateFlags.Convertable);
            sub.SetUpdateFlags(DeviceUpdateFlags.IsSelected | DeviceUpdateFlags.Convertable | DeviceUpdateFlags.Updated);

            sub.ClearUpdateFlags(DeviceUpdateFlags.IsSelected);

            Assert.True(sub.IsSelected);
            Assert.True(sub.CanConvert);
            Assert.False(root.CanConvert);
            // Any one bit of a mask counts.
            Assert.True(root.HasUpdateFlags(DeviceUpdateFlags.Convertable | DeviceUpdateFlags.DeviceConverted));
        }

        [Fact]
        public void UpdateHandlers_AnObjectThatIsNoDevice_GoesToTheNonDeviceHandler()
        {
            _ = s_host.Value;
            var handlers = new DeviceUpdateHandlerFactory<IDeviceUpdate, IDoUpdateHandler>();

            IDeviceUpdateHandler<IDeviceUpdate> forObject = handlers.GetHandlers(new NonDeviceUpdate()).First();
            IDeviceUpdateHandler<IDeviceUpdate> forDevice = handlers.GetHandlers(new DeviceUpdate(null, null, null)).Single();

            Assert.Equal("NonDeviceUpdateHandler", forObject.GetType().Name);
            Assert.Equal("DeviceUpdateHandler", forDevice.GetType().Name);
        }

        [Fact]
        public void MappingRules_MapAParameterByItsPositionInTheMappingOfTheOtherDevice()
        {
            ConverterConfigData rules = ConverterConfigData.FromJson(@"{ ""matchings"": [
                { ""name"": ""old"", ""type"": 4097, ""id"": ""2001 0016"", ""mapping"": [
                    { ""id"": 1, ""conn_id"": 1, ""params"": [ 7, 8, 9 ] },
                    { ""id"": 2, ""conn_id"": -1, ""type_elements"": "" T "" } ] },
                { ""name"": ""new"", ""type"": 4097, ""id"": ""2002 0016"", ""mapping"": [
                    { ""id"": 1, ""conn_id"": 3, ""params"": [ 10, 20, 30 ] } ] } ] }");
            IParamConverterDeviceInfo oldDevice = rules.DeviceList[0];
            IParamConverterDeviceInfo newDevice = rules.DeviceList[1];

            Assert.True(ConverterConfig.FindMapping(newDevice, 3, out IParamConverterMappingInfo newMapping));
            Assert.Equal(8, ConverterConfig.GetMappingParamId(oldDevice, newMapping, 20));
            // A parameter the mapping does not list has no counterpart.
            Assert.Equal(0, ConverterConfig.GetMappingParamId(oldDevice, newMapping, 40));
            // Type mappings are the ones without a connector; the type text is trimmed.
            Assert.True(ConverterConfig.FindParamTypeMapping(oldDevice, "T", out IParamConverterMappingInfo typeMapping));
            Assert.Equal(2, typeMapping.Id);
            Assert.False(ConverterConfig.FindMapping(oldDevice, 3, out _));
        }
    }
}
