// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (a connection of a scanner to an adapter).
namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// An I/O connection of the scanner to an adapter: its number and name, the data the target produces (T->O: the
    /// scanner's inputs, of the producing assembly) and the data the originator sends (O->T: its outputs, of the consuming
    /// assembly), their sizes in bytes.
    /// </summary>
    public class EthernetIpConnection
    {
        public int ConnectionNumber { get; set; }

        public string ConnectionName { get; set; } = string.Empty;

        public string HelpString { get; set; } = string.Empty;

        /// <summary>The bytes the target sends (T->O).</summary>
        public uint ToSize { get; set; }

        /// <summary>The bytes the originator sends (O->T).</summary>
        public uint OtSize { get; set; }

        /// <summary>The assembly the target produces (T->O).</summary>
        public CIPAssembly ProducingAssembly { get; set; }

        /// <summary>The assembly the target consumes (O->T).</summary>
        public CIPAssembly ConsumingAssembly { get; set; }
    }
}
