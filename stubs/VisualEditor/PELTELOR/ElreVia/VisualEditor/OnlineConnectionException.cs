// Stand-in half of the host's visual editor plug-in (type OnlineConnectionException): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The online application or its device can't be had.</summary>
    internal class OnlineConnectionException : Exception
    {
        public OnlineConnectionException()
            : base("The application is not online.")
        {
        }

        public OnlineConnectionException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
