/*
 * Open takes a view matcher and a change handler whose out flag can ask for a reload; Close ends
 * the monitoring; a factory creates monitors.
 */
using System;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Interface
{
    public delegate bool ParamChangedHandler(object sender, ParameterChangedEventArgs e, out bool reload);

    public interface IParameterSetMonitor
    {
        void Open(Func<IView, bool> viewMatcher, ParamChangedHandler paramChangedHandler);

        void Close();
    }


    public interface IParameterSetMonitorFactory
    {
        IParameterSetMonitor Create();
    }
}
