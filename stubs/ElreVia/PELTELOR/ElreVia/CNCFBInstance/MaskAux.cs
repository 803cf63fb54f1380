// Stand-in of the host (IDE core) type MaskAux: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>Bits naming the axes (and the tool radius) a change applies to.</summary>
    public enum MaskAux : uint
    {
        AXIS_X = 0x1,
        AXIS_Y = 0x2,
        AXIS_Z = 0x4,
        AXIS_A1 = 0x8,
        AXIS_A2 = 0x10,
        AXIS_A3 = 0x20,
        AXIS_A4 = 0x40,
        AXIS_A5 = 0x80,
        AXIS_A6 = 0x100,
        AXIS_TOOLRADIUS = 0x200,
        AXIS_XY = AXIS_X | AXIS_Y,
        AXIS_XYZ = AXIS_X | AXIS_Y | AXIS_Z
    }
}
