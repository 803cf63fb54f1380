// Stand-in of the host (IDE core) type InteractiveLoginFailedException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class InteractiveLoginFailedException : Exception
    {
        public InteractiveLoginFailedException(string message, bool bShouldBeHandledSilently)
            : base(message)
        {
            ShouldBeHandledSilently = bShouldBeHandledSilently;
        }
        
        /// <summary>Whether the failure needs no message (e.g. the user cancelled the login dialog).</summary>
        public bool ShouldBeHandledSilently { get; }
    }
}
