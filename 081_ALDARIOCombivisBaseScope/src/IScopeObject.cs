/*
 * A scope object that can be started, stopped and asked whether it is running. Its channels can be
 * listed, added, removed by short ID, set, or cleared.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace ALDARIO.Combivis.Base.Scope
{
    public interface IScopeObject : IObject
    {
        bool IsRunning();
        void StartScope();
        void StopScope();
        IEnumerable<IScopeChannel> GetChannels();
        bool AddChannel(IScopeChannel channelToAdd);
        bool RemoveChannel(short channelId);
        void SetChannel(IScopeChannel channel);
        void ClearChannels();
    }
}
