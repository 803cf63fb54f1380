/*
 * Adapts a caller-supplied view matcher and parameter-change handler into an editor subscriber on
 * the shared EditorPublisher. Open stores both and registers the monitor, and Close or Dispose
 * unregisters it. A flag suppresses nested notifications that arrive while the handler is still
 * running.
 */
using PelreLin.FenlaRex.Core.Interface;
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Services
{
    internal class ParameterSetMonitor : IEditorSubscriber, IParameterSetMonitor
    {
        private bool _isParamChanged;
        protected Func<IView, bool> _viewMatcher;
        protected ParamChangedHandler _paramChangedHandler;

        public void Open(Func<IView, bool> viewMatcher, ParamChangedHandler paramChangedHandler)
        {
            _viewMatcher = viewMatcher;
            _paramChangedHandler = paramChangedHandler;

            EditorPublisher.Instance.Register(this);
        }

        public void Close()
        {
            EditorPublisher.Instance.Unregister(this);
        }

        #region IEditorSubscriber 成员

        public bool GetMatch(IView view)
        {
            // Before Open, no view matches, so the publisher never binds this monitor.
            if (_viewMatcher == null)
            {
                return false;
            }

            return _viewMatcher(view);
        }

        public void OnParameterChanged(object sender, ParameterChangedEventArgs e, out bool reload)
        {
            // If the handler causes another change notification for this monitor, the nested call
            // returns reload false. The finally block clears the flag even when the handler
            // throws.
            if (_isParamChanged)
            {
                reload = false;
                return;
            }

            _isParamChanged = true;
            try
            {
                _paramChangedHandler(sender, e, out reload);
            }
            finally
            {
                _isParamChanged = false;
            }
        }

        #endregion

        #region IDisposable

        private bool disposedValue;

        /// <summary>
        /// The guard makes repeated Dispose calls unregister only once. A call with disposing false
        /// only marks the monitor as disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposedValue)
            {
                return;
            }

            if (disposing)
            {
                Close();
            }

            disposedValue = true;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
