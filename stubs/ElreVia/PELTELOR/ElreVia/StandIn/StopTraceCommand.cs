// Stand-in of the host (IDE core) trace plug-in's command StopTraceCommand: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The host's "Stop trace" command: the active trace editor's Stop.</summary>
    [TypeGuid("{33E0E114-0372-4AE2-B97F-2049C5F7B9E6}")]
    public class StopTraceCommand : TraceCommand
    {
        public StopTraceCommand() : base("Stop", "stop")
        {
        }

        public override string Name => "Stop trace";
    }
}
