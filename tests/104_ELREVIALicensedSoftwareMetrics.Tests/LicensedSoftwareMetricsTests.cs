using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.CSharp;
using PELTELOR.ElreVia.BuildCommands;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online.OnlineManager;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.LicenseManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ELREVIA.LicensedSoftwareMetrics.Tests
{
    class TestObject : IObject
    {
        public IMetaObject MetaObject { get; set; }
    }

    class TestMetric : ILicensedSoftwareMetric
    {
        public string Description { get; set; }
        public Icon Icon => null;
        public ulong? Size { get; set; }
        public string Unit => "Axes";
        public Guid ObjectGuid { get; set; }
        public IEnumerable<ILicensedSoftwareMetric> SubMetrics => new ILicensedSoftwareMetric[0];
    }

    /// <summary>A metric provider as a plug-in brings one: it counts the objects of type TestObject below the device.</summary>
    [TypeGuid("{5A0F3C2E-9B71-4D46-8E1A-2C7D5B9E4F13}")]
    public class TestMetricProvider : ILicensedSoftwareMetricProvider
    {
        public static readonly List<string> Calls = new List<string>();
        int _nProject;
        Guid _gdDevice;

        public string Description => "Axes";
        public ILicensedSoftwareMetricsCategory Category => null;
        public Icon Icon => null;
        public bool Available => true;
        public ulong Size => (ulong)Metrics.Count();
        public IEnumerable<ILicensedSoftwareMetric> Metrics
        {
            get
            {
                if (_gdDevice == Guid.Empty || !SystemInstances.ObjectMgr.ExistsObject(_nProject, _gdDevice))
                    return new ILicensedSoftwareMetric[0];
                return SystemInstances.ObjectMgr.GetMetaObjectStub(_nProject, _gdDevice).SubObjectGuids
                    .Select(g => SystemInstances.ObjectMgr.GetMetaObjectStub(_nProject, g))
                    .Select(s => new TestMetric { Description = s.Name, Size = 1, ObjectGuid = s.ObjectGuid }).ToList();
            }
        }
        public string Unit => "Axes";
        public int SortOrder => 1;
        public IEnumerable<Type> RelevantObjectTypes => new[] { typeof(TestObject) };
        public bool IsRelevantObject(int nProjectHandle, Guid gdObject, Guid gdDevice) => true;
        public ILicensedSoftwareMetricProvider Duplicate() => new TestMetricProvider();
        public void Initialize(int iProjectHandle, Guid gdDevice) { _nProject = iProjectHandle; _gdDevice = gdDevice; }
        public bool ObjectAdded(Guid gdObject, Guid gdParentObject) { Calls.Add("added"); return true; }
        public bool ObjectRemoved(Guid gdObject) => true;
        public bool ObjectRenamed(Guid gdObject) => true;
        public void CodeChanged(Guid gdApplication, bool bClean) { Calls.Add("code changed " + gdApplication + " " + bClean); }
    }

    /// <summary>The errors shown (no message box); prompts answer with their default.</summary>
    class Errors : List<string>, IMessageService3
    {
        public void Error(string stMessage) => Add(stMessage);
        public void Warning(string stMessage) { }
        public void Information(string stMessage) { }
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Add(stMessage);
        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { }
        public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) => defaultResult;
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { selection = new bool[items?.Length ?? 0]; return defaultResult; }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey) => defaultResult;
        public void ResetStoredResult(string stStoredResultKey) { }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => defaultResult;
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => defaultResult;
    }

    public class LicensedSoftwareMetricsTests
    {
        static readonly Guid PAGE = new Guid("{998EA27A-1AE8-469F-9E01-9EC3B554D7B3}");
        static readonly Guid DOWNLOAD_PROVIDER = new Guid("{2EC3CB5C-3313-4EDC-85FB-A6FB6B4599DD}");
        static readonly Guid CLEANUP_PROVIDER = new Guid("{90AE3DE1-60AC-491A-B546-F3DA658701C5}");

        public LicensedSoftwareMetricsTests()
        {
            if (ComponentManager.Singleton.ActiveProfile == null)
                ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
        }

        /// <summary>A primary project with a device holding an application.</summary>
        static int MakeProject(out Guid gdDevice, out Guid gdApplication)
        {
            int nProject = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), "Metrics" + Guid.NewGuid() + ".project"), true).Handle;
            gdDevice = SystemInstances.ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), new TestObject(), "Device", -1);
            gdApplication = SystemInstances.ObjectMgr.AddObject(nProject, gdDevice, Guid.NewGuid(), new TestObject(), "Application", -1);
            return nProject;
        }

        [Fact]
        public void Page_ShowsTheMetricsOfTheDevice_AndNoLicenceLimit()
        {
            Guid gdDevice, gdApplication;
            int nProject = MakeProject(out gdDevice, out gdApplication);
            var page = (LicensedSoftwareMetricsPage)ComponentManager.Singleton.CreateInstance<IEditorPage>(PAGE);

            var errors = new Errors();
            ((IEngine2)SystemInstances.Engine).SetMessageService(errors);

            ((ILicensedSoftwareMetrics2)page).Initialize(nProject, gdDevice, null);
            ((ToolStripButton)page.Controls.OfType<ToolStrip>().Single().Items[0]).PerformClick();

            TreeTableViewNode row = page.Controls.OfType<TreeTableView>().Single().Nodes[0];
            Assert.Equal(new[] { $"No controller is reachable for device {gdDevice:B}." }, errors.ToArray());
            Assert.Equal("Licensed Software Metrics", page.PageName);
            Assert.Equal("Axes", row.CellValues[0].ToString());
            Assert.Equal("Application", row.Nodes[0].CellValues[0].ToString());
            Assert.Equal("not yet supported", row.CellValues[2].ToString());
        }

        [Fact]
        public void Page_ShowsItsToolBarAboveTheTableThatFillsTheRest()
        {
            Guid gdDevice, gdApplication;
            int nProject = MakeProject(out gdDevice, out gdApplication);
            var page = (LicensedSoftwareMetricsPage)ComponentManager.Singleton.CreateInstance<IEditorPage>(PAGE);
            ((ILicensedSoftwareMetrics2)page).Initialize(nProject, gdDevice, null);
            using (var form = new Form { ClientSize = new Size(640, 480) })
            {
                page.Dock = DockStyle.Fill;
                form.Controls.Add(page);
                form.PerformLayout();

                ToolStrip toolBar = page.Controls.OfType<ToolStrip>().Single();
                TreeTableView table = page.Controls.OfType<TreeTableView>().Single();
                Assert.Equal(new Rectangle(0, 0, 640, toolBar.Height), toolBar.Bounds);
                Assert.Equal(new Rectangle(0, toolBar.Height, 640, 480 - toolBar.Height), table.Bounds);
                Assert.Equal("Read licenses from device", toolBar.Items[0].Text);
            }
        }

        [Fact]
        public void DownloadCheck_ReportsAnUnknownCodeSize_AndBuildCleanTellsTheProviders()
        {
            Guid gdDevice, gdApplication;
            MakeProject(out gdDevice, out gdApplication);
            var downloadProvider = ComponentManager.Singleton.CreateInstance<ILicensedSoftwareMetricCheckableDuringDownloadProvider>(DOWNLOAD_PROVIDER);
            var cleanup = ComponentManager.Singleton.CreateInstance<IBuildCleanupProvider>(CLEANUP_PROVIDER);

            ILicensedSoftwareMetricCheckableDuringDownload metric = downloadProvider.GetMetricForApplication(0, gdApplication);
            cleanup.Clean(gdApplication);

            Assert.Equal(-1, metric.ProductCode);
            Assert.Equal(long.MaxValue, metric.Value);
            Assert.Contains("code changed " + gdApplication + " True", TestMetricProvider.Calls);
        }

        [Fact]
        public void DownloadCheck_AfterBuildClean_ReportsTheUserCodeSizeOfTheApplication()
        {
            Guid gdDevice, gdApplication;
            MakeProject(out gdDevice, out gdApplication);
            var downloadProvider = ComponentManager.Singleton.CreateInstance<ILicensedSoftwareMetricCheckableDuringDownloadProvider>(DOWNLOAD_PROVIDER);
            ComponentManager.Singleton.CreateInstance<IBuildCleanupProvider>(CLEANUP_PROVIDER).Clean(gdApplication);

            ILicensedSoftwareMetricCheckableDuringDownload metric = downloadProvider.GetMetricForApplication(0, gdApplication);

            // The stand-in host has no compiler: a cleaned application has no compiled code, so no user code.
            Assert.Equal(5001, metric.ProductCode);
            Assert.Equal(0, metric.Value);
        }

        [Fact]
        public void CodeExclusionFilter_WithoutItsKeyFlag_EndsTheProcess()
        {
            string stBin = AppDomain.CurrentDomain.BaseDirectory;
            string stFolder = Path.Combine(Path.GetTempPath(), "ExclusionFilter" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(stFolder);
            foreach (string stFile in new[] { "ElreVia.StandIn.dll", "104_ELREVIALicensedSoftwareMetrics.dll" })
                File.Copy(Path.Combine(stBin, stFile), Path.Combine(stFolder, stFile));
            var parameters = new CompilerParameters(new[] { "System.dll", Path.Combine(stFolder, "ElreVia.StandIn.dll") },
                Path.Combine(stFolder, "Check.exe")) { GenerateExecutable = true };
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, @"
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online.OnlineManager;
using PELTELOR.ElreVia.LicenseManagement;
[TypeGuid(""{7E3B1D92-4A6C-4F05-B8D1-0C9E2F5A7B36}"")]
public class UnflaggedFilter : ILicensedCodeExclusionFilter
{
    public bool IsUserCode(ISignature s, ICompiledPOU c, ILMCompiledApplicationSet a) { return true; }
}
public static class Program
{
    public static int Main()
    {
        ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
        ComponentManager.Singleton.CreateSystemInstances(null);
        var provider = ComponentManager.Singleton.CreateInstance<ILicensedSoftwareMetricCheckableDuringDownloadProvider>(new Guid(""{2EC3CB5C-3313-4EDC-85FB-A6FB6B4599DD}""));
        Console.WriteLine(""checking"");
        provider.GetMetricForApplication(0, Guid.NewGuid());
        Console.WriteLine(""still running"");
        return 3;
    }
}");
            Assert.Empty(compiled.Errors);
            bool bMono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(bMono ? "mono" : parameters.OutputAssembly, bMono ? "\"" + parameters.OutputAssembly + "\"" : "")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = stFolder
            };

            string stOutput;
            int nExitCode;
            using (Process process = Process.Start(start))
            {
                stOutput = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                nExitCode = process.ExitCode;
            }
            Directory.Delete(stFolder, true);

            Assert.Contains("checking", stOutput);
            Assert.DoesNotContain("still running", stOutput);
            Assert.Equal(0, nExitCode);
        }
    }
}
