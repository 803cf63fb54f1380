using System;
using System.Linq;
using ALDARIO.Combivis.Base.Communication;
using ALDARIO.Combivis.Base.Communication.SACB;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ALDARIO.Combivis.Tests
{
    public class CommunicationTests
    {
        static CommunicationTests()
        {
            HostStart.Ensure();
        }

        [Fact]
        public void SACBCommunicator_SendsAPackageThroughTheSchedulerAsDIN66019IITelegrams()
        {
            using (var device = new DeviceSimulator())
            {
                device.Values["C00" + "2004"] = 0;
                var settings = ComponentManager.Singleton.CreateInstance<IKEBChannelSettingsFactory>(new Guid("{AB6F25AE-B27B-4FC8-92BD-417057D1A346}"))
                    .CreateUDP("127.0.0.1", device.Port, 1, 500);
                Assert.True(ALDARIOCommScheduler.SINGLETON.OpenNewChannel(40, settings));
                var sacb = ComponentManager.Singleton.CreateInstance<ISACBCommunicator>(new Guid("{947DB127-3216-4129-943D-FD61BAD4548C}"));
                sacb.DeviceReference = 40;
                sacb.Address_SACBAccessMode = 0x2001;
                sacb.Address_SACBIndex = 0x2002;
                sacb.Address_SACBData = 0x2003;
                sacb.Address_SACBAcknowledge = 0x2004;

                sacb.sendSACBPackage(3, 7, -2, false);
                ALDARIOCommScheduler.SINGLETON.CloseChannel(40);

                Assert.Equal(new[] { "\u000401\u0002C00200100000001\u0003", "\u000401\u0002C00200200000307\u0003", "\u000401\u0002C002003FFFFFFFE\u0003", "\u000401C002004\u0005" },
                    device.Received.Select(t => t.EndsWith("\u0005") ? t : t.Substring(0, t.Length - 1)).ToArray());
            }
        }
    }
}
