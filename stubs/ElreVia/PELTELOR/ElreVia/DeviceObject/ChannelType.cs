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
        Output = OutputChannel,
        /// <summary>An output channel that may only be read (part 176's builder names it).</summary>
        IsOutputReadOnly = 3,
        /// <summary>Other names of the channel kinds (part 176's builder uses them).</summary>
        IsNoChannel = NoChannel,
        IsInput = InputChannel,
        IsOutput = OutputChannel,
        Undefined = NoChannel,
        /// <summary>Names 023 uses (added for this build) for parameters that are no I/O channel.</summary>
        Both = NoChannel,
        NotSeparated = NoChannel
    }
}
