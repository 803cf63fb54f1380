// Stand-in of the host (IDE core): members of IOnlineApplication as parts call them. The interface has implementers in the tests without
// them, so they are extension members.
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Online
{
    public static class OnlineApplicationDownloads
    {
        extension(IOnlineApplication application)
        {
            /// <summary>Writes the application's download (its compiled code) to the stream. The stand-in has no compiler, so there is no
            /// code to write: it refuses.</summary>
            public void StreamDownloadCommand(BinaryWriter writer)
            {
                throw new NotSupportedException("The stand-in host has no compiled code to download.");
            }
        }
    }
}
