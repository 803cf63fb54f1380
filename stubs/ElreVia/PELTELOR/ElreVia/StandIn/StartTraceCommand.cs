// Stand-in of the host (IDE core) trace plug-in's command StartTraceCommand: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The host's "Start trace" command: the active trace editor's Start.</summary>
    [TypeGuid("{32F81DC9-4D2D-4059-AA2F-FA56E4A0E3AB}")]
    public class StartTraceCommand : TraceCommand
    {
        public StartTraceCommand() : base("Start", "start")
        {
        }

        public override string Name => "Start trace";
    }
}
