/*
 * Describes one queued ETC request: its target, its service type, its payload in Service, and the
 * callbacks that serialise, parse and finish it. CoeReader re-sends the same instance to move
 * through further segments.
 */
using PelreLin.FenlaRex.CoEParameterEditor.Itf;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEOnlineService
{
    internal class ETCOnlineService
    {
        public const int TAG_ETC_SERVICE = 0x81;
        public const int TAG_ETC_SENDHEADER = 1;
        public const int TAG_ETC_RECEIVEHEADER = 2;
        public const int TAG_ETC_SENDDATA = 3;
        public const int TAG_ETC_RECEIVEDATA = 4;

        public ETCOnlineService(ETCServices etcService)
        {
            // Each instance receives its own new Guid as its reference number.
            ReferenceNumber = System.Guid.NewGuid();
            EtcService = etcService;
        }

        public System.Guid ReferenceNumber { get; set; }
        public ETCServices EtcService { get; set; }
        public uint ModuleInstance { get; set; }
        public ushort SlaveAddress { get; set; }
        public OnlineServiceTypes ServiceType { get; set; }
        /// <summary>
        /// CoeWriter and CoeReader act only when this holds an ETCCoERequestResponse.
        /// </summary>
        public object Service { get; set; }
        public ETCWriterCallback WriterCallback { get; set; }
        public ETCReaderCallback ReaderCallback { get; set; }
        public System.AsyncCallback ServiceEndCallback { get; set; }
    }
}
