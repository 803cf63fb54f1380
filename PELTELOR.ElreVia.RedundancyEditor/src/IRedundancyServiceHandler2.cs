// Written for this build: the redundancy service client as the communication page calls it (read the redundancy state).
using System;

namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundancyServiceHandler2
    {
        IAsyncResult BeginReadRedundancyState(AsyncCallback callback, object state);
        RedundancyState EndReadRedundancyState(IAsyncResult result);
    }
}
