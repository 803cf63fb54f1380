using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>
    /// Job: the customized pages of the device editor. The device editor asks every loaded editor factory how well it
    /// matches the device and takes the best; the part's pages are WPF/WinForms controls, so the test stops at the editor.
    /// </summary>
    public class EditorPageTests
    {
        static readonly Guid RIGHT_SETTINGS_FACTORY = new Guid("{8FFC2B35-DCBA-4E64-BFD7-3A2DB72FB573}");

        static IDeviceEditorFactory BestFactory(IDeviceObject device, out int match)
        {
            var factories = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IDeviceEditorFactory).FullName)
                .Select(guid => ComponentManager.Singleton.TryCreateInstance<IDeviceEditorFactory>(guid))
                .Where(f => f != null)
                .Select(f => (factory: f, match: SafeMatch(f, device)))
                .OrderByDescending(f => f.match)
                .ToList();
            match = factories.Count == 0 ? -1 : factories[0].match;
            return factories.Count == 0 ? null : factories[0].factory;
        }

        static int SafeMatch(IDeviceEditorFactory factory, IDeviceObject device)
        {
            try { return factory.GetMatch(device); } catch (Exception) { return -1; }
        }

        [Fact]
        public void RightSettingsEditor_IsTheControllersEditor_AndNotAModules()
        {
            int nProject = Host.NewProject().Handle;
            Guid controller = Devices.Add(nProject, Guid.Empty, Devices.New(Devices.CONTROLLER_TYPE, Devices.CONTROLLER_ID), "PLC");
            Guid module = Devices.Add(nProject, controller, Devices.New(Devices.MODULE_TYPE, Devices.MODULE_ID), "Module");
            var rightSettings = ComponentManager.Singleton.CreateInstance<IDeviceEditorFactory>(RIGHT_SETTINGS_FACTORY);

            Assert.Equal(200, rightSettings.GetMatch(Devices.Read(nProject, controller)));
            Assert.Equal(-1, rightSettings.GetMatch(Devices.Read(nProject, module)));

            IDeviceEditorFactory best = BestFactory(Devices.Read(nProject, controller), out int match);
            Assert.True(match >= 200);
            IDeviceEditor editor = best.Create(Devices.Read(nProject, controller), null);
            Assert.NotNull(editor);
            Assert.Equal("PelreLin.FenlaRex.AXDeviceConfig", editor.GetType().Namespace.Substring(0, "PelreLin.FenlaRex.AXDeviceConfig".Length));
        }
    }
}
