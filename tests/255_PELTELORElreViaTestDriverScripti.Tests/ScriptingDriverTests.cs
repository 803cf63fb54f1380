using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace TestDriverScripting.Tests
{
    public class ScriptingDriverTests
    {
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        /// <summary>The runner as the test manager finds it (host started): a plug-in type implementing ITestRunner2, by its name.</summary>
        static ITestRunner2 Runner()
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == "TestManager.Scripting");
        }

        static TestAction Script(string stCommand) => new TestAction("double it", "TestManager.Scripting", "ExecuteScript").Set("Command", stCommand);

        [Fact]
        public void ExecuteScriptRunsWithInputsAndReportHelperAndGivesOutputs()
        {
            var context = new Context();
            var args = new TestCaseArguments(new TestCaseArgument("a", 21), new TestCaseArgument("result", null));

            Runner().Execute(Script("result = a * 2\nreportHelper.add_to_test_case('doubled %d' % a)"), args, args, context);

            Assert.Equal(42, args.Find("result").Value);
            Assert.Equal(new[] { (Scope.TestCase, "doubled 21") }, context.Lines);
        }

        [Fact]
        public void ASyntaxErrorFailsTheStepWithItsPosition()
        {
            var args = new TestCaseArguments();
            var e = Assert.Throws<TestFailedException>(() => Runner().Execute(Script("x = 1\nif x\n"), args, args, new Context()));
            Assert.Contains("double it (2,", e.Message);
        }

        /// <summary>The driver gives the test editor the script page of a step: it shows the step's script, comments coloured.</summary>
        [Fact]
        public void TheScriptPageShowsTheStepsScriptWithItsCommentsColoured()
        {
            var configurator = (PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfigurator)Runner();
            var page = configurator.CreateConfigPages(Script("# doubles a\nresult = a * 2"))[0];
            page.Reload();

            SynEdControl editor = page.Control.Controls.Find("_pythonScriptSynEdControl", true).OfType<SynEdControl>().Single();
            Assert.Equal("# doubles a\nresult = a * 2", editor.Text.Replace("\r\n", "\n"));
            Assert.Equal(Color.Teal, editor.Properties.SyntaxStyles[editor.GetToken(0, 0).Id].ForegroundColor);
        }

        /// <summary>The script page's editor marks each tab with an arrow across the tab's width, at the places the editor gives for the text.</summary>
        [Fact]
        public void ATabOfTheScriptIsMarkedWithAnArrowAcrossItsWidth()
        {
            var editor = new SynEdControl { Text = "\tx" };
            editor.Properties.TabSize = 4;
            Type arrows = typeof(PELTELOR.ElreVia.TestDriverScripting.TestRunner).Assembly.GetType("PELTELOR.ElreVia.TestDriverScripting.TabCharactersExtension", true);
            Point left = editor.OffsetToXY(0, 0), right = editor.OffsetToXY(0, 1);

            using (var bitmap = new Bitmap(right.X + 10, editor.TextArea.LineHeight))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    ((TextAreaExtension)Activator.CreateInstance(arrows, editor)).PaintValidLine(g, 0, 0, 0, 2, 0);

                Assert.Contains(Color.Orange.ToArgb(), Enumerable.Range(0, bitmap.Height).Select(y => bitmap.GetPixel((left.X + right.X) / 2, y).ToArgb()));
            }
        }

        class Context : IExecutionContext, IReportHelper, IScopeObjects
        {
            readonly Dictionary<string, object> _objects = new Dictionary<string, object>();
            public readonly List<(Scope, string)> Lines = new List<(Scope, string)>();

            public bool IsCalibration => false;
            public IScopeObjects ScopeObjects => this;
            public IReportHelper ReportHelper => this;

            public void Add(string stName, object state, Scope scope) => _objects[scope + stName] = state;
            public bool Contains(string stName, Scope scope) => _objects.ContainsKey(scope + stName);
            public object Get(string stName, Scope scope) => _objects[scope + stName];
            public void Remove(string stName, Scope scope) => _objects.Remove(scope + stName);

            public ITesteeVersionInformations2 TesteeVersions => null;
            public bool AddResultInformation(string stInformation, Scope scope = Scope.Execution) { Lines.Add((scope, stInformation)); return true; }
            public void AddFile(string stFilePath, out string stInternalName) => throw new NotSupportedException();
            public Stream CreateFile(string stBaseName, out string stInternalName) => throw new NotSupportedException();
        }
    }
}
