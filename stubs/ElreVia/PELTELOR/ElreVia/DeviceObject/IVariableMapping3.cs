// Stand-in of the host (IDE core) type IVariableMapping3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A variable mapping of a channel, third version: the function block instance whose I/O channel it maps (empty: none).</summary>
    public interface IVariableMapping3 : IVariableMapping2
    {
        string IoChannelFBInstance { get; set; }

        /// <summary>The variable the device gives the channel by default (empty: none).</summary>
        string DefaultVariable { get; set; }

        /// <summary>The number of the mapping within its channel's mappings.</summary>
        long Id { get; }

        /// <summary>The mapped variable, which this version lets change (056 renames the instance in it).</summary>
        new string Variable { get; set; }

        /// <summary>Whether the mapping creates its variable, which this version lets change (065's free encoder maps to an existing one).</summary>
        new bool CreateVariable { get; set; }
    }
}
