// Stand-in of the host (IDE core) trace plug-in's command DownloadTraceCommand: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The host's "Download trace" command: the active trace editor's DownloadTrace.</summary>
    [TypeGuid("{1781907e-cf91-424e-a5b3-8a5b34a10194}")]
    public class DownloadTraceCommand : TraceCommand
    {
        public DownloadTraceCommand() : base("DownloadTrace", "download")
        {
        }

        public override string Name => "Download trace";
    }
}
