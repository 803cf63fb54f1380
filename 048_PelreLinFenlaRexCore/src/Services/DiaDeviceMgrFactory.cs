/*
 * Create returns DiaDeviceManager.Instance instead of constructing a new manager on each call.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Services
{
    [TypeGuid("{C9BAA448-2FEF-49EE-A404-018452D21FD3}")]
    public class DiaDeviceMgrFactory : IDiaDeviceMgrFactory
    {
        public IDiaDeviceManager Create()
        {
            return DiaDeviceManager.Instance;
        }
    }
}
