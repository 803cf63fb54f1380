// Written for this build: the AUXDATA bit constants of PosInfo that the decoder of library 3.5.5 names (119's own, not shipped),
// the same bits as IPosInfo.AUXDATA (its comments give them).
namespace PELTELOR.ElreVia.CNCEditor
{
    public partial class PosInfo
    {
        /// <summary>Bits of a position's AUXDATA word: which axes the position sets.</summary>
        public static class PosInfoAuxData
        {
            public const ushort AXIS_X = 0x0001;
            public const ushort AXIS_Y = 0x0002;
            public const ushort AXIS_Z = 0x0004;
            public const ushort ADAXIS_A = 0x0008;
            public const ushort ADAXIS_B = 0x0010;
            public const ushort ADAXIS_C = 0x0020;
            public const ushort ADAXIS_P = 0x0040;
            public const ushort ADAXIS_Q = 0x0080;
            public const ushort ADAXIS_U = 0x0100;
            public const ushort ADAXIS_V = 0x0200;
            public const ushort ADAXIS_W = 0x0400;
            /// <summary>The axes of the path plane (X and Y).</summary>
            public const ushort PPINTXY = AXIS_X | AXIS_Y;
            /// <summary>The axes of the path (X, Y and Z).</summary>
            public const ushort PPINT = AXIS_X | AXIS_Y | AXIS_Z;
            /// <summary>The path plane's axes, and (with AXES) Z: together the three path axes.</summary>
            public const ushort PP = AXIS_X | AXIS_Y;
            public const ushort AXES = AXIS_Z;
        }
    }
}
