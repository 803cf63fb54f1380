using System;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Ethercat;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.ReadMemoryPatch.Tests
{
    /// <summary>
    /// The patcher as the hub runs it: exported through MEF from the part's assembly, told that the
    /// UI is ready; afterwards the host methods it patches no longer throw.
    /// </summary>
    public class UiReadyManualPatcherTests
    {
        class OfflineDevice : IOnlineDevice
        {
            public bool IsConnected => false;
            public void Connect() => throw new NotSupportedException();
            public void Disconnect() { }
            public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => throw new DeviceNotConnectedException();
            public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState) => throw new DeviceNotConnectedException();
            public IServiceReader EndExecuteService(IAsyncResult asyncResult) => throw new DeviceNotConnectedException();
        }

        static UiReadyManualPatcherTests()
        {
            using (var container = new CompositionContainer(new AssemblyCatalog(typeof(UiReadyManualPatcher).Assembly)))
            {
                foreach (IDIAPatcher patcher in container.GetExportedValues<IDIAPatcher>())
                    patcher.DoPatching(EventId.UIReady, null);
            }
        }

        [Fact]
        public void ReadMemoryOfUnreachableSlaveGivesFalseAndNoData()
        {
            bool bOk = new EthercatService().ReadMemory(new OfflineDevice(), Guid.NewGuid(), 0x1001, false, false, 0x130, 2, out ushort usWorkingCounter, out byte[] byData);

            Assert.False(bOk);
            Assert.Equal(0, usWorkingCounter);
            Assert.Null(byData);
        }

        [Fact]
        public void KeyInPopupWithoutListIsSwallowed()
        {
            MethodInfo handle = typeof(IntelliSenseView).GetMethod("HandleKeyboardMessage", BindingFlags.Instance | BindingFlags.NonPublic);

            Assert.Equal(false, handle.Invoke(new IntelliSenseView(), new object[] { Keys.Down }));
        }
    }
}
