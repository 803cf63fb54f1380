using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Scan;

namespace ProfinetIO.Tests
{
    /// <summary>The test's PROFINET controller online: the stations on its network answer the identification request.</summary>
    internal class ProfinetController : IOnlineDevice, IPNIOStationScan, IPNIOTopologyScan
    {
        internal readonly List<PNScanInfo> Stations = new List<PNScanInfo>();
        /// <summary>The ports each station reports: station name, then its ports' neighbours (port number, peer station, peer port name).</summary>
        internal readonly Dictionary<string, List<Tuple<ushort, string, string>>> Links = new Dictionary<string, List<Tuple<ushort, string, string>>>();

        internal void Link(string station, ushort port, string peerStation, string peerPort)
        {
            if (!Links.ContainsKey(station))
                Links[station] = new List<Tuple<ushort, string, string>>();
            Links[station].Add(Tuple.Create(port, peerStation, peerPort));
        }

        public IList<PELTELOR.ElreVia.ProfinetIO.PNStructures.PDPortDataReal> ReadPortData(PNScanInfo station)
        {
            var ports = new List<PELTELOR.ElreVia.ProfinetIO.PNStructures.PDPortDataReal>();
            List<Tuple<ushort, string, string>> links;
            if (Links.TryGetValue(station.StationName, out links))
            {
                foreach (var link in links)
                {
                    var port = new PELTELOR.ElreVia.ProfinetIO.PNStructures.PDPortDataReal { subslot = (ushort)(0x8000 + link.Item1), OwnPortName = string.Format("port-{0:000}", link.Item1) };
                    port.peers.Add(new PELTELOR.ElreVia.ProfinetIO.PNStructures.Peer { PeerStationName = link.Item2, PeerPortName = link.Item3 });
                    ports.Add(port);
                }
            }
            return ports;
        }

        internal void AddStation(int vendor, int product, string stationName, string ip, string mask)
        {
            Stations.Add(new PNScanInfo
            {
                iVendorId = vendor,
                iProductID = product,
                StationName = stationName,
                deviceType = "Station",
                Mac = new byte[] { 0, 1, 2, 3, 4, (byte)Stations.Count },
                IPAddress = System.Net.IPAddress.Parse(ip).GetAddressBytes(),
                SubnetMask = System.Net.IPAddress.Parse(mask).GetAddressBytes()
            });
        }

        public IList<PNScanInfo> IdentifyStations()
        {
            var copies = new List<PNScanInfo>();
            foreach (PNScanInfo s in Stations)
                copies.Add(new PNScanInfo { iVendorId = s.iVendorId, iProductID = s.iProductID, StationName = s.StationName, deviceType = s.deviceType, Mac = s.Mac, IPAddress = s.IPAddress, SubnetMask = s.SubnetMask });
            return copies;
        }

        public bool IsConnected { get; private set; }
        public void Connect() { IsConnected = true; }
        public void Disconnect() { IsConnected = false; }
        public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) { throw new NotSupportedException(); }
        public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
        public IServiceReader EndExecuteService(IAsyncResult asyncResult) { throw new NotSupportedException(); }
    }

    public class RecordingMessageService : IMessageService
    {
        public readonly List<string> Messages = new List<string>();
        public void Error(string stMessage) { Messages.Add("error: " + stMessage); }
        public void Warning(string stMessage) { Messages.Add("warning: " + stMessage); }
        public void Information(string stMessage) { Messages.Add("information: " + stMessage); }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { Messages.Add("prompt: " + stMessage); return defaultResult; }
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { selection = null; return Prompt(stMessage, choice, defaultResult); }
    }

    /// <summary>Runs <paramref name="onShown"/> on the first dialog of type <typeparamref name="T"/> once it is open (while it is modal).</summary>
    static class DialogDriver
    {
        internal static Timer WhenOpen<T>(Action<T> onShown) where T : Form
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form is T dialog && dialog.Visible)
                    {
                        timer.Stop();
                        try
                        {
                            onShown(dialog);
                        }
                        finally
                        {
                            if (!dialog.IsDisposed && dialog.Visible)
                                dialog.Close();
                        }
                        return;
                    }
                }
            };
            timer.Start();
            return timer;
        }
    }
}
