// Missing code of part 058, written for this build from its callers: the members of the channel constants (a partial
// class of the part) that no shipped piece holds. The two string-table keys stand for the host's diagnosis keys, which the
// stand-in host does not declare (a public Constants class in the host's device object namespace would clash with the
// Constants classes of other parts).
namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public static partial class ChannelConstants
    {
        /// <summary>The text a true flag of a channel parameter's element holds.</summary>
        public static readonly string BOOL_VALUE_TRUE = "True";

        /// <summary>The namespace and identifier of the string references of channel names and descriptions.</summary>
        public static readonly string DEFAULT_DIAG_KEYCOMPONENT = "ModbusChannel";
        public static readonly string DEFAULT_DIAG_KEY = "Channel";
    }
}
