using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Project;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.APEnvironment;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    /// <summary>
    /// Holder for IO mappings by register and by bit. Its fields are internal, so only this
    /// assembly fills them.
    /// </summary>
    public class RegisterIOMapping
    {
        internal int bitSize;
        internal IIoMapping mapping;
        internal int registerCount;
        internal IIoMapping[] registerMapping;
        internal IIoMapping[,] bitMapping;
    }
}
