using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online.OnlineManager;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.SoftMotion;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion.Tests
{
    /// <summary>The motion licence metrics as the licensing and online managers get them from the component model.</summary>
    public class SoftMotionMetricsTests
    {
        class Device : IObject { public IMetaObject MetaObject { get; set; } }
        const string Vendor = "ELREVIA";

        static readonly Guid AxesProvider = new Guid("{54C77D1A-7682-4E90-80A2-89CBFB8FC15D}");
        static readonly Guid DownloadProvider = new Guid("{8ADC5BA1-E618-4C1F-B985-7B77ED10EF96}");

        static int s_nProject;

        static SoftMotionMetricsTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            s_nProject = SystemInstances.Engine.Projects.CreateProject(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".project"), false).Handle;
        }

        static SoftMotionProfileMgr ProfileMgr => (SoftMotionProfileMgr)ComponentManager.Singleton.GetSystemInstance<ISoftMotionProfileMgr>();

        /// <summary>A device with one application whose compile context holds the given instances.</summary>
        static Guid AddApplication(out Guid gdDevice, params string[][] instances)
        {
            IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            gdDevice = objectMgr.AddObject(s_nProject, Guid.Empty, Guid.NewGuid(), new Device(), "Device", -1);
            Guid gdApp = objectMgr.AddObject(s_nProject, gdDevice, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "Application", -1);
            var languageModelMgr = (StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            CompiledApplication compiled = languageModelMgr.AddCompiledApplication(gdApp, "Application");
            foreach (string[] instance in instances)
                compiled.AddInstance(instance[0], instance[1], instance[2], Vendor);
            return gdApp;
        }

        [Fact]
        public void AxesMetricCountsTheLargerOfRealAxesWithoutEncodersAndVirtualAxes()
        {
            ProfileMgr.CurrentVersion = new Version(4, 14, 0, 0);
            Guid gdApp = AddApplication(out Guid gdDevice,
                new[] { "GVL.Axis1", "AXIS_REF_MAPPING_SM3", "SM3_Basic" },
                new[] { "GVL.Axis2", "AXIS_REF_MAPPING_SM3", "SM3_Basic" },
                new[] { "GVL.Encoder", "AXIS_REF_MAPPING_SM3", "SM3_Basic" },
                new[] { "GVL.Encoder", "ENCODER_REF_SM3", "SM3_Basic" },
                new[] { "GVL.Virtual", "AXIS_REF_VIRTUAL_SM3", "SM3_Basic" });

            var provider = ComponentManager.Singleton.CreateInstance<ILicensedSoftwareMetricProvider>(AxesProvider).Duplicate();
            provider.Initialize(s_nProject, gdDevice);
            provider.CodeChanged(gdApp, false);

            Assert.Equal(2UL, provider.Size);
            ILicensedSoftwareMetric application = provider.Metrics.Single();
            Assert.Equal("Application", application.Description);
            Assert.Equal(new ulong?[] { 2, 1 }, application.SubMetrics.Select(m => m.Size).ToArray());
        }

        [Fact]
        public void DownloadCheckReportsAxisGroupsAndInterpolatorsOfTheApplication()
        {
            ProfileMgr.CurrentVersion = new Version(4, 14, 0, 0);
            Guid gdApp = AddApplication(out _,
                new[] { "PLC_PRG.group", "AXIS_GROUP_REF_SM3", "SM3_Robotics" },
                new[] { "PLC_PRG.ipo", "SMC_Interpolator", "SM3_CNC" });

            var provider = ComponentManager.Singleton.CreateInstance<ILicensedSoftwareMetricCheckableDuringDownloadProvider>(DownloadProvider);
            ILicensedSoftwareMetricCheckableDuringDownload metric = provider.GetMetricForApplication(s_nProject, gdApp);

            Assert.Equal(12296, metric.ProductCode);
            Assert.Equal(2L, metric.Value);
        }

        [Fact]
        public void DownloadCheckRefusesMotionBelowTheLicensedSoftMotionVersion()
        {
            ProfileMgr.CurrentVersion = new Version(4, 13, 0, 0);
            Guid gdApp = AddApplication(out _, new[] { "PLC_PRG.group", "AXIS_GROUP_REF_SM3", "SM3_Robotics" });

            var provider = ComponentManager.Singleton.CreateInstance<ILicensedSoftwareMetricCheckableDuringDownloadProvider>(DownloadProvider);
            ILicensedSoftwareMetricCheckableDuringDownload metric = provider.GetMetricForApplication(s_nProject, gdApp);

            Assert.Equal(-1, metric.ProductCode);
            Assert.Equal(long.MaxValue, metric.Value);
        }

        [Fact]
        public void MetricsProviderGivesOtherComponentsTheRawCounts()
        {
            Guid gdApp = AddApplication(out _,
                new[] { "PLC_PRG.ipo", "SMC_Interpolator", "SM3_CNC" },
                new[] { "PLC_PRG.xipo", "SMC_XInterpolator", "SM3_CNC" });

            var provider = ComponentManager.Singleton.CreateInstance<ISoftMotionMetricsProvider>(ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ISoftMotionMetricsProvider).FullName).Single());
            ISoftMotionMetrics metrics = provider.GetMetricsForApplication(gdApp);

            Assert.Equal(new[] { "PLC_PRG.ipo", "PLC_PRG.xipo" }, metrics.CNCInterpolators);
            Assert.Equal(0, metrics.NumAxes);
            // An application that was never compiled has no figures.
            Assert.Equal(int.MaxValue, provider.GetMetricsForApplication(Guid.NewGuid()).NumAxisGroupsAndCNCInterpolators);
        }
    }
}
