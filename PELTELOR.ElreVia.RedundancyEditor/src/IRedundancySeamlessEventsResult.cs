// Written for this build: result of one step of a seamless (redundant) download, as the event listener reads it.
namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundancySeamlessEventsResult
    {
        bool CallAgain { get; }
        ushort Error { get; }
        float Progress { get; }
    }
}
