/*
 * Creates parameter set monitors for the factory interface; each Create call constructs a separate
 * new ParameterSetMonitor instance.
 */
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core.Services
{
    [TypeGuid("{2B587985-BC7F-4507-A9FF-58B76CFBE46D}")]
    public class ParameterSetMonitorFactory : IParameterSetMonitorFactory
    {
        public IParameterSetMonitor Create()
        {
            return new ParameterSetMonitor();
        }
    }
}
