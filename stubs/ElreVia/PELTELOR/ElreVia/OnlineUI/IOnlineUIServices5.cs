// Stand-in of the host (IDE core) type IOnlineUIServices5: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.OnlineUI
{
    public interface IOnlineUIServices5 : IOnlineUIServices4
    {
        /// <summary>Lets the objects of a logged-in application be changed until EndAllowOnlineModification.</summary>
        void BeginAllowOnlineModification();

        void EndAllowOnlineModification();
    }
}
