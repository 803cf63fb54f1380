/*
 * Disposal does its work at most once. A disposing call closes the service through CloseService
 * and clears the handler. The flag then makes every later Dispose call do nothing.
 */
using System;

namespace PelreLin.FenlaRex.Core.Services
{
    /// <inheritdoc />
    public partial class ETCServices
        : IDisposable
    {
        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    CloseService();

                    _etcServiceHandler?.Dispose();
                    _etcServiceHandler = null;
                }

                disposedValue = true;
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // 이 코드를 변경하지 마세요. 'Dispose(bool disposing)' 메서드에 정리 코드를 입력하세요.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
