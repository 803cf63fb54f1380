// Stand-in of the host (IDE core) type OnlineEventArgs2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An online operation that the online scout detected, with its cause and the caller's data.</summary>
    public class OnlineEventArgs2 : OnlineEventArgs
    {
        public OnlineEventArgs2(Guid guidObject, OnlineEventCause cause, object data)
            : base(guidObject)
        {
            Cause = cause;
            Data = data;
        }

        public OnlineEventCause Cause { get; }

        public object Data { get; }
    }
}
