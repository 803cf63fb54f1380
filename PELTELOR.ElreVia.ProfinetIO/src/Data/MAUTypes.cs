// Written for this build: the PROFINET IO plug-in's medium attachment unit types a port configuration offers (values of the standard MAU type list).
namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    internal enum MAUTypes : ushort
    {
        Copper100BaseTXFD = 16,
        Fiber100BaseFXFD = 18
    }
}
