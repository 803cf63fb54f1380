using System;
using Jigfdt.Fdt100;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;

namespace PELTELOR.ElreVia.FdtCommunicationManager.Tests
{
    /// <summary>
    /// A bus protocol whose communication service answers every request at once, through the channel; a connect or
    /// disconnect frame with "Later" in it is left for the test to answer.
    /// </summary>
    [TypeGuid("{2C7E5A19-6B3D-4F80-9E14-8A5D7C3B1F62}")]
    public class LoopbackServiceFactory : IFdtServiceFactory
    {
        internal static readonly Guid BUS_CATEGORY = new Guid("{0F3B6D2A-1E4C-4A75-B8D9-3C6E2F7A9B41}");

        public bool GetMatch(IDeviceObject device)
        {
            return true;
        }

        public Guid GetBusCategory
        {
            get { return BUS_CATEGORY; }
        }

        public void GetSupportedProtocol(out Guid busCategory, out string busCategoryName, out string communicationType)
        {
            busCategory = BUS_CATEGORY;
            busCategoryName = "Loopback";
            communicationType = "unknown";
        }

        public IFdtComService CreateFdtService(IDeviceObject device)
        {
            return new LoopbackService();
        }
    }

    class LoopbackService : IFdtComService
    {
        internal const string COMREF = "{6D1A3F5B-2C8E-4B97-A0D4-5E7F9B1C3A26}";
        IFdtCommunicationEvents _channel;

        public bool ConnectRequest(object callback, string invokeId, string fieldbusFrame)
        {
            _channel = (IFdtCommunicationEvents)callback;
            if (!fieldbusFrame.Contains("Later"))
                _channel.OnConnectResponse(invokeId, "<ConnectResponse communicationReference=\"" + COMREF + "\"/>");
            return true;
        }

        public bool DisConnectRequest(string invokeId, string fieldbusFrame)
        {
            if (!fieldbusFrame.Contains("Later"))
                _channel.OnDisconnectResponse(invokeId, fieldbusFrame);
            return true;
        }

        public bool TransactionRequest(string invokeId, string fieldbusFrame)
        {
            _channel.OnTransactionResponse(invokeId, fieldbusFrame.Replace("Request", "Response"));
            return true;
        }

        public void Abort(string fieldbusFrame)
        {
        }
    }
}
