/*
 * Handles the reply to one ETC online service request. It ends the device's asynchronous call,
 * walks the reply's top-level tags, and then either signals completion through the request's
 * ServiceEndCallback or schedules a resend. A state data tag can ask for a resend, and a service
 * tag's children are matched to the request by reference GUID before the reader callback sees the
 * data. Resends go back through the owning IETCServices after a short one-shot timer, so the
 * receiver, the service and its handler call one another in a loop until a reply is accepted.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface.Services;

using System;
using System.Threading;

namespace PelreLin.FenlaRex.Core.Services
{
    /// <summary>
    /// ETCOnlineService 아이템 수신 처리.
    /// </summary>
    public class EtcServiceReceiver
        : IEtcServiceReceiver
    {
        /// <summary>
        /// Holds the pending resend timer; each restart disposes the previous timer before creating
        /// the next one.
        /// </summary>
        private System.Threading.Timer _timer;
        private int _resentCnt;
        private readonly IOnlineDevice _onlineDevice;
        private readonly IETCServices _etcService;

        private ILogWrapper _logger;
        private bool disposedValue;

        /// <inheritdoc />
        public EtcServiceReceiver(IOnlineDevice onlineDevice, IETCServices etcService)
        {
            _onlineDevice = onlineDevice;
            _etcService = etcService;
        }

        /// <inheritdoc />
        public void Receive(IAsyncResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }

            IServiceReader serviceReader = null;
            var etcService = result.AsyncState as IETCOnlineService;
            try
            {
                // Any failure in ending the call is logged, and the reply is dropped with neither
                // a completion callback nor a resend.
                serviceReader = _onlineDevice.EndExecuteService(result);
            }
            catch (Exception ex)
            {
                this.Logger.Error(this.GetCallingMethodName(), ex.Message, ex);
            }

            if (serviceReader == null)
            {
                return;
            }

            // A reply that is not accepted is sent again. This includes a reply with no matching
            // service tag and one whose reader callback returns false.
            if (Process(serviceReader, etcService))
            {
                etcService.ServiceEndCallback?.Invoke(result);
            }
            else
            {
                // For a resource-unavailable state, ProcessDataTags has already started the timer;
                // this second call replaces it with a new timer for the same request.
                StartResentTimer(etcService);
            }
        }

        /// <summary>
        /// Returns false at the first top-level tag whose state check asks for a resend. Returns
        /// true at the first service tag whose reader callback returns true. Any other tags leave
        /// the result false.
        /// </summary>
        private bool Process(IServiceReader serviceReader, IETCOnlineService etcOnlineService)
        {
            var ret = false;
            foreach (IServiceTagReader btr in serviceReader)
            {
                if (!ProcessDataTags(btr, etcOnlineService))
                {
                    return false;
                }

                ret = ProcessServiceTags(btr, etcOnlineService);
                if (ret)
                {
                    break;
                }
            }

            return ret;
        }

        private bool ProcessDataTags(IServiceTagReader serviceTagReader, IETCOnlineService etcOnlineService)
        {
            if (serviceTagReader.IsDataTag)
            {
                // This tag is read as a state word; other data tags pass through unchanged.
                if (serviceTagReader.TagId == 0x0000FF7F)
                {
                    // state check
                    var stat = serviceTagReader.ReadUShort();
                    // The end callback gets null here and processing continues, so the same
                    // request can later receive a second end callback with the real result.
                    if (stat == 0x0301 || stat == 0x0302) // ConfigurationFault, BootstrapSlaveState
                    {
                        // 0x0301 는 Reserved
                        etcOnlineService.ServiceEndCallback?.Invoke(null);
                    }

                    //0x000A : ResourceTemporarilyUnavailable
                    if (stat == 0x000A)
                    {
                        StartResentTimer(etcOnlineService);
                        return false;
                    }
                }
            }

            return true;
        }

        private void StartResentTimer(IETCOnlineService etcOnlineService)
        {
            if (this._timer == null)
            {
                // One-shot timer: 10 ms delay and no period. Later restarts replace the timer so
                // that the request passed in is the one resent.
                this._timer = new Timer(ResentService, etcOnlineService, 10, -1);
                // The counter starts at zero only when the first timer is created, and each resend
                // increases it.
                _resentCnt = 0;
            }
            else
            {
                _timer.Dispose();
                this._timer = new Timer(ResentService, etcOnlineService, 10, -1);
            }
        }

        private void ResentService(object state)
        {
            var etcService = state as IETCOnlineService;
            if (etcService != null)
            {
                try
                {
                    // Runs on a thread-pool thread. Exceptions are logged here because an
                    // unhandled one in a timer callback would end the process. A resend that finds
                    // the device offline returns false and is not scheduled again.
                    _etcService.SendAsyncService(etcService);
                    _resentCnt++;
                }
                catch (Exception ex)
                {
                    this.Logger.Error(this.GetCallingMethodName(), ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Returns true only for a data child that carries received data. A header child instead
        /// updates referenceNumber, so a header must come before its data for the match in
        /// ProcessServiceTags.
        /// </summary>
        private bool ProcessServiceDataTags(IServiceTagReader serviceTagReader, ref Guid referenceNumber)
        {
            if (!serviceTagReader.IsDataTag)
            {
                return false;
            }

            var dataTag = (uint)serviceTagReader.TagId;
            if (dataTag == ETCOnlineService.TAG_ETC_RECEIVEHEADER)
            {
                try
                {
                    // Guid(byte[]) throws unless it gets exactly 16 bytes. The failure is ignored,
                    // and referenceNumber keeps its earlier value.
                    referenceNumber = new Guid(serviceTagReader.ReadBytes());
                }
                catch
                {
                }

                return false; //  Not append to received service tree
            }
            else if (dataTag == ETCOnlineService.TAG_ETC_RECEIVEDATA)
            {
                return true; // Show received service data
            }

            return false;
        }

        /// <summary>
        /// Only a non-data tag with the service ID is examined. Each data child goes to the reader
        /// callback when the GUID from the latest header child equals the request's
        /// ReferenceNumber, and the result is that of the last such call. Example: children header
        /// G, data, data, with ReferenceNumber G, call the callback twice and return the second
        /// call's result.
        /// </summary>
        private bool ProcessServiceTags(IServiceTagReader serviceTagReader, IETCOnlineService etcOnlineService)
        {
            var ret = false;
            if (serviceTagReader.IsDataTag || (serviceTagReader.TagId != ETCOnlineService.TAG_ETC_SERVICE))
            {
                return false;
            }

            var referenceNumber = Guid.Empty;
            foreach (IServiceTagReader btr in serviceTagReader)
            {
                if (ProcessServiceDataTags(btr, ref referenceNumber))
                {
                    if (etcOnlineService.ReaderCallback != null)
                    {
                        if (etcOnlineService.ReferenceNumber == referenceNumber)
                        {
                            // This overwrites any earlier result, so a true from one data child
                            // can be replaced by a later false.
                            ret = etcOnlineService.ReaderCallback.Invoke(btr, etcOnlineService);
                        }
                    }
                }
            }

            return ret;
        }

        protected virtual ILogWrapper Logger
        {
            get
            {
                return this._logger ?? (this._logger = APEnvironment.LogWrapper);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Cancels a pending resend. A Receive call after this could still start a new
                    // timer; EtcServiceHander prevents that by dropping replies once it is
                    // disposed.
                    _timer?.Dispose();
                    _timer = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 이 코드를 변경하지 마세요. 'Dispose(bool disposing)' 메서드에 정리 코드를 입력하세요.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
