using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using PELTELOR.ElreVia.CNCEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace CNCEditor.Tests
{
    public class DownloadTests
    {
        /// <summary>The motion controller of the test (a device made by the test): its file system is a dictionary of files and a set of folders.</summary>
        class Controller : IOnlineDevice3
        {
            internal readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
            internal readonly HashSet<string> Folders = new HashSet<string>();
            readonly HashSet<object> _holders = new HashSet<object>();

            public bool IsConnected => _holders.Count > 0;
            public void Connect() { }
            public void Disconnect() { }
            public void SharedConnect(object token) { _holders.Add(token); }
            public void SharedDisconnect(object token) { _holders.Remove(token); }
            public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => throw new NotSupportedException();
            public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState) => throw new NotSupportedException();
            public IServiceReader EndExecuteService(IAsyncResult asyncResult) => throw new NotSupportedException();
            public IFileUpload CreateFileUpload(Stream localStream, string stRemoteFileName) => new Transfer(this, localStream, stRemoteFileName);
            public IFileDownload CreateFileDownload(Stream localStream, string stRemoteFileName) => new Transfer(this, localStream, stRemoteFileName);
            public IDirectoryFunctionService CreateDirFunctionService() => new Directories(this);
            public ILoggerServiceHandler CreateLoggerServiceHandler() => throw new NotSupportedException();
            public string[] ReadApplicationList() => new string[0];
            public void DeleteApplication(string stApplicationName) => throw new NotSupportedException();

            class Done : IAsyncResult
            {
                internal Done(object state) { AsyncState = state; }
                public object AsyncState { get; }
                public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
                public bool CompletedSynchronously => true;
                public bool IsCompleted => true;
            }

            class Entry : IDirInfo
            {
                internal Entry(string name, uint flag) { Name = name; Flag = flag; }
                public string Name { get; }
                public uint Flag { get; }
            }

            class Directories : IDirectoryFunctionService
            {
                readonly Controller _c;
                internal Directories(Controller c) { _c = c; }

                public IAsyncResult BeginGetDirectoryInfos(AsyncCallback callback, object asyncState, string stDirectory, bool bIncludeSubDirectories)
                {
                    string prefix = string.IsNullOrEmpty(stDirectory) ? "" : stDirectory.TrimEnd('/') + "/";
                    var entries = new List<IDirInfo>();
                    foreach (string folder in _c.Folders)
                        if (prefix.Length == 0 && folder.IndexOf('/') < 0)
                            entries.Add(new Entry(folder, 2u));
                    foreach (string file in _c.Files.Keys)
                        if (file.StartsWith(prefix, StringComparison.Ordinal) && file.IndexOf('/', prefix.Length) < 0)
                            entries.Add(new Entry(file.Substring(prefix.Length), 0u));
                    return new Done(entries.ToArray());
                }

                public IDirInfo[] EndGetDirectoryInfo(IAsyncResult asyncResult) => (IDirInfo[])asyncResult.AsyncState;
                public void CancelGetDirectoryInfo(IAsyncResult asyncResult) { }
                public IAsyncResult BeginDeleteDir(AsyncCallback callback, object asyncState, string stDirectory) => throw new NotSupportedException();
                public IAsyncResult BeginDeleteFile(AsyncCallback callback, object asyncState, string stFile) { _c.Files.Remove(stFile); return new Done(asyncState); }
                public void EndDeleteFile(IAsyncResult asyncResult) { }
                public void CreateDirectory(string stDirectory) { _c.Folders.Add(stDirectory); }
            }

            class Transfer : IFileDownload2, IFileUpload2
            {
                readonly Controller _c;
                readonly Stream _local;
                readonly string _remote;
                internal Transfer(Controller c, Stream local, string remote) { _c = c; _local = local; _remote = remote; }

                public IAsyncResult BeginDownload(bool bOverwrite, AsyncCallback callback, object asyncState)
                {
                    var copy = new MemoryStream();
                    _local.Seek(0, SeekOrigin.Begin);
                    _local.CopyTo(copy);
                    _c.Files[_remote] = copy.ToArray();
                    return new Done(asyncState);
                }

                public IAsyncResult BeginUpload(bool bOverwrite, AsyncCallback callback, object asyncState)
                {
                    byte[] data = _c.Files[_remote];
                    _local.Write(data, 0, data.Length);
                    return new Done(asyncState);
                }

                public void EndDownload(IAsyncResult asyncResult) { }
                public void EndUpload(IAsyncResult asyncResult) { }
                public void GetProgress(IAsyncResult asyncResult, out DownloadProgress progress, out long lCompleted, out long lTotal) { progress = DownloadProgress.Close; lCompleted = lTotal = _local.Length; }
                public void GetProgress(IAsyncResult asyncResult, out UploadProgress progress, out long lCompleted, out long lTotal) { progress = UploadProgress.Close; lCompleted = lTotal = _local.Length; }
                public void CancelDownload(IAsyncResult asyncResult) { }
                public void CancelUpload(IAsyncResult asyncResult) { }
            }
        }

        class MotionDevice : IDeviceObject
        {
            public MotionDevice(IDeviceIdentification identification) { DeviceIdentification = identification; }
            public IMetaObject MetaObject { get; set; }
            public IDeviceIdentification DeviceIdentification { get; }
            public IDeviceInfo DeviceInfo => null;
            public IConnectorCollection Connectors { get; } = new NoConnectors();
            public IParameterSet DeviceParameterSet => null;
            public bool Disable { get; set; }
            public ICommunicationSettings CommunicationSettings => null;
        }

        /// <summary>A motion controller's identification (device type 0x1006).</summary>
        class Identification : IDeviceIdentification
        {
            public int Type => 0x1006;
            public string Id => "Motion";
            public string Version => "1.0.0.0";
        }

        class NoConnectors : List<IConnector>, IConnectorCollection
        {
        }

        class Download : IDownloadInfo
        {
            public Guid CodeId { get; set; }
            public Guid DataId { get; set; }
        }

        [Fact]
        public void DownloadHook_WritesTheFileModeProgramsAndTheirContentsListToTheMotionController()
        {
            using (var host = new Host())
            {
                Guid device = host.ObjectMgr.AddObject(host.Project, Guid.Empty, Guid.NewGuid(), new MotionDevice(new Identification()), "Motion", -1);
                Guid application = host.ObjectMgr.AddObject(host.Project, device, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "Application", -1);
                host.AddWithFactory(Host.CNC_SETTINGS_FACTORY, application, "CNC_Settings");
                Guid path = host.AddWithFactory(Host.CNC_OBJECT_FACTORY, application, "Path");
                IMetaObject mo = host.ObjectMgr.GetObjectToModify(host.Project, path);
                ((CNCObject)mo.Object).ASCIIRepresentation = "N10 G01 X10 Y0 F100\n";
                CNCProperty property = CNCProperty.GetCNCPropertyToModify(mo);
                property.CompileMode = CNCCompileMode.FILE;
                property.FileName = "$ObjectName$.cnc";
                host.ObjectMgr.SetObject(mo, true, null);
                var controller = new Controller();
                var manager = (PELTELOR.ElreVia.StandIn.OnlineManager)SystemInstances.OnlineMgr;
                manager.AttachOnlineDevice(device, controller);
                var online = new OnlineApplication(application, device, controller);
                manager.AttachApplication(online);
                try
                {
                    online.Download(new Download { CodeId = Guid.NewGuid(), DataId = Guid.NewGuid() });
                }
                finally
                {
                    manager.DetachApplication(application);
                }

                Assert.Contains("_cnc", controller.Folders);
                Assert.Contains("G01 X10 Y0", Encoding.ASCII.GetString(controller.Files["_cnc/Path.cnc"]));
                string contents = Encoding.ASCII.GetString(controller.Files["_cnc/_contents_" + application.ToString("D").Replace('-', '_') + ".txt"]);
                Assert.StartsWith("1", contents);
                Assert.Contains(path + ";", contents);
                Assert.Contains(";Path.cnc", contents);
            }
        }
    }
}
