using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.DeviceScanExtension.Tests
{
    /// <summary>The device scanner export that the scan patch finds through the patch hub (part 029 exports the real one).</summary>
    [Export(typeof(IDeviceScanner))]
    public class ExportedScanner : IDeviceScanner
    {
        public bool IsScanEnabled(int projectHandle, Guid objectGuid) => false;
        public bool TryGetOnlnieDevice(ISVNode svNode, out object onlineDevice) { onlineDevice = null; return false; }
        public IList<IScannedDevice> ScanDevices(ISVNode svNodeToScan, bool isECATDiagnosis) => new List<IScannedDevice>();
        public void CompareWithProjectTree(IList<IScannedDevice> scannedDevices, Guid masterGuid, IDictionary<string, string> deviceStateDic, IDictionary<string, IList<int>> deviceDisconnectPortStateDic) { }
    }

    public class DeviceScanPatchTests
    {
        [Fact]
        public void TheScannerExportedToThePatchHubIsReachedThroughThePatch()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);

            IHarmonyHub hub = ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>();

            IDeviceScanner scanner = DeviceScanPatch.Instance.DeviceScanner;

            Assert.IsType<ExportedScanner>(scanner);
            Assert.Same(hub.Container.GetExportedValue<IDeviceScanner>(), scanner);
        }
    }
}
