// Stand-in of the host (IDE core) type IOnlineUIServices4: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.OnlineUI
{
    public interface IOnlineUIServices4 : IOnlineUIServices3
    {
    }
}
