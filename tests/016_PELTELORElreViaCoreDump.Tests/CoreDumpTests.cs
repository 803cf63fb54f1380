using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;
using StandInLanguageModelManager = PELTELOR.ElreVia.StandIn.LanguageModelManager;
using StandInOnlineManager = PELTELOR.ElreVia.StandIn.OnlineManager;

namespace PELTELOR.ElreVia.CoreDump.Tests
{
    /// <summary>
    /// A core dump of an application logged in on a controller of the test (memory, call stack, device log),
    /// written by the part and read back by it, with the host stand-in started as the program does.
    /// </summary>
    public class CoreDumpTests
    {
        class Device : IObject
        {
            public IMetaObject MetaObject { get; set; }
        }

        class Codegenerator : ICodegenerator11
        {
            public bool MotorolaByteOrder => false;
            public byte[] Code => throw new NotSupportedException();
            public void Initialize(ICodeAdapter codeadapter, IScope scope) => throw new NotSupportedException();
            public void StartGeneration() => throw new NotSupportedException();
            public void EndGeneration() => throw new NotSupportedException();
            public void GenerateExpression(IExpression expr) => throw new NotSupportedException();
            public void GenerateLiteral(ILiteralExpression literalexp) => throw new NotSupportedException();
            public bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type) => throw new NotSupportedException();
        }

        class Location : IDataLocation
        {
            public bool IsRelativ => false;
            public ushort Area { get; set; }
            public int Offset { get; set; }
            public bool IsBitLocation => false;
            public short BitNr => 0;
        }

        class StackEntry : ICallStackEntry2
        {
            public IDataLocation LocationPOU { get; set; }
            public IDataLocation LocationInstance { get; set; }
            public ulong StackPointer { get; set; }
            public IDataLocationInformation LocationInformation => null;
        }

        class LogEntry : ILoggerEntries
        {
            public Core.LogSeverity Severity;
            public Core.LogSeverity GetSeverity() => Severity;
            public uint CmpID { get; set; }
            public TimeFormat TimeFormat { get; set; } = TimeFormat.MilliSeconds;
            public uint TimestampTick { get; set; }
            public DateTime TimeStamp { get; set; }
            public string Info { get; set; }
            public uint ErrorID { get; set; }
        }

        class Controller : IOnlineDevice9
        {
            public ILoggerEntries[] Log = new ILoggerEntries[0];
            public bool IsConnected => true;
            public void Connect() { }
            public void Disconnect() { }
            public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => throw new NotSupportedException();
            public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState) => throw new NotSupportedException();
            public IServiceReader EndExecuteService(IAsyncResult asyncResult) => throw new NotSupportedException();
            public ILoggerEntries[] ReadLoggerEntries() => Log;
            public string ReadComponentName(uint cmpId) => cmpId == 7 ? "CmpApp" : null;
        }

        class Address : IAbsoluteAddressInfo
        {
            public int Area { get; set; }
            public int Offset { get; set; }
            public byte BitOffset { get; set; } = byte.MaxValue;
            public int Size { get; set; }
        }

        static int s_nProject = -1;

        /// <summary>
        /// Starts the host once, then adds a device with an application to the primary project: compiled (one data
        /// area of 64 bytes) and logged in on a controller that holds the area at 0x1000 (0x11223344 at offset 4,
        /// zeros else), two call stack entries with stack pointers 0x2000 and 0x2010 (16 stack bytes 1..16 between)
        /// and one warning in its log.
        /// </summary>
        static OnlineApplication LoggedInApplication(out string stDumpPath)
        {
            if (s_nProject < 0)
            {
                ComponentManager.Singleton.CreateSystemInstances(null);
                s_nProject = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".project"), true).Handle;
            }
            IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            Guid gdDevice = objectMgr.AddObject(s_nProject, Guid.Empty, Guid.NewGuid(), new Device(), "Device", -1);
            Guid gdApp = objectMgr.AddObject(s_nProject, gdDevice, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "Application", -1);

            var compiled = ((StandInLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).AddCompiledApplication(gdApp, "Application");
            compiled.Codegenerator = new Codegenerator();
            compiled.AddArea(0, 64, DataSegmentFlags.None, 0);

            var controller = new Controller();
            controller.Log = new ILoggerEntries[] { new LogEntry { Severity = Core.LogSeverity.WARNING, CmpID = 7, TimeStamp = new DateTime(2020, 1, 1), Info = "<b>Disk</b> full" } };
            var app = new OnlineApplication(gdApp, gdDevice, controller);
            byte[] area = new byte[64];
            BitConverter.GetBytes(0x11223344).CopyTo(area, 4);
            app.SetAreaStartAddress(0, 0x1000);
            app.SetMemory(0x1000, area);
            app.SetMemory(0x2000, Enumerable.Range(1, 16).Select(i => (byte)i).ToArray());
            app.CallStack = new ICallStackEntry[]
            {
                new StackEntry { LocationPOU = new Location { Area = 0, Offset = 40 }, LocationInstance = new Location { Area = 0, Offset = 8 }, StackPointer = 0x2000 },
                new StackEntry { LocationPOU = new Location { Area = 0, Offset = 48 }, LocationInstance = new Location { Area = 0, Offset = 16 }, StackPointer = 0x2010 }
            };
            ((StandInOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>()).AttachApplication(app);
            stDumpPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".core");
            return app;
        }

        [Fact]
        public void CreateAndStore_DumpsMemoryAndStackOfTheController()
        {
            string stPath;
            OnlineApplication app = LoggedInApplication(out stPath);

            Assert.True(new CoreDumpCreator(app.ApplicationGuid).CreateAndStore(stPath));

            var reader = new CoreDumpReader(stPath, app.ApplicationGuid);
            reader.LoadAllSections();
            Assert.False(reader.ContainsInvalidSections);
            Assert.Equal(new byte[] { 0x44, 0x33, 0x22, 0x11 }, reader.GetValueForAddressInfo(new Address { Area = 0, Offset = 4, Size = 4 }));
            Assert.Equal(0x1000UL, reader.GetAreaStartAddress(0));
            Assert.True(reader.HasCallstack());
            Assert.Equal(new byte[] { 5, 6 }, ((IIECPointerDestination)reader.GetSection(TOC_TAGS.RAWSTACK)).DeRefPointer(0x2004U, 0, 2));
            reader.Close();
        }

        [Fact]
        public void LoadCoreDump_ShowsTheDeviceLogAndClosesWhenTheDeviceIsUpdated()
        {
            string stPath;
            OnlineApplication app = LoggedInApplication(out stPath);
            new CoreDumpCreator(app.ApplicationGuid).CreateAndStore(stPath);

            CoreDumpReader reader = CoreDumpCommandHelper.LoadCoreDump(app.ApplicationGuid, stPath);

            IImportedLoggerEntries entry = Assert.Single(((DeviceLogSection)reader.GetSection(TOC_TAGS.DEVICE_LOG)).LoggerEntries);
            Assert.Equal("CmpApp", entry.Component);
            Assert.Equal("Disk full", entry.Info);
            Assert.Equal(DeviceCommunicationEditor.LogSeverity.Warning, entry.Severity);
            Assert.True(CoreDumpCommandHelper.CoreDumpIsLoaded(app.ApplicationGuid));
            CoreDumpEventHandler.OnDeviceUpdating(null, new DeviceCancelEventArgs(s_nProject, app.DeviceGuid));
            Assert.False(CoreDumpCommandHelper.CoreDumpIsLoaded(app.ApplicationGuid));
        }

        [Fact]
        public void LoadCoreDump_ReadsEachLogEntryWithTheSeverityAndTimeStampItWasWrittenWith()
        {
            string stPath;
            OnlineApplication app = LoggedInApplication(out stPath);
            ((Controller)app.OnlineDevice).Log = new ILoggerEntries[]
            {
                new LogEntry { Severity = Core.LogSeverity.ERROR, CmpID = 7, TimeFormat = TimeFormat.Seconds, TimestampTick = 3600, Info = "Stopped" },
                new LogEntry { Severity = Core.LogSeverity.WARNING, CmpID = 7, TimeStamp = new DateTime(2020, 1, 1), Info = "Disk full" }
            };
            new CoreDumpCreator(app.ApplicationGuid).CreateAndStore(stPath);

            var reader = new CoreDumpReader(stPath, app.ApplicationGuid);
            reader.LoadAllSections();
            IImportedLoggerEntries[] entries = ((DeviceLogSection)reader.GetSection(TOC_TAGS.DEVICE_LOG)).LoggerEntries;
            reader.Close();

            Assert.Equal(new[] { "Disk full", "Stopped" }, entries.Select(e => e.Info));
            Assert.Equal(DeviceCommunicationEditor.LogSeverity.Error, entries[1].Severity);
            Assert.Equal(new DateTime(1970, 1, 1, 1, 0, 0).ToLocalTime().ToString("dd.MM.yyy HH:mm:ss"), entries[1].TimeStamp);
        }

        [Fact]
        public void LoadCoreDump_OfAnotherBuildIsRefused()
        {
            string stPath;
            OnlineApplication app = LoggedInApplication(out stPath);
            using (var writer = new BinaryWriter(File.Create(stPath)))
            {
                writer.Write(new byte[] { 0, 1, 0 });
                writer.Write(Guid.NewGuid().ToByteArray());
                writer.Write(Guid.NewGuid().ToByteArray());
                writer.Write(0);
            }

            var ex = Assert.Throws<ApplicationException>(() => CoreDumpCommandHelper.LoadCoreDump(app.ApplicationGuid, stPath));
            Assert.Contains("'Application'", ex.Message);
            Assert.False(CoreDumpCommandHelper.CoreDumpIsLoaded(app.ApplicationGuid));
        }

        [Fact]
        public void LoadAllSections_MarksACutAreaInvalid()
        {
            string stPath;
            OnlineApplication app = LoggedInApplication(out stPath);
            new CoreDumpCreator(app.ApplicationGuid).CreateAndStore(stPath);
            using (var stream = File.Open(stPath, FileMode.Open))
                stream.SetLength(stream.Length - 2);

            var reader = new CoreDumpReader(stPath, app.ApplicationGuid);
            reader.LoadAllSections();
            Assert.True(reader.ContainsInvalidSections);
            Assert.Empty(reader.GetValueForAddressInfo(new Address { Area = 0, Offset = 4, Size = 4 }));
            reader.Close();
        }

        [Fact]
        public void LoadAllSections_ReadsTheSectionsAfterOneThatFailsToLoad()
        {
            string stPath;
            OnlineApplication app = LoggedInApplication(out stPath);
            new CoreDumpCreator(app.ApplicationGuid).CreateAndStore(stPath);
            // The table of contents lists call stack, raw stack, device log and area (flags byte, tag, offset, size);
            // the device log's offset is pointed past the end of the file, so loading that section fails.
            byte[] bytes = File.ReadAllBytes(stPath);
            int nEntry = Enumerable.Range(0, bytes.Length - 52).Single(i =>
                new uint[] { 2, 3, 4, 1 }.Select((tag, n) => BitConverter.ToUInt32(bytes, i + 1 + 13 * n) == tag).All(b => b));
            BitConverter.GetBytes(0x7FFFFFF0u).CopyTo(bytes, nEntry + 2 * 13 + 5);
            File.WriteAllBytes(stPath, bytes);

            var reader = new CoreDumpReader(stPath, app.ApplicationGuid);
            reader.LoadAllSections();
            Assert.True(reader.ContainsInvalidSections);
            Assert.Equal(new byte[] { 0x44, 0x33, 0x22, 0x11 }, reader.GetValueForAddressInfo(new Address { Area = 0, Offset = 4, Size = 4 }));
            reader.Close();
        }
    }
}
