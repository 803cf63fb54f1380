/*
 * Factory contract that finds or creates scope objects by name, builds channels from device
 * parameters and value limits, and returns the running scope.
 */
using ALDARIO.ParameterModel;

namespace ALDARIO.Combivis.Base.Scope
{
    public interface IScopeFactory
    {
        IScopeObject GetOrCreateScopeObject(string name);
        IScopeChannel CreateScopeChannel(short channelId, IKEBDeviceParameter deviceParameter, double minValue, double maxValue);
        IScopeObject GetRunningScope();
    }
}
