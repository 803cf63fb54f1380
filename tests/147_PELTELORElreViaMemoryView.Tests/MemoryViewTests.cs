using System;
using System.IO;
using System.Linq;
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.StandIn;
using PELTELOR.ElreVia.Utilities;
using Xunit;
using StandInLanguageModelManager = PELTELOR.ElreVia.StandIn.LanguageModelManager;
using StandInOnlineManager = PELTELOR.ElreVia.StandIn.OnlineManager;
using OnlineApplication = PELTELOR.ElreVia.Core.Online.OnlineApplication;

namespace PELTELOR.ElreVia.MemoryView.Tests
{
    /// <summary>
    /// The memory view model on an application logged in on a controller of the test: the controller tells its
    /// runtime version and operating mode and answers the area-address service; its memory holds the area.
    /// </summary>
    public class MemoryViewTests
    {
        class Device : IObject
        {
            public IMetaObject MetaObject { get; set; }
        }

        class Done : IAsyncResult
        {
            public object Reply;
            public bool IsCompleted => true;
            public WaitHandle AsyncWaitHandle => new ManualResetEvent(true);
            public object AsyncState => null;
            public bool CompletedSynchronously => true;
        }

        /// <summary>A controller: runtime 3.5.16, running, area addresses by the GET_AREA_ADDRESS service (group 2, 0x38).</summary>
        class Controller : IOnlineDevice9, IOnlineDevice17, IOnlineDevice5, IOperatingModeDevice
        {
            public System.Collections.Generic.Dictionary<int, uint> AreaAddresses = new System.Collections.Generic.Dictionary<int, uint>();
            public DeviceOperatingMode OperatingMode { get; set; } = DeviceOperatingMode.DOM_RUN;
            public Version RuntimeSystemVersion { get; set; } = new Version(3, 5, 16, 0);
            public bool HasProperty(string stProperty) => stProperty == TargetProperties.PointerToPointer;
            public bool IsConnected => true;
            public void Connect() { }
            public void Disconnect() { }
            public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => new TaggedServiceWriter(usServiceGroup, usService);

            public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState)
            {
                var request = (TaggedServiceWriter)service;
                var reply = new TaggedServiceWriter(request.ServiceGroup, request.Service);
                uint area = uint.MaxValue;
                foreach (IServiceTagReader tag in new ServiceReader(request.GetContent()))
                    if (tag.TagId == 0x13)
                        area = tag.ReadUInt();
                if (request.ServiceGroup == 2 && request.Service == 0x38 && AreaAddresses.ContainsKey((int)area))
                    reply.AddDataTag(0x14, ContentAlignment.Align40).Write(AreaAddresses[(int)area]);
                else
                    reply.AddDataTag(0x7f7f, ContentAlignment.Align40).Write(1U);
                return new Done { Reply = new ServiceReader(reply.GetContent()) };
            }

            public IServiceReader EndExecuteService(IAsyncResult asyncResult) => (IServiceReader)((Done)asyncResult).Reply;
            public ILoggerEntries[] ReadLoggerEntries() => new ILoggerEntries[0];
            public string ReadComponentName(uint cmpId) => null;
            public IAsyncResult BeginExecuteThreadedService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState, int nManagedThreadId) => BeginExecuteService(service, callback, asyncState);
            public IFileUpload CreateFileUpload(Stream localStream, string stRemoteFileName) => throw new NotSupportedException();
            public IFileDownload CreateFileDownload(Stream localStream, string stRemoteFileName) => throw new NotSupportedException();
            public IDirectoryFunctionService CreateDirFunctionService() => throw new NotSupportedException();
            public ILoggerServiceHandler CreateLoggerServiceHandler() => throw new NotSupportedException();
            public string[] ReadApplicationList() => new string[0];
            public void DeleteApplication(string stApplicationName) => throw new NotSupportedException();
            public void SharedConnect(object token) { }
            public void SharedDisconnect(object token) { }
            public event OnlineEventHandler AfterDeviceLogout { add { } remove { } }
        }

        static int s_nProject = -1;

        /// <summary>
        /// Starts the host once, then adds a device with an application: compiled (area 0 of 64 bytes and area 1 of
        /// 16 bytes) and logged in on a controller that holds area 0 at 0x1000 (0x11223344 at offset 4, the byte
        /// number at each other offset) and area 1 at 0x2000. The model is set to that application.
        /// </summary>
        static MemoryViewModel LoggedInModel(out OnlineApplication app, out Controller controller)
        {
            if (s_nProject < 0)
            {
                ComponentManager.Singleton.CreateSystemInstances(null);
                s_nProject = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".project"), true).Handle;
            }
            IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            Guid gdDevice = objectMgr.AddObject(s_nProject, Guid.Empty, Guid.NewGuid(), new Device(), "Device", -1);
            Guid gdApp = objectMgr.AddObject(s_nProject, gdDevice, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "Application", -1);

            var compiled = ((StandInLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).AddCompiledApplication(gdApp, "App" + gdApp.ToString("N"));
            compiled.AddArea(0, 64, DataSegmentFlags.None, 0);
            compiled.AddArea(1, 16, DataSegmentFlags.None, 0);

            controller = new Controller();
            controller.AreaAddresses[0] = 0x1000;
            controller.AreaAddresses[1] = 0x2000;
            app = new OnlineApplication(gdApp, gdDevice, controller);
            byte[] area = Enumerable.Range(0, 64).Select(i => (byte)i).ToArray();
            BitConverter.GetBytes(0x11223344).CopyTo(area, 4);
            app.SetAreaStartAddress(0, 0x1000);
            app.SetAreaStartAddress(1, 0x2000);
            app.SetMemory(0x1000, area);
            app.SetMemory(0x2000, new byte[16]);
            ((StandInOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>()).AttachApplication(app);

            var model = new MemoryViewModel();
            model.SelectedApplication = gdApp;
            model.UpdateModel(true, true);
            return model;
        }

        [Fact]
        public void Load_AtAreaOffset_ShowsTheHexDumpOfTheControllerMemory()
        {
            OnlineApplication app;
            Controller controller;
            MemoryViewModel model = LoggedInModel(out app, out controller);

            model.Load(0, 4);

            Assert.True(model.MemoryLoaded);
            Assert.Equal(0x1004UL, model.StartAddress);
            LList<int> changed;
            string[] lines = model.FormatMemoryView(2, out changed).Split('\n');
            Assert.Equal("0x00001004: 4433 2211 D3\".", lines[0]);
            Assert.Equal("0x00001008: 0809 0A0B ....", lines[1]);
            Assert.StartsWith("0x00001040: ???? ????", lines[15]);
            Assert.Empty(changed);
        }

        [Fact]
        public void Load_AtAnAbsoluteAddress_FindsItsAreaAndOffset()
        {
            OnlineApplication app;
            Controller controller;
            MemoryViewModel model = LoggedInModel(out app, out controller);

            model.Load(MemoryViewModel.ABSOLUTE_ADDRESS_VALUE, 0x2004);

            Assert.True(model.MemoryLoaded);
            Assert.Equal(MemoryViewModel.ABSOLUTE_ADDRESS_VALUE, model.AreaIndex);
            Assert.Equal(4L, model.Offset);   // in area 1, which starts at 0x2000
            Assert.Equal(0x2004UL, model.StartAddress);
        }

        [Fact]
        public void EditedNibbles_AreShownChangedAndWrittenBackToTheController()
        {
            OnlineApplication app;
            Controller controller;
            MemoryViewModel model = LoggedInModel(out app, out controller);
            model.Load(0, 8);
            LList<int> changed;
            model.FormatMemoryView(2, out changed);

            Assert.True(model.TrySetNibbleAtPosition(12, 0xA));   // high nibble of the byte at 0x1008
            Assert.True(model.TrySetNibbleAtPosition(18, 0xF));   // low nibble of the byte at 0x100A
            string text = model.FormatMemoryView(2, out changed);
            Assert.StartsWith("0x00001008: A809 0F0B", text);
            Assert.Equal(new[] { 12, 17 }, changed.ToArray());
            Assert.True(model.Changed);

            model.DownloadChanges();

            int nRead;
            Assert.Equal(new byte[] { 0xA8, 0x09, 0x0F, 0x0B }, app.ReadFromArea(4, 0, 8, 4, out nRead));
        }

        [Fact]
        public void ResetNibble_UndoesTheEditOfThatNibbleOnly()
        {
            OnlineApplication app;
            Controller controller;
            MemoryViewModel model = LoggedInModel(out app, out controller);
            model.Load(0, 8);
            LList<int> changed;
            model.FormatMemoryView(2, out changed);
            model.TrySetNibbleAtPosition(12, 0xA);
            model.TrySetNibbleAtPosition(13, 0xB);

            model.ResetNibbleAtPosition(12);

            Assert.StartsWith("0x00001008: 0B09", model.FormatMemoryView(2, out changed));
            model.ResetNibbleAtPosition(13);
            Assert.StartsWith("0x00001008: 0809", model.FormatMemoryView(2, out changed));
            Assert.Empty(changed);
            Assert.False(model.Changed);
        }

        [Fact]
        public void DownloadChanges_IsRefusedWhileTheControllerIsNeitherRunningNorStopped()
        {
            OnlineApplication app;
            Controller controller;
            MemoryViewModel model = LoggedInModel(out app, out controller);
            model.Load(0, 8);
            LList<int> changed;
            model.FormatMemoryView(2, out changed);
            model.TrySetNibbleAtPosition(12, 0xA);
            controller.OperatingMode = DeviceOperatingMode.DOM_DEBUG;

            Assert.False(model.MemoryViewCanWrite);
            model.DownloadChanges();

            int nRead;
            Assert.Equal(new byte[] { 0x08 }, app.ReadFromArea(4, 0, 8, 1, out nRead));
        }

        [Fact]
        public void RecentAddresses_AreKeptPerApplicationAndAreaMostRecentFirst()
        {
            OnlineApplication app;
            Controller controller;
            MemoryViewModel model = LoggedInModel(out app, out controller);

            model.AddToAddressList(0, "4");
            model.AddToAddressList(0, "16#8");
            model.AddToAddressList(0, "4");
            model.AddToAddressList(1, "2");

            var reopened = new MemoryViewModel();
            reopened.SelectedApplication = app.ApplicationGuid;
            reopened.UpdateModel(true, false);
            Assert.Equal(new[] { "4", "16#8" }, reopened.GetRecentAddresses(app.ApplicationGuid, 0));
            Assert.Equal(new[] { "2" }, reopened.GetRecentAddresses(app.ApplicationGuid, 1));
        }

        [Fact]
        public void Load_OutsideTheAreaOrAtAnUnknownAddress_LoadsNothing()
        {
            OnlineApplication app;
            Controller controller;
            MemoryViewModel model = LoggedInModel(out app, out controller);

            Assert.False(model.IsOffsetValid(0, 64));
            model.Load(0, 64);
            Assert.False(model.MemoryLoaded);
            model.Load(MemoryViewModel.ABSOLUTE_ADDRESS_VALUE, 0x3000);
            Assert.False(model.MemoryLoaded);
        }

        [Fact]
        public void ConvertToUInt_ReadsHexPrefixesAndAlignsToThePointerSize()
        {
            ulong value;
            Assert.True(Utilities.ConvertToUInt("16#1F", 4, out value));
            Assert.Equal(28UL, value);
            Assert.True(Utilities.ConvertToUInt("0x1008", 4, out value));
            Assert.Equal(0x1008UL, value);
            Assert.False(Utilities.ConvertToUInt("4294967296", 4, out value));
            Assert.True(Utilities.ConvertToUInt("4294967296", 8, out value));
        }

        [Fact]
        public void ViewMemoryCommand_IsFoundByTheHostAndItsFactoryMakesTheView()
        {
            OnlineApplication app;
            Controller controller;
            LoggedInModel(out app, out controller);
            var command = (PELTELOR.ElreVia.Core.Commands.ICommand)ComponentManager.Singleton.CreateInstance(new Guid("{8C0D2E47-6B13-4F9A-A5D8-27E4B9F1C36A}"));
            var factory = (PELTELOR.ElreVia.Core.Views.IViewFactory)ComponentManager.Singleton.CreateInstance(new Guid("{3B7E5C20-8F41-4D6A-9E25-C61A0D4B7F93}"));

            Assert.Equal(new[] { "view", "memory" }, command.BatchCommand);
            Assert.Equal("Memory View", command.Name);
            Assert.Throws<PELTELOR.ElreVia.Core.Commands.BatchInteractiveException>(() => command.ExecuteBatch(new string[0]));
            using (var view = (System.Windows.Forms.Control)factory.Create())
                Assert.Equal("Memory View", view.Text);
        }
    }
}
