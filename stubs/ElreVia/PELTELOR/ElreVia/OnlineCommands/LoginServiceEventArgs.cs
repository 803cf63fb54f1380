// Stand-in of the host (IDE core) type LoginServiceEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.OnlineCommands
{
    public class LoginServiceEventArgs : EventArgs
    {
        public LoginServiceEventArgs(Guid[] applicationObjectGuids)
        {
            ApplicationObjectGuids = applicationObjectGuids;
        }

        /// <summary>The applications the (compound) login is for.</summary>
        public Guid[] ApplicationObjectGuids { get; }
    }
}
