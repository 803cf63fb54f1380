/*
 * Identity shared by logical and physical channels: a name, a numeric id and an IOType direction.
 */
namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IChannel
    {
        string Name { get; }
        int ChannelId { get; }
        IOType ChannelType { get; }
    }
}
