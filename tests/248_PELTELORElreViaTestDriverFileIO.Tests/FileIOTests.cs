using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using Xunit;

namespace TestDriverFileIO.Tests
{
    public class FileIOTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "fileio-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_dir))
                Directory.Delete(_dir, true);
        }

        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        /// <summary>The runner as the test manager finds it (host started): a plug-in type implementing ITestRunner2, by its name.</summary>
        static ITestRunner2 Runner()
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == "TestManager.FileIO");
        }

        static TestAction Step(string stVerb) => new TestAction(stVerb, "TestManager.FileIO", stVerb);

        [Fact]
        public void FileActionsWriteReadCheckAndDeleteAFile()
        {
            ITestRunner2 runner = Runner();
            Directory.CreateDirectory(_dir);
            string path = Path.Combine(_dir, "out.txt");
            var args = new TestCaseArguments(new TestCaseArgument("name", "world"), new TestCaseArgument("result", null));

            runner.Execute(Step("WriteToFile").Set("FilePath", path).Set("WriteMode", "Create").Set("Encoding", "UTF-8")
                .Set("LineBreak", "\\n").Set("Text", "hello {name}\n"), args, args, null);
            runner.Execute(Step("ReadFromFile").Set("FilePath", path).Set("Variable", "result").Set("ReadMode", "String")
                .Set("TrimWhitespaces", "true").Set("Encoding", "UTF-8"), args, args, null);
            Assert.Equal("hello world", args.Find("result").Value);

            runner.Execute(Step("CheckExists").Set("CheckPath", path).Set("CheckExists", "true").Set("CheckType", "File"), args, args, null);
            runner.Execute(Step("DeleteFile").Set("Directory", _dir).Set("File", "out.txt"), args, args, null);
            Assert.False(File.Exists(path));
            Assert.Throws<TestFailedException>(() =>
                runner.Execute(Step("CheckExists").Set("CheckPath", path).Set("CheckExists", "true").Set("CheckType", "Any"), args, args, null));
        }

        [Fact]
        public void DirectoryActionsCreateClearAndDelete()
        {
            ITestRunner2 runner = Runner();
            var args = new TestCaseArguments();
            string sub = Path.Combine(_dir, "a", "b");

            runner.Execute(Step("CreateDirectory").Set("Directory", sub), args, args, null);
            Assert.True(Directory.Exists(sub));
            File.WriteAllText(Path.Combine(sub, "x.txt"), "x");

            runner.Execute(Step("ClearDirectory").Set("Directory", _dir), args, args, null);
            Assert.True(Directory.Exists(_dir));
            Assert.Empty(Directory.GetFileSystemEntries(_dir));

            runner.Execute(Step("DeleteDirectory").Set("Directory", _dir), args, args, null);
            Assert.False(Directory.Exists(_dir));
        }

        [Fact]
        public void WriteToFileWithAnEmptyTextWritesAnEmptyFile()
        {
            Directory.CreateDirectory(_dir);
            string path = Path.Combine(_dir, "empty.txt");
            var args = new TestCaseArguments();

            Runner().Execute(Step("WriteToFile").Set("FilePath", path).Set("WriteMode", "Create").Set("Encoding", "UTF-8")
                .Set("LineBreak", "\\n").Set("Text", ""), args, args, null);

            Assert.Equal("", File.ReadAllText(path));
        }

        [Fact]
        public void AMissingFileIsReportedWithItsPath()
        {
            string path = Path.Combine(_dir, "none.txt");
            var args = new TestCaseArguments();

            var ex = Assert.Throws<TestFailedException>(() =>
                Runner().Execute(Step("CheckExists").Set("CheckPath", path).Set("CheckExists", "true").Set("CheckType", "File"), args, args, null));

            Assert.Equal("No file exists at '" + path + "'", ex.Message);
        }

        [Fact]
        public void TheTestCaseEditorGetsThePageOfAStep()
        {
            _ = s_host.Value;
            ITestCaseConfigurator configurator = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestCaseConfigurator).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestCaseConfigurator>(g))
                .Single(c => c.Name == "TestManager.FileIO");

            Assert.Equal("PELTELOR.ElreVia.TestDriverFileIO.ConfigPages.CheckExistsPage", configurator.CreateConfigPages(Step("CheckExists")).Single().GetType().FullName);
        }

        [Fact]
        public void ValidationRejectsAnUnknownWriteModeButLeavesAnArgumentReferenceToTheRun()
        {
            var validator = (ITestActionConfigurationValidator)Runner();
            TestAction step = Step("WriteToFile").Set("FilePath", "f.txt").Set("Encoding", "UTF-8").Set("LineBreak", "\\n").Set("Text", "");

            Assert.Equal("WriteMode", validator.ValidateConfiguration(step.Set("WriteMode", "Truncate")).Cast<PELTELOR.ElreVia.TestManager.IConfigurationMessage>().Single().Name);
            Assert.Empty(validator.ValidateConfiguration(step.Set("WriteMode", "{mode}")));
        }
    }
}
