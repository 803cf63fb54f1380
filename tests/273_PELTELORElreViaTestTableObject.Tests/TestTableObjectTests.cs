using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestTableObject;
using TableObject = PELTELOR.ElreVia.TestTableObject.TestTableObject;
using Xunit;

namespace TestTableObjectPart.Tests
{
    /// <summary>The test table object: its factory, data model, XML form and language model, as the host creates them.</summary>
    public class TestTableObjectTests
    {
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        static T Create<T>(string stGuid) where T : class
        {
            _ = s_host.Value;
            return (T)ComponentManager.Singleton.CreateInstance(new Guid(stGuid));
        }

        static IObjectFactory2 Factory() { return Create<IObjectFactory2>("{b71a8181-ce71-4caf-a39e-9b8285f671cc}"); }
        static TestTableHelper Helper() { return Create<TestTableHelper>("{0aee85e7-b061-4926-95ea-d9c08071cf8c}"); }

        /// <summary>A table with one test case of one step: it sets input x and checks output y.</summary>
        static ITestTableObject SampleTable(TestTableHelper helper)
        {
            ITestTableObject table = (ITestTableObject)Factory().Create(new[] { "TT", "PLC_PRG", "input:x:INT", "output:y:BOOL" });
            ITestCase testCase = helper.CreateTestCase("TC1", TestCaseType.Normal, "first", "T#1s");
            ITestStep step = helper.CreateTestStep(3, "step one");
            step.Inputs.Add(helper.CreateAssignment("x", "5"));
            step.Conditions.Add(helper.CreateCheckVariable("y", CheckValueOperation.Equal, "TRUE"));
            testCase.Teststeps.Add(step);
            table.Add(testCase);
            return table;
        }

        static string ToXml(TestTableHelper helper, ITestTableObject table)
        {
            var sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb, helper.GetDefaultWriterSettings(false)))
                helper.WriteXml(table, writer);
            return sb.ToString();
        }

        static void ReadXml(TestTableHelper helper, ITestTableObject table, string stXml, bool bMerge)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(stXml), helper.GetDefaultReaderSettings()))
                helper.ReadXml(table, reader, bMerge);
        }

        [Fact]
        public void FactoryCreatesTheTableFromBatchArguments()
        {
            var table = (ITestTableObject)Factory().Create(new[] { "MyTable", "PLC_PRG", "input:a:INT", "output:b:BOOL", "input:c:REAL" });

            Assert.Equal("MyTable", table.Name);
            Assert.Equal("PLC_PRG", table.Testee);
            // Inputs come first, then outputs.
            Assert.Equal(new[] { "a:INT", "c:REAL", "b:BOOL" }, table.VariableTypeMapping.Select(v => v.Variable + ":" + v.Type).ToArray());
        }

        [Fact]
        public void FactoryRefusesTooFewArgumentsAndUnknownKinds()
        {
            Assert.Throws<ArgumentException>(() => Factory().Create(new[] { "OnlyName" }));
            Assert.Throws<InvalidOperationException>(() => Factory().Create(new[] { "T", "P", "inout:a:INT" }));
        }

        [Fact]
        public void WizardPageNeedsANameAndCreatesTheTable()
        {
            IObjectFactory2 factory = Factory();
            var page = (PELTELOR.ElreVia.Core.Views.IValidateableControl)factory.WizardPage;
            string stMessage = null;
            System.Windows.Forms.Control failed = null;

            Assert.False(page.Validate(ref stMessage, ref failed));
            Assert.Same(factory.ObjectNameControl, failed);
            Assert.Equal("Object name is missing.", stMessage);

            factory.AssignBatchArgumentsToWizardPage(factory.WizardPage, new[] { "FromWizard", "" });
            Assert.True(page.Validate(ref stMessage, ref failed));
            Assert.Equal("FromWizard", ((ITestTableObject)factory.Create()).Name);
        }

        [Fact]
        public void DataModelHoldsGroupsCasesStepsAndFindsElementsByPosition()
        {
            TestTableHelper helper = Helper();
            var table = (TableObject)Factory().Create(new[] { "T", "P", "input:x:INT" });
            ITestCaseGroup group = helper.CreateTestCaseGroup("G", "group");
            ITestCase testCase = helper.CreateTestCase("TC", TestCaseType.Normal, "", "");
            ITestStep step = helper.CreateTestStep("T#100ms");
            IAssignment assignment = helper.CreateAssignment("x", "7");
            step.Inputs.Add(assignment);
            testCase.Teststeps.Add(step);
            group.Add(testCase);
            table.Add(group);

            Assert.Same(group, testCase.Parent);
            Assert.Equal("T#100ms", ((ITimeSpanTestStepDuration)step.Duration).TimeSpan);
            // Joining the table gives every element of the group a position of the table.
            Assert.NotEqual(0, assignment.Position);
            Assert.Same(assignment, table.GetElement(assignment.Position));

            table.Remove(group);
            Assert.False(table.ContainsElement(assignment.Position));
        }

        // Fix: a step added to a second test case while still in the first one was held by both.
        [Fact]
        public void StepOfOneTestCaseIsNotAddedToAnother()
        {
            TestTableHelper helper = Helper();
            ITestCase first = helper.CreateTestCase("A", TestCaseType.Normal, "", "");
            ITestCase second = helper.CreateTestCase("B", TestCaseType.Normal, "", "");
            ITestStep step = helper.CreateTestStep();
            first.Teststeps.Add(step);

            Assert.Throws<InvalidOperationException>(() => second.Teststeps.Add(step));
            Assert.Same(first.Teststeps, step.Parent);
            Assert.Empty(second.Teststeps);
        }

        [Fact]
        public void XmlWrittenIsReadBackIntoANewTable()
        {
            TestTableHelper helper = Helper();
            string stXml = ToXml(helper, SampleTable(helper));

            var copy = (ITestTableObject)Factory().Create(new[] { "Other", "X" });
            ReadXml(helper, copy, stXml, false);

            Assert.Equal("PLC_PRG", copy.Testee);
            ITestCase testCase = (ITestCase)copy.Single();
            Assert.Equal("TC1", testCase.Name);
            ITestStep step = testCase.Teststeps.Single();
            Assert.Equal("5", step.Inputs.Single().Value);
            Assert.Equal("TRUE", ((ICheckValue)step.Conditions.Single()).Value);
            Assert.Equal(new[] { "x", "y" }, copy.VariableTypeMapping.Select(v => v.Variable).ToArray());
            Assert.Equal(stXml, ToXml(helper, copy));
        }

        [Fact]
        public void XmlMergeReplacesTheTypeOfAKnownVariableAndAddsNewOnes()
        {
            TestTableHelper helper = Helper();
            var source = (ITestTableObject)Factory().Create(new[] { "S", "P", "input:x:DINT", "output:z:WORD" });
            string stXml = ToXml(helper, source);
            ITestTableObject table = SampleTable(helper);

            ReadXml(helper, table, stXml, true);

            Assert.Equal(new[] { "x:DINT", "y:BOOL", "z:WORD" }, table.VariableTypeMapping.Select(v => v.Variable + ":" + v.Type).ToArray());
        }

        [Fact]
        public void XmlWithAnUnknownElementIsRejected()
        {
            TestTableHelper helper = Helper();
            string stXml = ToXml(helper, SampleTable(helper)).Replace("<teststeps>", "<teststeps><bogus/>");
            var table = (ITestTableObject)Factory().Create(new[] { "T", "P" });

            Assert.Throws<XmlException>(() => ReadXml(helper, table, stXml, false));
        }

        [Fact]
        public void LanguageModelPositionsKeepTheElementAndTellPragmaFromDeclaration()
        {
            var lmPosition = Create<ITestTableLMPosition>("{D0D8273F-64B3-48E7-AB85-E0617F25DCD1}");

            long pragma = lmPosition.GetPragmaPos(42, LMPositionColumns.StepTest_AssignOrDuration);
            long declaration = lmPosition.GetVarDeclPos(42, LMPositionColumns.StepTest_AssignOrDuration);

            Assert.Equal(42, lmPosition.GetElementPos(pragma));
            Assert.True(lmPosition.IsPragmaPos(pragma) && !lmPosition.IsVarDeclPos(pragma));
            Assert.True(lmPosition.IsVarDeclPos(declaration) && !lmPosition.IsPragmaPos(declaration));
            Assert.True(lmPosition.IsTableAttribute(lmPosition.GetPragmaPos(42, LMPositionTable.Timeout), LMPositionTable.Timeout));
        }

        [Fact]
        public void TableOfASavedProject_IsThereWhenTheProjectIsOpenedAgain()
        {
            TestTableHelper helper = Helper();
            ITestTableObject table = SampleTable(helper);
            string stPath = Path.Combine(Path.GetTempPath(), "TestTableObjectTests" + Guid.NewGuid().ToString("N") + ".project");
            IEngine engine = SystemInstances.Engine;
            IProject project = engine.Projects.CreateProject(stPath, true);
            SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), table, "TT", -1);
            try
            {
                // As the main window's File menu does: Save Project, then Open Project on the file.
                engine.CommandManager.GetBatchCommand("file", "save").ExecuteBatch(new string[0]);
                engine.CommandManager.GetBatchCommand("file", "open").ExecuteBatch(new[] { stPath });

                int nReopened = engine.Projects.PrimaryProject.Handle;
                Assert.NotEqual(project.Handle, nReopened);
                var reopened = (ITestTableObject)SystemInstances.ObjectMgr.GetAllObjects(nReopened)
                    .Select(g => SystemInstances.ObjectMgr.GetObjectToRead(nReopened, g).Object).Single(o => o is ITestTableObject);
                Assert.Equal(ToXml(helper, table), ToXml(helper, reopened));
            }
            finally
            {
                File.Delete(stPath);
            }
        }

        /// <summary>A language model builder (the stand-in host has none): it logs the text arguments of every call and makes
        /// every node a proxy of the same kind, castable to any interface.</summary>
        class Builder : System.Runtime.Remoting.Proxies.RealProxy, System.Runtime.Remoting.IRemotingTypeInfo
        {
            readonly List<string> _log;
            Builder(Type type, List<string> log) : base(type) { _log = log; }
            public static ILanguageModelBuilder3 New(List<string> log) => (ILanguageModelBuilder3)new Builder(typeof(ILanguageModelBuilder3), log).GetTransparentProxy();
            public string TypeName { get; set; }
            public bool CanCastTo(Type type, object o) => type.IsInterface;
            public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage msg)
            {
                var call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)msg;
                Type t = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                _log.AddRange(call.Args.OfType<string>());
                object result = t.IsInterface ? new Builder(t, _log).GetTransparentProxy() : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                    : t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
                return new System.Runtime.Remoting.Messaging.ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        // Fix: a step that waits for a condition was generated as a single-cycle step after a timed one.
        [Fact]
        public void LanguageModelGivesAConditionStepItsDurationType()
        {
            TestTableHelper helper = Helper();
            var table = (ITestTableObject)Factory().Create(new[] { "TT", "PLC_PRG", "output:y:BOOL" });
            ITestCase testCase = helper.CreateTestCase("TC", TestCaseType.Single, "", "");
            var duration = new ConditionTestStepDuration();
            duration.Conditions.Add(helper.CreateCheckVariable("y", CheckValueOperation.Equal, "TRUE"));
            testCase.Teststeps.Add(helper.CreateTestStep("T#1s"));
            testCase.Teststeps.Add(helper.CreateTestStep(duration, "wait for y"));
            table.Add(testCase);
            var log = new List<string>();
            SystemInstances.ObjectMgr.AddObject(SystemInstances.Engine.Projects.CreateProject("lm.project", true).Handle, Guid.Empty, Guid.NewGuid(), table, "TT", -1);

            table.GetStructuredLanguageModel(Builder.New(log));

            Assert.Contains(log, s => s.Contains("TM.DURATION.Condition"));
        }

        [Fact]
        public void LanguageModelOfAnEmptyTableIsNone()
        {
            var table = (ITestTableObject)Factory().Create(new[] { "T", "P" });

            // Without test cases there is nothing to generate; the builder is not asked.
            Assert.Null(table.GetStructuredLanguageModel(null));
        }

        // Fix: the wizard page's layout (.resx) was empty; as the Add Object dialog shows it, name and testee stand right
        // of their labels, the scan button below them and the variables' group fills the rest, each inside the page.
        [Fact]
        public void WizardPageShowsItsFieldsBesideTheirLabels()
        {
            var page = Factory().WizardPage;
            using (var form = new System.Windows.Forms.Form { ClientSize = new System.Drawing.Size(520, 364) })
            {
                page.Dock = System.Windows.Forms.DockStyle.Fill;
                form.Controls.Add(page);
                form.Show();
                // All of them are cells of one table, which fills the page.
                System.Drawing.Rectangle Bounds(string stName) => page.Controls.Find(stName, true).Single().Bounds;
                var table = page.Controls.Find("_tlpMain", true).Single();
                var name = Bounds("_tbName");
                var testee = Bounds("_tbTestee");
                var scan = Bounds("_bScanTestee");
                var group = Bounds("_gbInputsChecks");
                Assert.Equal("Testee:", page.Controls.Find("_lTestee", true).Single().Text);
                Assert.True(page.ClientRectangle.Contains(table.Bounds) && table.ClientRectangle.Contains(group) && group.Height > table.Height / 2
                    && name.Left > Bounds("_lName").Right && testee.Left > Bounds("_lTestee").Right && Bounds("_bInputAssistent").Left >= testee.Right
                    && testee.Top >= name.Bottom && scan.Top >= testee.Bottom && group.Top >= scan.Bottom, name + " " + testee + " " + scan + " " + group);
            }
        }
    }
}
