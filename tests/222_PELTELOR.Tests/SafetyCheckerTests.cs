using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyEditor;
using Xunit;

namespace SafetyChecker.Tests
{
    /// <summary>A host command of the test (the host's own build commands are not in the repository): it counts its runs.</summary>
    public abstract class CountingCommand : IStandardCommand
    {
        public static readonly Dictionary<Type, int> Runs = new Dictionary<Type, int>();
        public Guid Category => Guid.Empty;
        public string Name => GetType().Name;
        public string Description => Name;
        public string ToolTipText => Name;
        public Icon SmallIcon => null;
        public Icon LargeIcon => null;
        public string[] BatchCommand => new string[0];
        public string[] CreateBatchArguments() => new string[0];
        public void ExecuteBatch(string[] arguments) { Runs.TryGetValue(GetType(), out int n); Runs[GetType()] = n + 1; }
        public void AddedToUI() { }
        public void RemovedFromUI() { }
        public bool Enabled => true;
        public bool IsVisible(bool bContextMenu) => true;
    }

    [TypeGuid("{A0DA4287-64ED-459e-81F0-98AB3667A58F}")]
    public class BuildCommand : CountingCommand { }

    [TypeGuid("{50dc8f97-9e21-4b15-a504-ea2549ab61e0}")]
    public class RebuildCommand : CountingCommand { }

    /// <summary>A safety application of the test whose generated code is the given bytes and CRC.</summary>
    public class SafetyApplication : IObject, ISafetyApplicationObject, ISafetyCodeProvider
    {
        public byte[] Code = new byte[0];
        public uint Crc;
        public IMetaObject MetaObject { get; set; }
        public ISafetyCheckerParams CheckerParams => new Params();

        class Params : ISafetyCheckerParams
        {
            public bool WarningsAsErrors => false;
        }

        public void GetSafetyCode(ref byte[] safetyCodeData, ref uint safetyCodeSize, ref IApplicationPositions appPositions)
        {
            safetyCodeData = Code;
            safetyCodeSize = Crc;
            appPositions = SafetyCheckerTests.Checker().NewApplicationPositions();
            appPositions.SetData(MetaObject.ProjectHandle, MetaObject.ObjectGuid, new List<ICodeObjectPositions>());
        }
    }

    public class PlainApplication : IObject
    {
        public IMetaObject MetaObject { get; set; }
    }

    public class SafetyCheckerTests
    {
        static readonly Guid GUID_CheckerService = new Guid("{360129DD-EB39-4aca-BFF4-EF13014A2909}");
        static readonly Guid GUID_BuildCategory = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");

        static bool s_bStarted;

        static void StartHost()
        {
            if (!s_bStarted)
                ComponentManager.Singleton.CreateSystemInstances(null);
            s_bStarted = true;
        }

        internal static ICheckerService Checker()
        {
            return ComponentManager.Singleton.CreateInstance<ICheckerService>(GUID_CheckerService);
        }

        /// <summary>A new primary project whose active application is the given object.</summary>
        static IObject ActiveApplication(IObject application)
        {
            StartHost();
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".project"), true);
            project.ActiveApplication = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), application, "App", -1);
            return application;
        }

        static string[] BuildMessages()
        {
            IMessageCategory build = ComponentManager.Singleton.CreateInstance<IMessageCategory>(GUID_BuildCategory);
            return SystemInstances.MessageStorage.GetMessages(build).Select(m => m.Text).ToArray();
        }

        // Job: "Build" of the active application runs the original build, then checks the safety application's code.
        [Fact]
        public void Build_OfASafetyApplication_RunsTheBuildThenChecksItsCode()
        {
            ActiveApplication(new SafetyApplication { Code = new byte[] { 1, 2, 3, 4 }, Crc = 7 });
            ICommand build = SystemInstances.Engine.CommandManager.GetCommand(new Guid("{A0DA4287-64ED-459e-81F0-98AB3667A58F}"));

            build.ExecuteBatch(new string[0]);

            Assert.Equal(1, CountingCommand.Runs[typeof(BuildCommand)]);
            string[] messages = BuildMessages();
            Assert.Contains("Start SafetyChecker App", messages);
            Assert.Contains("The safety application code is corrupted (its CRC does not match).", messages);
            Assert.Contains(messages, m => m.StartsWith("Aborted SafetyChecker"));
        }

        // Job: while a safety application is active, the host's Rebuild (and Generate code, hex file, external library) is disabled.
        [Fact]
        public void Rebuild_IsDisabledOnlyWhileASafetyApplicationIsActive()
        {
            ICommand rebuild;
            ActiveApplication(new SafetyApplication());
            rebuild = SystemInstances.Engine.CommandManager.GetCommand(new Guid("{50dc8f97-9e21-4b15-a504-ea2549ab61e0}"));
            Assert.False(((IStandardCommand)rebuild).Enabled);

            ActiveApplication(new PlainApplication());
            Assert.True(((IStandardCommand)rebuild).Enabled);
        }

        // Job: the checker service tells the safety editors which identifiers and number types the safety language allows.
        [Fact]
        public void CheckerService_JudgesIdentifiersAndNumberTypes()
        {
            StartHost();
            ICheckerService checker = Checker();

            Assert.True(checker.IsSafetyIdentifier("Motor_1", false));
            Assert.False(checker.IsSafetyIdentifier("1Motor", false));
            Assert.Equal("SAFEINT", checker.TypeOfNumber(100));
            Assert.Equal("SAFEDINT", checker.TypeOfNumber(100000));
        }

        // Job: the checker service tells the safety editors which scopes and types each kind of safety code may declare.
        [Fact]
        public void CheckerService_TellsTheScopesAndTypesOfASafetyCodeClass()
        {
            StartHost();
            ICheckerService checker = Checker();

            Assert.Contains("VAR_INPUT", checker.GetUserVarScopes(CodeClass.FBBasic));
            Assert.Contains("SAFEBOOL", checker.GetUserVarTypes(CodeClass.PRGBasic));
        }

        // Job: the code checker parses the safety application's binary (its CRC matching) and reports what it finds.
        [Fact]
        public void CheckApplicationCode_OfCodeWithoutSections_FailsWithoutAnExecutionKey()
        {
            var application = (SafetyApplication)ActiveApplication(new SafetyApplication { Code = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 } });
            application.Crc = new SafetyCrcCalculator().CalculateEther32Crc(0x5AFEC0DE, application.Code);
            byte[] code = null; uint crc = 0; IApplicationPositions positions = null;
            application.GetSafetyCode(ref code, ref crc, ref positions);

            bool bOk = Checker().CheckApplicationCode(code, crc, positions, out byte[] execkey);

            Assert.False(bOk);
            Assert.Null(execkey);
            // Eight zero bytes parse, but hold no checker parameters: a project structure error ends the check.
            Assert.Equal(new[] { "Start SafetyChecker App", "Project structure error 92 (0): the safety application is incomplete.", "Aborted SafetyChecker 1 0" }, BuildMessages());
        }
    }
}
