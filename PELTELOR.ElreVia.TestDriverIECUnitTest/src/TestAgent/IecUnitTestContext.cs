// Written for this build: the run context of an IEC unit test step (IecUnitTestContext; not shipped), from its factory and the classes that serve it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.Exceptions;
using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.TestImplementations;
using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.TestImplementations.MultiTest;
using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.TestImplementations.TestTable;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution
{
    /// <summary>
    /// Runs the IEC unit tests of the active application as one step of a test script: generates the tester and testee
    /// POUs of the test tables into a folder of the project, compiles the application, logs in with a download, runs
    /// every test case of every test POU (those with the attribute 'test') on the controller, logs out and removes the
    /// generated folder. The step fails with the first error of the compile or the login, or with the failed test POUs.
    /// </summary>
    internal class IecUnitTestContext : IIecUnitTestContext
    {
        private const string FOLDER_NAME = "IecUnitTestGenerated";

        private readonly ITestScriptIecUnitTest4 _iecUnitTest;
        private readonly ITestScriptRunner _scriptRunner;
        private readonly IExecutionContext _context;
        private readonly List<FailedPou> _failedPous = new List<FailedPou>();

        internal IecUnitTestContext(ITestScriptIecUnitTest4 iecUnitTest, ITestScriptRunner scriptRunner, IExecutionContext context)
        {
            if (iecUnitTest == null)
                throw new ArgumentNullException("iecUnitTest");
            if (scriptRunner == null)
                throw new ArgumentNullException("scriptRunner");
            _iecUnitTest = iecUnitTest;
            _scriptRunner = scriptRunner;
            _context = context;
        }

        /// <summary>The project the tests run in (the primary project).</summary>
        internal int ProjectHandle { get; private set; }

        /// <summary>The folder the generated POUs of the test tables go to (made on the first table).</summary>
        internal IPSNode FolderNode
        {
            get
            {
                if (_folderNode == null)
                {
                    IProjectStructure structure = APEnvironment.ObjectMgr.GetProjectStructure(ProjectHandle);
                    Guid guidConflict;
                    string stName = structure.GetUniqueName(Guid.Empty, FOLDER_NAME, out guidConflict);
                    _folderNode = ((IProjectStructure9)structure).AddNode(Guid.NewGuid(), APEnvironment.CreateFolderObject(), stName);
                }
                return _folderNode;
            }
        }
        private IPSNode _folderNode;

        /// <summary>The test POUs that failed in the last run, each with its error.</summary>
        internal IList<FailedPou> FailedPous
        {
            get { return _failedPous; }
        }

        public void Execute()
        {
            string stTitle = string.IsNullOrEmpty(_iecUnitTest.Title) ? "IEC unit test" : _iecUnitTest.Title;
            ITestScriptTestCase testCase = _scriptRunner.OnTestCaseEnter(stTitle);
            TestState state;
            string stInfo;
            try
            {
                stInfo = Run();
                state = _failedPous.Count == 0 ? TestState.Succeeded : TestState.Failed;
            }
            catch (TestFailedException ex)
            {
                state = TestState.Failed;
                stInfo = ex.Message;
            }
            finally
            {
                RemoveGeneratedPous();
            }
            _scriptRunner.OnTestStepExit(testCase, state, stInfo);
        }

        private string Run()
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                throw new TestFailedException("There is no primary project.");
            ProjectHandle = project.Handle;
            Guid guidApplication = project.ActiveApplication;
            if (guidApplication == Guid.Empty)
                throw new TestFailedException("The primary project has no active application.");

            IPreCompileContext precompile = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApplication);
            ISignature[] signatures = precompile != null ? precompile.AllSignatures : new ISignature[0];
            var tests = new List<TestPouInformation>();
            foreach (ISignature signature in signatures.Where(s => s.HasAttribute("testparametersource")))
                tests.AddRange(CreateTestTablePous(signature, signatures));
            foreach (ISignature signature in signatures.Where(s => s.HasAttribute("test")))
                tests.Add(CreateTestPouInformation(signature.OrgName, signature.POUType == Operator.FunctionBlock, signature.GetAttributeValue("testcasename")));

            if (!APEnvironment.LanguageModelMgr.Compile(guidApplication))
                throw new IecUnitTestCompileException("The application could not be compiled.");
            var onlineApplication = APEnvironment.OnlineMgr.GetApplication(guidApplication);
            if (onlineApplication == null || !onlineApplication.IsLoggedIn)
                throw new IecUnitTestConnectException("There is no connection to the controller of the application: log in before the test.");

            var sbInfo = new StringBuilder();
            tests.Sort();
            foreach (TestPouInformation info in tests)
            {
                try
                {
                    using (var testPou = new TestPou(info, guidApplication))
                    {
                        long nCount = testPou.FetchTestCaseCount();
                        for (long i = 0; i < nCount; i++)
                        {
                            string stCaseInfo, stWarning;
                            testPou.ExecuteTestCase(i, info.TimeoutMs, out stCaseInfo, out stWarning);
                            if (!string.IsNullOrEmpty(stCaseInfo))
                                sbInfo.AppendLine(stCaseInfo);
                        }
                    }
                }
                catch (TestFailedException ex)
                {
                    _failedPous.Add(new FailedPou(info, ex.Message));
                }
            }
            foreach (FailedPou failed in _failedPous)
                sbInfo.AppendLine(failed.PouInfo.PouName + ": " + failed.Error);
            return sbInfo.ToString();
        }

        private TestPouInformation CreateTestPouInformation(string stPouName, bool bIsFunctionBlock, string stTestCaseName)
        {
            var info = new TestPouInformation(stPouName);
            info.IsFunctionBlock = bIsFunctionBlock;
            info.TestCaseName = string.IsNullOrEmpty(stTestCaseName) ? stPouName : stTestCaseName;
            return info;
        }

        /// <summary>The tester POU of each test table of the testee, generated with its testee POU into the folder.</summary>
        private IEnumerable<TestPouInformation> CreateTestTablePous(ISignature testee, ISignature[] signatures)
        {
            var testeeInfo = new TesteePouInformation(testee);
            foreach (string stSource in testeeInfo.TestTableSources)
            {
                int nDot = stSource.LastIndexOf('.');
                string stOwner = nDot > 0 ? stSource.Substring(0, nDot) : string.Empty;
                string stVariable = nDot > 0 ? stSource.Substring(nDot + 1) : stSource;
                ISignature owner = signatures.FirstOrDefault(s => string.Equals(s.OrgName, stOwner, StringComparison.OrdinalIgnoreCase));
                IVariable variable = owner != null ? owner.All.FirstOrDefault(v => string.Equals(v.OrgName, stVariable, StringComparison.OrdinalIgnoreCase)) : null;
                if (variable == null)
                    throw new TestFailedException("The test table " + stSource + " of " + testee.OrgName + " is not declared.");
                var array = variable.Type as IArrayType;
                ISignature rowType = array != null && array.Base != null ? signatures.FirstOrDefault(s => string.Equals(s.OrgName, array.Base.ToString(), StringComparison.OrdinalIgnoreCase)) : null;
                if (rowType == null)
                    throw new TestFailedException("The rows of the test table " + stSource + " are of no structure of the application.");
                var table = new TestTableInformation(variable, new TestTableTypeInformation(rowType), stOwner);
                string stTesterName;
                table.CreatePOUs(this, testeeInfo.PouPath, testeeInfo.ExecuteSerialized, out stTesterName);
                yield return CreateTestPouInformation(stTesterName, true, null);
            }
        }

        private void RemoveGeneratedPous()
        {
            if (_folderNode == null)
                return;
            APEnvironment.ObjectMgr.RemoveObject(ProjectHandle, _folderNode.ObjectGuid);
            _folderNode = null;
        }
    }
}
