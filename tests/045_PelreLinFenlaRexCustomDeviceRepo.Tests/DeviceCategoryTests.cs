using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace PelreLin.FenlaRex.CustomDeviceRepository.Tests
{
    public class DeviceCategoryTests
    {
        [Fact]
        public void DeviceCategories_AreFoundByTheComponentModel_AsOneTree()
        {
            ComponentManager manager = ComponentManager.Singleton;
            bool bRemoved = false;
            manager.InitializePlugInCache(null, null, ref bRemoved);
            var categories = manager.PlugInCache.GetTypes(typeof(IDeviceCategory).FullName)
                .Where(guid => manager.PlugInCache.GetPlugInType(guid).Assembly.GetName().Name == "045_PelreLinFenlaRexCustomDeviceRepo")
                .ToDictionary(guid => guid, guid => manager.CreateInstance<IDeviceCategory>(guid));

            Assert.Equal(11, categories.Count);
            string[] ioModules = categories.Values.Where(c => c.ParentDeviceCategory != Guid.Empty && categories[c.ParentDeviceCategory].Name == "I/O Modules")
                .Select(c => c.Name).OrderBy(n => n).ToArray();
            Assert.Equal(new[] { "Analog I/O Modules", "Digital I/O Modules", "Network I/O Modules", "Pulse I/O Modules" }, ioModules);
            string[] cnc = categories.Values.Where(c => c.ParentDeviceCategory != Guid.Empty && categories[c.ParentDeviceCategory].Name == "CNC")
                .Select(c => c.Name + "=" + c.Category).OrderBy(n => n).ToArray();
            Assert.Equal(new[] { "CNC Master=49664", "CNC Node=49665" }, cnc);
            var codes = categories.Values.Select(c => c.Category).Where(c => c != -1).ToList();
            Assert.Equal(codes.Count, codes.Distinct().Count());
        }
    }
}
