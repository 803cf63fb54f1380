// Stand-in of the host (IDE core) type ChannelType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Whether a parameter is an I/O channel, and of which direction.</summary>
    public enum ChannelType
    {
        NoChannel,
        InputChannel,
        OutputChannel,
        /// <summary>Another name of the input channel (part 028 uses it).</summary>
        ChannelIn = InputChannel,
        /// <summary>Other names of the input and output channels (part 113 uses them).</summary>
        INPUT = InputChannel,
        OUTPUT = OutputChannel,
        /// <summary>Another name of "no channel" (parts 086, 144, 161 use it).</summary>
        None = NoChannel,
        Input = InputChannel,
        Output = OutputChannel
    }
}
