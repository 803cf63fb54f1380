using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

// The tests start the one host of the process: they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TestDriverIECUnit.Tests
{
    /// <summary>The run of an IEC unit test element of a test script, as the test manager runs it: through 197's element factory, which gets 249's run context by its factory's guid.</summary>
    public class IecUnitTestRunTests
    {
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });
        static readonly Guid ELEMENT_FACTORY = new Guid("BFDD2F39-0931-4959-A946-CB946384634C");
        static readonly Guid GUID_POU = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
        static readonly Guid GUID_ST = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");

        class Runner : ITestScriptRunner
        {
            public readonly List<Tuple<TestState, string>> Exits = new List<Tuple<TestState, string>>();
            public bool Canceled => false;
            public bool Skip { get; set; }
            public ITestAction OnTestActionEnter(string stRunner, string stVerb, string stTitle, string stDescription = null) => null;
            public ITestScriptTestCase OnTestCaseEnter(string stTitle) => null;
            public void OnTestStepExit(ITestScriptAcceptor testStep, TestState state, string stTestInfo, ITestReportArguments reportArgs = null) => Exits.Add(Tuple.Create(state, stTestInfo));
        }

        class Context : IExecutionContext, IScopeObjects, IReportHelper
        {
            readonly Dictionary<string, object> _objects = new Dictionary<string, object>();
            public bool IsCalibration => false;
            public IScopeObjects ScopeObjects => this;
            public IReportHelper ReportHelper => this;
            public ITesteeVersionInformations2 TesteeVersions => null;
            public bool AddResultInformation(string stInformation, Scope scope = Scope.Execution) => true;
            public void AddFile(string stFilePath, out string stInternalName) => throw new NotSupportedException();
            public Stream CreateFile(string stBaseName, out string stInternalName) => throw new NotSupportedException();
            public void Add(string stName, object state, Scope scope) => _objects[scope + stName] = state;
            public bool Contains(string stName, Scope scope) => _objects.ContainsKey(scope + stName);
            public object Get(string stName, Scope scope) => _objects[scope + stName];
            public void Remove(string stName, Scope scope) => _objects.Remove(scope + stName);
        }

        /// <summary>Runs an IEC unit test element in a new primary project (with an application holding a test POU when asked).</summary>
        static Tuple<TestState, string> Run(bool bWithApplication)
        {
            _ = s_host.Value;
            int nProject = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".project"), true).Handle;
            if (bWithApplication)
            {
                IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
                Guid gdApp = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App", -1);
                var pou = (IPOUObject)ComponentManager.Singleton.CreateInstance(GUID_POU);
                ((ITextVarDeclObject)pou.Interface).TextDocument.Text = "{attribute 'test'}\nFUNCTION_BLOCK TC_Motor\nVAR\nEND_VAR";
                var code = (ISTImplementationObject)ComponentManager.Singleton.CreateInstance(GUID_ST);
                pou.Implementation = (IObject)code;
                objectMgr.AddObject(nProject, gdApp, Guid.NewGuid(), pou, "TC_Motor", -1);
                SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication = gdApp;
            }
            var factory = ComponentManager.Singleton.CreateInstance<ITestScriptSequenceElementFactory>(ELEMENT_FACTORY);
            ITestScriptSequenceElement element = factory.CreateElement();
            var runner = new Runner();
            ((ITestScriptSequenceElementRunner)factory).Execute(element, runner, new Context());
            return runner.Exits.Single();
        }

        [Fact]
        public void RunningTheTestsOfAnApplicationThatIsNotLoggedIn_FailsTheStepForWantOfAController()
        {
            Tuple<TestState, string> exit = Run(true);

            Assert.Equal(TestState.Failed, exit.Item1);
            Assert.Equal("There is no connection to the controller of the application: log in before the test.", exit.Item2);
        }

        [Fact]
        public void RunningWithoutAnActiveApplication_FailsTheStep()
        {
            Tuple<TestState, string> exit = Run(false);

            Assert.Equal(TestState.Failed, exit.Item1);
            Assert.Equal("The primary project has no active application.", exit.Item2);
        }
    }
}
