using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace PELTELOR.ElreVia.RepToolVisu.Tests
{
    /// <summary>Runs the tool as a program (its Main reads the command line), one action per start.</summary>
    public class RepToolVisuTests
    {
        static readonly string s_stProgramFolder = Path.GetDirectoryName(typeof(RepToolVisuTests).Assembly.Location);

        static (int, string) Run(params string[] args)
        {
            string stExe = Path.Combine(s_stProgramFolder, "220_PELTELORElreViaRepToolVisu.exe");
            string stArgs = string.Join(" ", args.Select(a => "\"" + a + "\""));
            bool bMono = Type.GetType("Mono.Runtime") != null;
            var psi = new ProcessStartInfo(bMono ? "mono" : stExe, bMono ? "\"" + stExe + "\" " + stArgs : stArgs)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = s_stProgramFolder
            };
            using (var process = Process.Start(psi))
            {
                var error = process.StandardError.ReadToEndAsync();
                string stOut = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, stOut + error.Result);
            }
        }

        static (int, string) RunAction(params string[] args)
        {
            return Run(new[] { "--profile=DIADesigner-AX" }.Concat(args).ToArray());
        }

        static string NewFolder()
        {
            string stFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(stFolder);
            return stFolder;
        }

        static string NewName() => "R" + Guid.NewGuid().ToString("N").Substring(0, 8);

        static string[] Listed(string stIni, string stName)
        {
            string stFile = Path.Combine(s_stProgramFolder, "Settings", stIni);
            return File.Exists(stFile) ? File.ReadAllLines(stFile).Where(l => l.StartsWith(stName + "\t")).ToArray() : new string[0];
        }

        [Fact]
        public void StartWithoutProfileOrWithTwoActionsFails()
        {
            var (nNoProfile, stNoProfile) = Run("--removeVisuElemRepos", "X");
            Assert.Equal(1, nNoProfile);
            Assert.Contains("No profile name specified.", stNoProfile);

            var (nTwo, stTwo) = RunAction("--removeVisuElemRepos", "--removeVisuStylesRepos", "X");
            Assert.Equal(1, nTwo);
            Assert.Contains("More than one action specified.", stTwo);
        }

        [Fact]
        public void VisualElementRepositoryIsCreatedMovedAndDestroyed()
        {
            string stName = NewName(), stOther = NewName();
            string stRoot = Path.Combine(NewFolder(), "repos");
            Assert.Equal(0, RunAction("--createVisuElemRepos", "--internal=true", stName, stRoot).Item1);
            Assert.Equal(0, RunAction("--createVisuElemRepos", stOther, NewFolder()).Item1);
            Assert.Equal(new[] { stName + "\t" + stRoot + "\tTrue" }, Listed("VisuElemRepositories.ini", stName));
            Assert.True(Directory.Exists(stRoot));

            Assert.Equal(0, RunAction("--moveVisuElemRepos", stOther, "0").Item1);
            string[] order = File.ReadAllLines(Path.Combine(s_stProgramFolder, "Settings", "VisuElemRepositories.ini")).Select(l => l.Split('\t')[0]).ToArray();
            Assert.True(Array.IndexOf(order, stOther) < Array.IndexOf(order, stName));

            Assert.Equal(0, RunAction("--destroyVisuElemRepos", stName).Item1);
            Assert.Equal(0, RunAction("--removeVisuElemRepos", stOther).Item1);
            Assert.Empty(Listed("VisuElemRepositories.ini", stName));
            Assert.False(Directory.Exists(stRoot));
            Assert.Equal(1, RunAction("--removeVisuElemRepos", stName).Item1);
        }

        [Fact]
        public void ElementsAreInstalledIntoAProfileAndUninstalled()
        {
            string stName = NewName(), stRoot = NewFolder();
            const string stLib = "Elems, 1.0.0.0 (Vendor)";
            Assert.Equal(0, RunAction("--createVisuElemRepos", stName, stRoot).Item1);
            try
            {
                Assert.Equal(0, RunAction("--installVisuElements", stName, stLib, "none", "P1", "Lamp, Meter").Item1);
                string stElements = Path.Combine(stRoot, "Profiles", "P1", "elements.txt");
                Assert.Equal(new[] { stLib + "\tLamp", stLib + "\tMeter" }, File.ReadAllLines(stElements));

                // an element that is not installed leaves the profile as it is
                Assert.Equal(2, RunAction("--uninstallVisuElements", stName, stLib, "P1", "Lamp,Gauge").Item1);
                Assert.Equal(0, RunAction("--uninstallVisuElements", stName, stLib, "p1", "lamp").Item1);
                Assert.Equal(new[] { stLib + "\tMeter" }, File.ReadAllLines(stElements));
            }
            finally
            {
                RunAction("--removeVisuElemRepos", stName);
            }
        }

        [Fact]
        public void StyleIsInstalledIntoAStylesRepositoryAndUninstalled()
        {
            string stName = NewName(), stRoot = NewFolder();
            string stStyle = Path.Combine(NewFolder(), "Flat.style");
            File.WriteAllLines(stStyle, new[] { "Name=Flat", "Version=1.0", "Vendor=Acme" });
            Assert.Equal(0, RunAction("--createVisuStylesRepos", stName, stRoot).Item1);
            try
            {
                Assert.Equal(0, RunAction("--installVisuStyle", stName, stStyle).Item1);
                Assert.True(File.Exists(Path.Combine(stRoot, "Acme", "Flat", "1.0", "Flat.style")));
                Assert.Equal(0, RunAction("--uninstallVisuStyle", stName, "Flat, 1.0 (Acme)").Item1);
                Assert.False(Directory.Exists(Path.Combine(stRoot, "Acme", "Flat", "1.0")));
                Assert.Equal(2, RunAction("--uninstallVisuStyle", NewName(), "Flat, 1.0 (Acme)").Item1);
            }
            finally
            {
                RunAction("--removeVisuStylesRepos", stName);
            }
            Assert.Empty(Listed("VisuStylesRepositories.ini", stName));
        }

        [Fact]
        public void ProfileCheckReportsAnElementInstalledTwice()
        {
            string stName = NewName(), stRoot = NewFolder();
            Assert.Equal(0, RunAction("--createVisuElemRepos", stName, stRoot).Item1);
            try
            {
                RunAction("--installVisuElements", stName, "A, 1.0 (V)", "none", "P1", "Lamp");
                Assert.Equal(0, RunAction("--checkVisualElementProfile", stName, "P1", "true").Item1);
                RunAction("--installVisuElements", stName, "B, 1.0 (V)", "none", "P1", "Lamp");
                var (nCode, stOut) = RunAction("--checkVisualElementProfile", stName, "P1", "false");
                Assert.Equal(2, nCode);
                Assert.Contains("The element 'Lamp' is installed more than once.", stOut);
                Assert.Equal(1, RunAction("--checkVisualElementProfile", stName, "P1", "maybe").Item1);
            }
            finally
            {
                RunAction("--removeVisuElemRepos", stName);
            }
        }

        [Fact]
        public void ProfileTextsAreExportedAndImported()
        {
            string stName = NewName(), stRoot = NewFolder(), stExport = NewFolder();
            Assert.Equal(0, RunAction("--createVisuElemRepos", stName, stRoot).Item1);
            try
            {
                RunAction("--installVisuElements", stName, "A, 1.0 (V)", "none", "P1", "Lamp");
                File.WriteAllLines(Path.Combine(stRoot, "Profiles", "P1", "texts.csv"), new[] { "Id\tDefault\tde", "On\tOn\tEin" });

                Assert.Equal(0, RunAction("--exportVisuProfileLocalization", stName, "P1", stExport, "false", "en").Item1);
                Assert.Equal(new[] { "Id\tDefault\ten", "On\tOn\t" }, File.ReadAllLines(Path.Combine(stExport, "P1.csv")));

                File.WriteAllLines(Path.Combine(stExport, "P1.csv"), new[] { "Id\tDefault\ten", "On\tOn\tOn (en)" });
                Assert.Equal(0, RunAction("--importVisuProfileLocalization", stName, "P1", stExport).Item1);
                Assert.Equal(new[] { "Id\tDefault\ten", "On\tOn\tOn (en)" }, File.ReadAllLines(Path.Combine(stRoot, "Profiles", "P1", "texts.csv")));

                Assert.Equal(1, RunAction("--importVisuProfileLocalization", stName, "P2", stExport).Item1);
            }
            finally
            {
                RunAction("--removeVisuElemRepos", stName);
            }
        }
    }
}
