// Written for this build (part 056's own missing code, compiled into 056): the base of 056's parameter monitors, from
// its caller DioParameterMonitorHelper: it hands parameter changes of the editors it matches to a callback.
using System;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel
{
    /// <summary>
    /// Opens a parameter set monitor (044's, through the component model) for the views the matcher accepts; a change
    /// in such a view is passed to the callback, whose result asks the editor to reload. Disposing closes the monitor.
    /// </summary>
    internal abstract class ParameterSetMonitorHelper : IDisposable
    {
        private readonly Func<object, ParameterChangedEventArgs, bool> _callback;
        private IParameterSetMonitor _monitor;

        protected ParameterSetMonitorHelper(Func<IView, bool> viewMatcher, IHighSpeedIOConfig highSpeedIoObject,
            Func<object, ParameterChangedEventArgs, bool> callback)
        {
            HighSpeedIoObject = highSpeedIoObject;
            _callback = callback;
            _monitor = APEnvironment.ParameterSetMonitorFactory.Create();
            _monitor.Open(viewMatcher, OnParameterChanged);
        }

        /// <summary>The high-speed IO configuration whose editors are watched.</summary>
        protected IHighSpeedIOConfig HighSpeedIoObject { get; }

        private bool OnParameterChanged(object sender, ParameterChangedEventArgs e, out bool reload)
        {
            reload = _callback != null && _callback(sender, e);
            return true;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _monitor != null)
            {
                _monitor.Close();
                _monitor = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
