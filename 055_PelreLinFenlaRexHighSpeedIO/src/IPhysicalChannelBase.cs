/*
 * Fields shared by physical channels and their view models: logical name, group and occupancy.
 */
namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IPhysicalChannelBase : IChannel
    {
        string LogicalName { get; }

        int GroupId { get; }

        bool IsOccupied { get; }
    }
}
