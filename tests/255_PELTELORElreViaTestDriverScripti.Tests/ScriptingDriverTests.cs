using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
