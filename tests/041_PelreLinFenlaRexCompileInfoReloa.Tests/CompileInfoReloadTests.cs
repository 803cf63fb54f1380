using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace PelreLin.FenlaRex.CompileInfoReload.Tests
{
    public class CompileInfoReloadTests
    {
        class Device : IDeviceObject4
        {
            public IMetaObject MetaObject { get; set; }
            public IDeviceIdentification DeviceIdentification { get; } = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(4096, "AX-308", "1.0.0.0");
            public IDeviceInfo DeviceInfo => null;
            public IConnectorCollection Connectors => null;
            public IParameterSet DeviceParameterSet => null;
            public bool Disable { get; set; }
            public IDriverInfo DriverInfo => null;
            public ICommunicationSettings CommunicationSettings => null;
            public bool SimulationMode => false;
        }

        /// <summary>A controller with a file system (files by name) reached over a shared connection.</summary>
        class Controller : IOnlineDevice3
        {
            internal readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
            object _token;

            public bool IsConnected => _token != null;
            public void Connect() { throw new InvalidOperationException("only shared connections"); }
            public void Disconnect() { }
            public void SharedConnect(object token) { _token = token; }
            public void SharedDisconnect(object token) { if (token == _token) _token = null; }
            public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) { throw new NotSupportedException(); }
            public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
            public IServiceReader EndExecuteService(IAsyncResult asyncResult) { throw new NotSupportedException(); }
            public IDirectoryFunctionService CreateDirFunctionService() { throw new NotSupportedException(); }
            public ILoggerServiceHandler CreateLoggerServiceHandler() { throw new NotSupportedException(); }
            public string[] ReadApplicationList() { throw new NotSupportedException(); }
            public void DeleteApplication(string stApplicationName) { throw new NotSupportedException(); }
            public IFileUpload CreateFileUpload(Stream localStream, string stRemoteFileName) => new Transfer(this, localStream, stRemoteFileName);
            public IFileDownload CreateFileDownload(Stream localStream, string stRemoteFileName) => new Transfer(this, localStream, stRemoteFileName);

            class Transfer : IFileUpload2, IFileDownload2
            {
                readonly Controller _controller;
                readonly Stream _stream;
                readonly string _stName;

                internal Transfer(Controller controller, Stream stream, string stName) { _controller = controller; _stream = stream; _stName = stName; }

                public IAsyncResult BeginUpload(bool bOverwrite, AsyncCallback callback, object asyncState)
                {
                    if (!_controller.IsConnected || !_controller.Files.ContainsKey(_stName))
                        return Task.FromException(new FileNotFoundException(_stName));
                    _stream.Write(_controller.Files[_stName], 0, _controller.Files[_stName].Length);
                    return Task.FromResult(0);
                }

                public IAsyncResult BeginDownload(bool bOverwrite, AsyncCallback callback, object asyncState)
                {
                    var content = new MemoryStream();
                    _stream.Position = 0;
                    _stream.CopyTo(content);
                    _controller.Files[_stName] = content.ToArray();
                    return Task.FromResult(0);
                }

                public void EndUpload(IAsyncResult asyncResult) { ((Task)asyncResult).GetAwaiter().GetResult(); }
                public void EndDownload(IAsyncResult asyncResult) { ((Task)asyncResult).GetAwaiter().GetResult(); }
                public void GetProgress(IAsyncResult asyncResult, out UploadProgress progress, out long lCompleted, out long lTotal) { throw new NotSupportedException(); }
                public void GetProgress(IAsyncResult asyncResult, out DownloadProgress progress, out long lCompleted, out long lTotal) { throw new NotSupportedException(); }
                public void CancelUpload(IAsyncResult asyncResult) { }
                public void CancelDownload(IAsyncResult asyncResult) { }
            }
        }

        static readonly Guid UPLOAD_SELECTED = new Guid("{DA08768F-795E-47E1-AA0A-09E838955EB3}");
        static readonly Guid DOWNLOAD_ACTIVE = new Guid("{CD274DAC-1730-4163-8844-EC4644986C78}");
        static readonly Guid OPTIONS_EDITOR = new Guid("{6BD51D80-1061-4D28-BF62-C541ACD5FDB6}");

        IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        readonly Controller _controller = new Controller();
        readonly IProject _project;
        readonly Guid _application;
        readonly string _stCompileInfo;
        readonly List<string> _errors = new List<string>();

        /// <summary>Starts the host, opens a project "Machine" with a controller and its application, and connects a controller.</summary>
        public CompileInfoReloadTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            ((IEngine2)SystemInstances.Engine).SetMessageService(new Messages(_errors));
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            _project = SystemInstances.Engine.Projects.CreateProject(location, "Machine", ProjectAttributes.Primary);
            Guid device = ObjectMgr.AddObject(_project.Handle, Guid.Empty, Guid.NewGuid(), new Device(), "Controller_1", -1);
            Guid plcLogic = ObjectMgr.AddObject(_project.Handle, device, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.PlcLogicObject(), "Plc Logic", -1);
            _application = ObjectMgr.AddObject(_project.Handle, plcLogic, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "Application", -1);
            _project.ActiveApplication = _application;
            // There is no compiler: the application is declared compiled, so the language model knows its name.
            ((LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).AddCompiledApplication(_application, "Application");
            ((OnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>()).AttachOnlineDevice(device, _controller);
            _stCompileInfo = location + @"\" + "Machine.Application." + _application + ".compileinfo";
            File.WriteAllText(_stCompileInfo, "compile information");
        }

        class Messages : IMessageService
        {
            readonly List<string> _errors;
            public Messages(List<string> errors) { _errors = errors; }
            public void Error(string stMessage) { _errors.Add(stMessage); }
            public void Warning(string stMessage) { }
            public void Information(string stMessage) { }
            public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) => defaultResult;
            public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { selection = null; return defaultResult; }
        }

        static string ZipEntryText(byte[] zip, out string stName)
        {
            using (var input = new ZipInputStream(new MemoryStream(zip)))
            {
                stName = input.GetNextEntry().Name;
                return new StreamReader(input).ReadToEnd();
            }
        }

        /// <summary>
        /// "Download Active App Information" packs the project's compile information into the
        /// controller's CompileInfo.zip with the ids of the application; "Upload Selected App
        /// Information" brings it back as the project's boot information.
        /// </summary>
        [Fact]
        public void DownloadThenUploadCompileInformation()
        {
            var download = ComponentManager.Singleton.CreateInstance<IStandardCommand>(DOWNLOAD_ACTIVE);
            download.ExecuteBatch(download.CreateBatchArguments());

            Assert.Empty(_errors);
            string stEntry;
            Assert.Equal("compile information", ZipEntryText(_controller.Files["Application.compileinfo.zip"], out stEntry));
            Assert.Equal("Application.compileinfo", stEntry);
            Assert.Equal(_application.ToByteArray().Concat(new byte[64]), _controller.Files["Application.compileinfo_guids"]);

            ComponentManager.Singleton.CreateInstance<IStandardCommand>(UPLOAD_SELECTED).ExecuteBatch(new[] { _application.ToString() });

            Assert.Empty(_errors);
            Assert.Equal("compile information", File.ReadAllText(Path.ChangeExtension(_stCompileInfo, ".bootinfo")));
            Assert.Equal(new byte[32], File.ReadAllBytes(Path.ChangeExtension(_stCompileInfo, ".bootinfo_guids")));
        }

        /// <summary>
        /// On a login with download the compile information goes to the controller by itself,
        /// unless the option page's "download compile information on device connect" is cleared.
        /// </summary>
        [Fact]
        public void LoginDownloadSendsCompileInformationUnlessOptionCleared()
        {
            var handler = (CompileInfoHandler)ComponentManager.Singleton.GetSystemInstance("PelreLin.FenlaRex.CompileInfoReload.ICompileInfoHandler");
            var options = ComponentManager.Singleton.CreateInstance<IOptionEditor>(OPTIONS_EDITOR);
            Control page = options.CreateControl();
            CheckBox enable = page.Controls.OfType<CheckBox>().Single();
            Assert.True(enable.Checked);
            string stMessage = null;
            Control failed = null;
            enable.Checked = false;
            options.Save(page, ref stMessage, ref failed);

            handler.OnAfterApplicationDownload2(null, new OnlineDownloadEventArgs(_application, KindOfDownloadCommand.Login));
            Assert.Empty(_controller.Files);

            enable.Checked = true;
            options.Save(page, ref stMessage, ref failed);
            handler.OnAfterApplicationDownload2(null, new OnlineDownloadEventArgs(_application, KindOfDownloadCommand.Login));
            Assert.Equal(new[] { "Application.compileinfo.zip", "Application.compileinfo_guids" }, _controller.Files.Keys.OrderBy(k => k));
        }
    }
}
