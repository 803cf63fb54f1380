// Written for this build: the statuses of the visualization redundancy service handler's writes (0: every value written).
namespace PELTELOR.ElreVia.Redundancy
{
    internal static class VisuRedundancyReply
    {
        internal const int StandardParamsOk = 0;
        internal const int TCPParamsOk = 0;
    }
}
