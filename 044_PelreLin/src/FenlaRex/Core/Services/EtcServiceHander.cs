/*
 * Pairs a sender and a receiver built on the same online device and owning service. Send passes
 * each request straight to the sender along with the caller's completion callback. Receive
 * forwards completed results to the receiver, which parses the reply and may resend through the
 * owning service. After Dispose, replies are ignored, while Send is not checked.
 */
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.Core.Online;

using System;

namespace PelreLin.FenlaRex.Core.Services
{
    /// <summary>
    /// ETCOnlineService 아이템 처리.
    /// </summary>
    public class EtcServiceHander
        : IEtcServiceHandler
    {
        private readonly IEtcServiceReceiver _etcServiceReceiver;
        private readonly IEtcServiceSender _etcServiceSender;
        private ILogWrapper _logger;

        private bool disposedValue;

        /// <inheritdoc />
        public EtcServiceHander(IOnlineDevice onlineDevice, IETCServices etcService)
        {
            _etcServiceReceiver = new EtcServiceReceiver(onlineDevice, etcService);
            _etcServiceSender = new EtcServiceSender(onlineDevice);
        }

        /// <inheritdoc />
        public void Receive(IAsyncResult result)
        {
            // Replies that arrive after disposal are dropped instead of reaching a receiver whose
            // resend timer has already been released.
            if (this.disposedValue)
            {
                return;
            }

            _etcServiceReceiver.Receive(result);
        }

        /// <inheritdoc />
        public IAsyncResult Send(IETCOnlineService etcService, long cmdGroup, AsyncCallback etcCallback)
        {
            return _etcServiceSender.Send(etcService, cmdGroup, etcCallback);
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
                    // Only the receiver is disposed here, because it holds the resend timer.
                    _etcServiceReceiver.Dispose();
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
