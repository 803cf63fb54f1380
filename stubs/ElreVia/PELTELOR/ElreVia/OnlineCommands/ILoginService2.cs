// Stand-in of the host (IDE core) type ILoginService2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.OnlineCommands
{
    /// <summary>Logs in several applications at once for an owner: configure, begin, end.</summary>
    public interface ILoginService2
    {
        void ConfigureLogin(object owner, IList<Guid> applicationGuids, LoginServiceFlags flags, object reserved1, object reserved2);
        bool BeginLogin(object owner);
        void EndLogin(object owner);
    }
}
