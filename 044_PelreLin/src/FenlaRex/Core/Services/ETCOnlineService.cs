/*
 * Builds an ETC request and sends it through an online device. ETCOnlineService carries the values
 * for one request: module instance, slave address, a random reference Guid, the service type and
 * optional callbacks. EtcServiceSender reads those values only when Send runs. It writes them into
 * a complex tag that holds a send-header data tag and, when a writer callback is set, a send-data
 * tag. It then starts the service asynchronously, passing the request object as the async state.
 */
namespace PelreLin.FenlaRex.Core.Services
{
    using System;
    using PELTELOR.ElreVia.DeviceEditorEthercat;
    using PELTELOR.ElreVia.Core.Online; // the host's CreateService(long, ...) of an online device

    public class ETCOnlineService : IETCOnlineService
    {
        /// <summary>
        /// Tag identifiers used when building the service; Send uses TAG_ETC_SERVICE,
        /// TAG_ETC_SENDHEADER and TAG_ETC_SENDDATA.
        /// </summary>
        public static readonly int TAG_ETC_SERVICE = 0x81;
        public static readonly int TAG_ETC_SENDHEADER = 0x01;
        public static readonly int TAG_ETC_RECEIVEHEADER = 0x02;
        public static readonly int TAG_ETC_SENDDATA = 0x03;
        public static readonly int TAG_ETC_RECEIVEDATA = 0x04;

        public ETCOnlineService(IETCServices etcService)
        {
            // Each instance gets a fresh random Guid, and Send writes it into the send header as
            // its 16 bytes.
            ReferenceNumber = Guid.NewGuid();
            _etcService = etcService;
        }

        public IETCServices EtcService => _etcService;

        public uint ModuleInstance { get; set; }

        public ushort SlaveAddress { get; set; }

        public ETCOnlineServiceType ServiceType { get; set; }

        public object Service { get; set; }

        public Guid ReferenceNumber { get; set; }

        /// <summary>
        /// When set, Send opens a send-data tag and calls this with that tag's writer and the
        /// request; when null, no send-data tag is written.
        /// </summary>
        public EtcWriterCallback WriterCallback { get; set; }

        public EtcReaderCallback ReaderCallback { get; set; }

        public AsyncCallback ServiceEndCallback { get; set; }

        /// <summary>
        /// EtcCommandGroupSelector returns this value cast to long as its default group.
        /// </summary>
        public enum CommandGroup : ushort
        {
            /// <summary>
            /// Command group ETC standard group 23.
            /// </summary>
            ETC_SG = 23
        }

        /// <summary>
        /// Cast to ushort, this is the command id of every service that Send creates.
        /// </summary>
        public enum EtcCommands : ushort
        {
            /// <summary>
            /// ETC command.
            /// </summary>
            ETCCommand = 1
        }

        private readonly IETCServices _etcService;
    }

    public class EtcServiceSender : IEtcServiceSender
    {
        public EtcServiceSender(PELTELOR.ElreVia.Core.Online.IOnlineDevice onlineDevice)
        {
            _onlineDevice = onlineDevice;
        }

        /// <summary>
        /// The caller picks cmdGroup, for example from EtcCommandGroupSelector; the returned
        /// IAsyncResult comes from BeginExecuteService, with etcService as its state.
        /// </summary>
        public IAsyncResult Send(IETCOnlineService etcService, long cmdGroup, AsyncCallback etcCallback)
        {
            if (etcService == null)
            {
                throw new ArgumentNullException("etcService");
            }

            {
                var serviceWriter = this._onlineDevice.CreateService(cmdGroup, (ushort)ETCOnlineService.EtcCommands.ETCCommand);
                var taggedServiceWriter = serviceWriter.AddComplexTag(ETCOnlineService.TAG_ETC_SERVICE);
                var dataNodeWriter = taggedServiceWriter.AddDataTag(
                    ETCOnlineService.TAG_ETC_SENDHEADER,
                    PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
                // The header is laid out as a uint instance, a ushort address, 16 Guid bytes and
                // one service-type byte; reordering these writes changes the byte layout of the
                // header.
                dataNodeWriter.Write(etcService.ModuleInstance);
                dataNodeWriter.Write(etcService.SlaveAddress);
                dataNodeWriter.Write(etcService.ReferenceNumber.ToByteArray());
                dataNodeWriter.Write((byte)etcService.ServiceType);
                // Pads the rest of the header with zero bytes up to the tag's Align40 alignment.
                dataNodeWriter.AlignWithFillByte(0);

                if (etcService.WriterCallback != null)
                {
                    dataNodeWriter = taggedServiceWriter.AddDataTag(
                        ETCOnlineService.TAG_ETC_SENDDATA,
                        PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
                    // The callback writes its payload into the open tag, and the zero padding is
                    // added only after it returns.
                    etcService.WriterCallback(dataNodeWriter, etcService);
                    dataNodeWriter.AlignWithFillByte(0);
                }

                // Only the root writer is passed on, because the tags added through child writers
                // are part of it.
                return this._onlineDevice.BeginExecuteService(serviceWriter, etcCallback, etcService);
            }
        }

        protected PELTELOR.ElreVia.Core.Online.IOnlineDevice _onlineDevice;
    }
}
