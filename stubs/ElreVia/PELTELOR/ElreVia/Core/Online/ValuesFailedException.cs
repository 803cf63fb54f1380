// Stand-in of the host (IDE core) type ValuesFailedException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Writing or forcing values on the controller failed.</summary>
    public class ValuesFailedException : Exception
    {
        public ValuesFailedException(string message)
            : base(message)
        {
        }
    }
}
