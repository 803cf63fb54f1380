using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online.OnlineManager;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.TaskConfig;
using Xunit;

namespace PELTELOR.ElreVia.TaskObject.Tests
{
    /// <summary>The task object plug-in as the host gets its classes from the component model.</summary>
    public class TaskObjectTests
    {
        class Device : IObject { public IMetaObject MetaObject { get; set; } }
        /// <summary>A task configuration whose checker refuses the names of tasks it already has.</summary>
        class TaskConfig : ITaskConfigObject, ITaskChecker6
        {
            public readonly List<string> TaskNames = new List<string>();
            public IMetaObject MetaObject { get; set; }
            public ITaskChecker Checker => this;
            public bool CheckPriority(string stPriority, int nMin, int nMax) => true;
            public bool CheckSensitivity(string stSensitivity) => true;
            public bool CheckPOUName(string stPouName) => true;
            public bool CheckTaskName(string stName, ref string stMessage)
            {
                if (!TaskNames.Contains(stName))
                    return true;
                stMessage = "A task named " + stName + " exists already.";
                return false;
            }
        }

        static readonly Guid TaskPouCall = new Guid("{413E2A7D-ADB1-4D2C-BE29-6AE6E4FAB820}");
        static readonly Guid PouCall = new Guid("{F194D1EF-7376-42ce-A729-4A5485A97A46}");
        static readonly Guid ArchiveWriter = new Guid("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}");
        static readonly Guid ArchiveReader = new Guid("{fc219efa-ad09-425e-9f61-dd7d291245d0}");
        static readonly Guid MetricProvider = new Guid("{AAAF1D59-CA69-4250-A380-9325784B91A1}");
        static readonly Guid DownloadProvider = new Guid("{3CD147C4-5EFD-4FE6-A7D2-1C22469152EE}");

        static readonly int s_nProject;

        static TaskObjectTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            s_nProject = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".project"), true).Handle;
        }

        static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        static Guid Add(Guid gdParent, IObject obj, string stName) => ObjectMgr.AddObject(s_nProject, gdParent, Guid.NewGuid(), obj, stName, -1);

        /// <summary>A new task, from the plug-in that implements ITaskObject (as the host adds a task).</summary>
        static TaskObject NewTask() => (TaskObject)ComponentManager.Singleton.CreateInstance<ITaskObject>(ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITaskObject).FullName).Single());

        [Fact]
        public void TaskHoldsItsPouCallsAndStoresItsWatchdog()
        {
            var config = new TaskConfig();
            Guid gdConfig = Add(Guid.Empty, config, "Task Configuration");
            TaskObject task = NewTask();
            Guid gdTask = Add(gdConfig, task, "MainTask");
            var call = (TaskPOUCallObject)ComponentManager.Singleton.CreateInstance<ITaskPOUCallObject>(TaskPouCall);
            Assert.True(call.AcceptsParentObject(task));
            Assert.False(call.AcceptsParentObject(config));
            Guid gdCall = Add(gdTask, call, "PLC_PRG");
            Assert.Equal(new[] { gdTask }, ((TaskPOUCallObject)ObjectMgr.GetObjectToRead(s_nProject, gdCall).Object).ObjectsToUpdate);
            var pou = ComponentManager.Singleton.CreateInstance<IPouObject>(PouCall);
            pou.Name = "PLC_PRG";
            task.POUs.Add(pou);
            Assert.Equal("PLC_PRG", task.POUs[0].Name);

            task.Watchdog.Enabled = true;
            task.Watchdog.Time = "20";
            task.Watchdog.TimeUnit = "us";
            task.Watchdog.Sensitivity = "3";
            var stream = new MemoryStream();
            var writer = ComponentManager.Singleton.CreateInstance<IArchiveWriter>(ArchiveWriter);
            writer.Initialize(stream, Encoding.UTF8);
            writer.Save(task.Watchdog);
            stream.Position = 0;
            var reader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(ArchiveReader);
            reader.Initialize(stream);
            var stored = (IWatchdog)reader.Load();
            Assert.Equal(new object[] { true, "20", "us", "3" }, new object[] { stored.Enabled, stored.Time, stored.TimeUnit, stored.Sensitivity });
        }

        [Fact]
        public void WizardPageRefusesATakenNameAndShowsTheTaskLimit()
        {
            var config = new TaskConfig();
            config.TaskNames.Add("MainTask");
            using (var page = new TaskObjectWizardPage { TaskConfigObject = config })
            {
                var errorProvider = (ErrorProvider)typeof(TaskObjectWizardPage).GetField("_errorProvider", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(page);
                page.NameControl.Text = "MainTask";
                string stMessage = null;
                Control failed = null;
                Assert.False(page.Validate(ref stMessage, ref failed));
                Assert.Same(page.NameControl, failed);
                Assert.Equal("A task named MainTask exists already.", errorProvider.GetError(page.NameControl));

                page.MaxTasksReached = true;
                page.NameControl.Text = "Task2";
                Assert.Equal("The maximum number of tasks has been reached.", errorProvider.GetError(page.NameControl));
            }
        }

        [Fact]
        public void MetricCountsTheExplicitTasksOfTheDevicesApplications()
        {
            Guid gdDevice = Add(Guid.Empty, new Device(), "Device");
            Guid gdApp = Add(gdDevice, new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App");
            Guid gdConfig = Add(gdApp, new TaskConfig(), "Task Configuration");
            Add(gdConfig, NewTask(), "MainTask");
            TaskObject implicitTask = NewTask();
            implicitTask.Implicit = true;
            Add(gdConfig, implicitTask, "ImplicitTask");

            var provider = ComponentManager.Singleton.CreateInstance<ILicensedSoftwareMetricProvider>(MetricProvider).Duplicate();
            provider.Initialize(s_nProject, gdDevice);
            Assert.Equal(1UL, provider.Size);
            Assert.Equal("App", provider.Metrics.Single().Description);

            // A task added later counts for the application above its task configuration.
            Guid gdTask2 = Add(gdConfig, NewTask(), "Task2");
            Assert.True(provider.ObjectAdded(gdTask2, gdConfig));
            var download = ComponentManager.Singleton.CreateInstance<ILicensedSoftwareMetricCheckableDuringDownloadProvider>(DownloadProvider);
            ILicensedSoftwareMetricCheckableDuringDownload metric = download.GetMetricForApplication(s_nProject, gdApp);
            Assert.Equal(5000, metric.ProductCode);
            Assert.Equal(2L, metric.Value);
        }

        [Fact]
        public void DownloadCheckRefusesAnApplicationNeverCounted()
        {
            var download = ComponentManager.Singleton.CreateInstance<ILicensedSoftwareMetricCheckableDuringDownloadProvider>(DownloadProvider);
            ILicensedSoftwareMetricCheckableDuringDownload metric = download.GetMetricForApplication(s_nProject, Guid.NewGuid());
            Assert.Equal(-1, metric.ProductCode);
            Assert.Equal((long)int.MaxValue, metric.Value);
        }
    }
}
