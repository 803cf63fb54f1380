using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace ProfinetIO.Tests
{
    [Collection("Program")]
    public class JobTests
    {
        static readonly Guid METRIC_PROVIDER = new Guid("{B50E34BD-E71E-46D5-BC6A-8CAAA6290585}");

        /// <summary>
        /// The licence metric: per controller the bytes of process data of its devices and their modules (status bytes not
        /// counted); the controller and its devices are the relevant objects.
        /// </summary>
        [Fact]
        public void MetricCountsTheProcessDataOfTheControllersDevicesAndModules()
        {
            var project = Host.NewProject();
            try
            {
                int n = project.Handle;
                Guid plc = Host.AddController(n, "PN_Controller");
                Guid device = Host.AddDevice(n, plc, "Drive");
                Host.AddParameter(n, device, 81, 1000, "Status", ChannelType.Input, "std:DWORD");
                Host.AddParameter(n, device, 81, 1001, "Control", ChannelType.Output, "std:WORD");
                Guid module = Host.AddModule(n, device, "DI16");
                Host.AddParameter(n, module, 82, 1000, "Inputs", ChannelType.Input, "std:BYTE");
                Host.AddParameter(n, module, 82, 1001, "Alarm", ChannelType.Input, "std:BOOL");

                var provider = ComponentManager.Singleton.CreateInstance<ILicensedSoftwareMetricProvider>(METRIC_PROVIDER);
                Assert.True(provider.Available);
                provider.Initialize(n, plc);

                // 4 + 2 bytes of the device, 1 byte and 1 bit (a byte) of the module.
                Assert.Equal(8UL, provider.Size);
                ILicensedSoftwareMetric metric = Assert.Single(provider.Metrics);
                Assert.Equal(plc, metric.ObjectGuid);
                Assert.Equal("PN_Controller", metric.Description);
                Assert.Equal(8UL, metric.Size);
                Assert.True(provider.IsRelevantObject(n, plc, plc));
                Assert.True(provider.IsRelevantObject(n, device, plc));
            }
            finally
            {
                project.Close();
            }
        }
    }
}
