using System;
using System.Collections;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorEthernetAdapter.Adapters;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.HideRedundantNetworkAdapterPatch.Tests
{
    /// <summary>
    /// The patcher as the hub runs it: exported through MEF from the part's assembly, told that a
    /// device editor view opened; the adapter service then runs the patch's postfix.
    /// </summary>
    public class ViewOpenPatcherTests
    {
        class DeviceEditorView : IView, IDeviceEditorFrame
        {
            public IDeviceObject GetDeviceObject(bool bToModify) { throw new System.NotSupportedException(); }
            // Member the frame interface of the stand-in host gained for part 034 (not used here).
            public event ParameterChangedEventHandler ParameterChanged { add { } remove { } }
        }

        class Identification : IDeviceIdentification
        {
            public int Type { get; set; }
            public string Id { get; set; }
            public string Version { get; set; }
        }

        class Device : IDeviceObject
        {
            public IMetaObject MetaObject { get; set; }
            public IDeviceIdentification DeviceIdentification { get; set; }
            public IDeviceInfo DeviceInfo { get; set; }
            public IConnectorCollection Connectors { get; set; }
            public IParameterSet DeviceParameterSet { get; set; }
            public bool Disable { get; set; }
            public ICommunicationSettings CommunicationSettings => null;
        }

        class OnlineDevice : IOnlineDevice10
        {
            public OnlineDevice(IDeviceObject device) => DeviceObject = device;
            IDeviceObject DeviceObject { get; }
            public bool IsConnected => true;
            public void Connect() { }
            public void Disconnect() { }
            public void SharedConnect(object token) { }
            public void SharedDisconnect(object token) { }
            public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => throw new NotSupportedException();
            public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState) => throw new NotSupportedException();
            public IServiceReader EndExecuteService(IAsyncResult asyncResult) => throw new NotSupportedException();
            public IFileUpload CreateFileUpload(System.IO.Stream localStream, string stRemoteFileName) => throw new NotSupportedException();
            public IFileDownload CreateFileDownload(System.IO.Stream localStream, string stRemoteFileName) => throw new NotSupportedException();
            public IDirectoryFunctionService CreateDirFunctionService() => throw new NotSupportedException();
            public ILoggerServiceHandler CreateLoggerServiceHandler() => throw new NotSupportedException();
            public string[] ReadApplicationList() => throw new NotSupportedException();
            public void DeleteApplication(string stApplicationName) => throw new NotSupportedException();
            public Guid DeviceObjectGuid => throw new NotSupportedException();
        }

        class Adapter : IAdapterInfo
        {
            public string AdapterName { get; set; }
        }

        static ViewOpenPatcherTests()
        {
            using (var container = new CompositionContainer(new AssemblyCatalog(typeof(ViewOpenPatcher).Assembly)))
            {
                foreach (IDIAPatcher patcher in container.GetExportedValues<IDIAPatcher>())
                    patcher.DoPatching(EventId.ViewOpened, new DeviceEditorView());
            }
        }

        [Fact]
        public void ModelWithoutTableRowKeepsEveryAdapter()
        {
            var device = new Device { DeviceIdentification = new Identification { Type = 4096, Id = "0000 0001", Version = "1.0.0.0" } };
            var service = new NetworkAdapterService(new OnlineDevice(device), new[] { new Adapter { AdapterName = "eth0" }, new Adapter { AdapterName = "eth1" } });

            IList adapters = service.GetAdapterInfo();

            Assert.Single(Harmony.GetPatchInfo(AccessTools.Method(typeof(NetworkAdapterService), "GetAdapterInfo")).Postfixes);
            Assert.Equal(new[] { "eth0", "eth1" }, adapters.Cast<IAdapterInfo>().Select(a => a.AdapterName));
        }
    }
}
