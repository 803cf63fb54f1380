/*
 * Builds each DiaDeviceProperty through its one-argument constructor, so every device gets its own
 * new, empty shared-property object.
 */
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Services
{
    [TypeGuid("{849D5327-06A3-44D9-AECF-6AF9191D25A8}")]
    public class DiaDevicePropertyFactory : IDiaDevicePropertyFactory
    {
        public IDiaDeviceProperty Create(IDiaDeviceIdentification id)
        {
            return new DiaDeviceProperty(id);
        }
    }
}
