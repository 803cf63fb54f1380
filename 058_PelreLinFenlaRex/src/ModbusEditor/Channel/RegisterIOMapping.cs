/*
 * Groups one I/O mapping with a bit size, a register count, a per-register mapping array and a
 * two-dimensional mapping array, as internal fields with no logic.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Project;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using static PelreLin.FenlaRex.ModbusEditor.APEnvironment;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public class RegisterIOMapping
    {
        internal int bitSize;
        internal IIoMapping mapping;
        internal int registerCount;
        internal IIoMapping[] registerMapping;
        internal IIoMapping[,] bitMapping;
    }
}
