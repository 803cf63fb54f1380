// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Linq;
using Dtm.StandIn;
using Fdt;
using Fdt.Communication;

namespace OEMFDTContainer.Runtime
{
    /// <summary>A communication channel of a DTM; a scan lists the devices that answer on the bus of its protocol.</summary>
    internal class CommChannelProxy : ICommChannelProxy
    {
        readonly DtmProxy _owner;
        readonly DtmChannelSetup _channel;

        public CommChannelProxy(DtmProxy owner, DtmChannelSetup channel)
        {
            _owner = owner;
            _channel = channel;
        }

        public string ChannelID
        {
            get { return _channel.Id; }
        }

        public BusCategory[] SupportedProtocols
        {
            get { return new[] { new BusCategory(_channel.Protocol.Id, _channel.Protocol.Name) }; }
        }

        /// <summary>
        /// Scans the bus of the request's protocol (this channel's): a progress result per device found, then the final result
        /// with all of them, before the call returns. A protocol the channel does not carry ends the scan as failed.
        /// </summary>
        public void Scan(ScanRequest request, DTMScanResultHandler progressCallback, DTMScanResultHandler finishedCallback)
        {
            if (request.ProtocolId != _channel.Protocol.Id)
            {
                if (finishedCallback != null)
                    finishedCallback(this, _owner.DTMID, new ScanResult(ScanResult.resultStateEnum.Failed));
                return;
            }
            StandInDevice[] devices = StandInFieldbus.Scan(request.ProtocolId);
            ScanIdentificationInfo[] infos = devices.Select(d => new ScanIdentificationInfo(request.ProtocolId.ToString(), d.DeviceTypeId, d.Address)).ToArray();
            for (int i = 0; i < infos.Length && progressCallback != null; i++)
                progressCallback(this, _owner.DTMID, new Fdt12xScanResult(ScanResult.resultStateEnum.Success, new[] { infos[i] }));
            if (finishedCallback != null)
                finishedCallback(this, _owner.DTMID, new Fdt12xScanResult(ScanResult.resultStateEnum.Success, infos));
        }
    }
}
