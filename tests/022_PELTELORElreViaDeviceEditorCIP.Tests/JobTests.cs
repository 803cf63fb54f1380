using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorCIP.Mapping;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LicenseManagement;
using Xunit;

namespace CipTests
{
    /// <summary>One test per job of the EtherNet/IP plug-in's pieces, through its classes as the program creates them.</summary>
    public class JobTests
    {
        public static readonly Guid METRIC_PROVIDER = new Guid("{AE51639C-BDDE-4F01-91A6-D839B6303B6E}");

        [Fact]
        public void TheMetricCountsTheProcessDataOfTheConnectionsOfTheAdaptersBelowTheController()
        {
            using (var project = new CipProject())
            {
                project.Adapter("Drive").Connector.AddConnection(0, "Exclusive Owner", 4, 8);
                project.Adapter("Drive").Connector.AddConnection(1, "Listen Only", 2, 0);
                project.Adapter("Valves").Connector.AddConnection(0, "Exclusive Owner", 16, 16);
                ILicensedSoftwareMetricProvider provider = ComponentManager.Singleton.CreateInstance<ILicensedSoftwareMetricProvider>(METRIC_PROVIDER).Duplicate();

                provider.Initialize(project.Handle, project.Plc);
                provider.CodeChanged(Guid.Empty, false);

                Assert.True(provider.Available);
                Assert.Equal(46UL, provider.Size);
                Assert.Equal(new[] { "Drive 14", "Valves 32" }, provider.Metrics.Select(m => m.Description + " " + m.Size).OrderBy(s => s));
                Assert.Equal("Bytes", provider.Unit);
                Assert.Equal("Fieldbus", ((IDisplayableLicensedSoftwareMetricsItem)provider.Category).Description);
                Assert.Equal("EtherNet/IP process data", ((IDisplayableLicensedSoftwareMetricsItem)provider).Description);
            }
        }

        [Fact]
        public void TheCreatorMakesAChannelWithOnlineAndOfflineParametersForEachMemberOfTheConnectionsAssemblies()
        {
            Host.Start();
            var connector = new TestConnector { ModuleType = 101 };
            long input = 0x10000, output = 0x20000;

            new CipParameterMappingCreator(connector).CreateMapping(Host.DriveConnection(4, 2), ref input, ref output);

            TestParameterSet parameters = connector.Parameters;
            Assert.Equal(0x10002, input);
            Assert.Equal(0x20002, output);
            Assert.Equal(new[] { "Exclusive Owner" }, parameters.Sections.Select(s => s.Name));
            Assert.Equal(new[] { "Speed std:UINT in", "Mode std:ARRAY[0..1] OF BYTE in", "Enable std:BYTE out", "Mode std:USINT out" },
                parameters.Where(p => p.ChannelType != ChannelType.None).Select(p => p.VisibleName + " " + ((TestElement)p).TypeName + " " + (p.ChannelType == ChannelType.Input ? "in" : "out")));
            TestElement online = parameters[0x10010000], offline = parameters[0x20010000];
            Assert.Equal("1", online.DriverSpecific);
            Assert.Equal(new[] { "True", "16", "2" }, new[] { "ReadOnly", "BitSize", "DataSize" }.Select(e => online[e].Value));
            Assert.Equal(new[] { "'Speed'", "'Motor speed, measured'", "'UINT'" }, new[] { "Name", "HelpString", "DataType" }.Select(e => offline[e].Value));
            Assert.False(offline.Download);
            Assert.Equal(0, parameters.Updates);
        }
    }
}
