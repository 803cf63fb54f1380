using System.IO;
using System.Reflection;
using Xunit;

namespace ALDARIO.Combivis.Setup.Tests
{
    public class SetupProgramTests
    {
        private static void RunMain(params string[] args)
        {
            var program = Assembly.Load("095_ALDARIOCombivisSetup").GetType("ALDARIO.Combivis.Setup.AssemblyListCreater");
            program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
        }

        private static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void UninstallListsTheAssembliesOfTheFolderAndItsSubfolders()
        {
            var scan = NewFolder();
            var output = NewFolder();
            Directory.CreateDirectory(Path.Combine(scan, "sub"));
            File.Copy(typeof(Xunit.Assert).Assembly.Location, Path.Combine(scan, "sub", "xunit.assert.dll"));
            File.WriteAllText(Path.Combine(scan, "native.dll"), "not an assembly");

            RunMain("uninstall", scan, output);

            var lines = File.ReadAllLines(Path.Combine(output, "uninstallList.lst"));
            Assert.Equal(new[] { typeof(Xunit.Assert).Assembly.FullName }, lines);
        }

        [Fact]
        public void TooFewArgumentsOrAnotherModeWriteNoFile()
        {
            var output = NewFolder();
            RunMain("uninstall", output);
            RunMain("install", NewFolder(), output);
            Assert.Empty(Directory.GetFiles(output));
        }
    }
}
