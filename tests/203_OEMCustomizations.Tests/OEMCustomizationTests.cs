using System;
using OEMCustomizations;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceEditor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OEMCustomizations.Tests
{
    /// <summary>
    /// The device editor asks the host's OEM customization for the page-appearance callback; 203's provider
    /// answers it and hands it to the OEM customization service (the system instance of 156's interface).
    /// </summary>
    public class OEMCustomizationTests
    {
        class Device : IObject
        {
            public IMetaObject MetaObject { get; set; }
        }

        static (int Handle, Guid Guid) MakeDevice()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IProject project = SystemInstances.Engine.Projects.CreateProject("oem" + Guid.NewGuid().ToString("N") + ".project", false);
            var objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            Guid guid = objectManager.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new Device(), "Device", -1);
            return (project.Handle, guid);
        }

        static EditorPageAppearanceCallback Callback()
        {
            var oem = ((IEngine3)SystemInstances.Engine).OEMCustomization;
            Assert.True(oem.HasValue("DeviceEditor", "AppearanceCallback"));
            return (EditorPageAppearanceCallback)oem.GetValue("DeviceEditor", "AppearanceCallback");
        }

        static void SetShowAll(bool value)
        {
            var storage = ComponentManager.Singleton.GetSystemInstance<IOptionStorage>();
            storage.GetRootKey(OptionRoot.Local).CreateSubKey("Waa.Utilities.ConfigurationOptions")["ShowAllDeviceAppearances"] = value;
        }

        [Fact]
        public void PageAppearanceEventDecidesWhetherThePageIsShown()
        {
            var device = MakeDevice();
            SetShowAll(false);
            var service = ComponentManager.Singleton.GetSystemInstance<IOEMCustomizationService>();
            object sender = null;
            EventHandler<PageAppearanceArgs> hide = (s, e) => { sender = s; e.Visible = false; };
            service.PageAppearenceEvent += hide;
            try
            {
                bool show = true;
                Callback()(device.Handle, device.Guid, null, null, ref show);

                Assert.False(show);
                Assert.Equal(device.Guid, ((IMetaObjectStub)sender).ObjectGuid);
            }
            finally
            {
                service.PageAppearenceEvent -= hide;
            }
        }

        [Fact]
        public void ShowAllDeviceAppearancesOptionOverridesTheListeners()
        {
            var device = MakeDevice();
            var service = ComponentManager.Singleton.GetSystemInstance<IOEMCustomizationService>();
            EventHandler<PageAppearanceArgs> hide = (s, e) => e.Visible = false;
            service.PageAppearenceEvent += hide;
            SetShowAll(true);
            try
            {
                bool show = false;
                Callback()(device.Handle, device.Guid, null, null, ref show);

                Assert.True(show);
            }
            finally
            {
                SetShowAll(false);
                service.PageAppearenceEvent -= hide;
            }
        }
    }
}
