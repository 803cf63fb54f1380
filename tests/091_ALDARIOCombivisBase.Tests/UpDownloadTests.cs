using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ALDARIO.Combivis.Base.Communication;
using ALDARIO.Combivis.Base.ParameterList;
using ALDARIO.Combivis.Base.ParameterList.UpDownload;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ALDARIO.Combivis.Base.Tests
{
    public class UpDownloadTests
    {
        static UpDownloadTests()
        {
            HostStart.Ensure();
            ListBuilder.LoadDescription();
        }

        [Fact]
        public void Download_WritesTheListsValuesToTheDevice_AndSkipsEntriesReadOnlyForUpDownload()
        {
            using (var device = new DeviceSimulator())
            {
                var settings = ComponentManager.Singleton.CreateInstance<IKEBChannelSettingsFactory>(new Guid("{AB6F25AE-B27B-4FC8-92BD-417057D1A346}"))
                    .CreateUDP("127.0.0.1", device.Port, 1, 500);
                Assert.True(ALDARIOCommScheduler.SINGLETON.OpenNewChannel(3, settings));
                IProject project = ListBuilder.NewProject("Download");
                var readOnly = ListBuilder.Parameter(0x2001, 1, 99);
                readOnly.AccessMode = ParameterAccessModes.ReadOnlyForUpDownload;
                IParameterList list = ListBuilder.AddList(project, "L", ListBuilder.Parameter(0x2000, 1, 300), ParameterListUtilities.CreateDelayEntry(-20), readOnly).GetViewModel();

                // as part 160 gets it
                IUpDownloadHelper helper = UpDownloadHelperFactory.CreateUpDownloadHelper();
                helper.GetType().GetProperty("Entries").SetValue(helper, new List<IParameterListEntry>(list.Entries));
                var states = new List<UpDownloadState>();
                EventHandler<UpDownloadStateEventArgs> onState = (s, e) => { lock (states) states.Add(e.UpDownloadState); };
                helper.GetType().GetEvent("StateOrProgressChanged").AddEventHandler(helper, onState);

                helper.StartDownload(false);
                var watch = Stopwatch.StartNew();
                while (watch.ElapsedMilliseconds < 10000)
                {
                    lock (states)
                        if (states.Contains(UpDownloadState.Finished) || states.Contains(UpDownloadState.Aborted))
                            break;
                    Thread.Sleep(20);
                }
                ALDARIOCommScheduler.SINGLETON.CloseChannel(3);
                project.Close();

                Assert.Contains(UpDownloadState.Finished, states);
                Assert.Equal(new[] { 300 }, device.Values.Values.ToArray());
            }
        }
    }
}
