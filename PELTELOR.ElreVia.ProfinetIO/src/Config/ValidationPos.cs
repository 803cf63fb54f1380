// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (the editor fields a finding
// points at; a finding's position is handed to the editors as a long: IPParameterControl maps 0x100000001/3/4 to its address,
// subnet mask and gateway fields, the other values are this build's).
namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal enum ValidationPos : long
    {
        None = 0,
        Address = 0x100000001L,
        StationName = 0x100000002L,
        SubnetMask = 0x100000003L,
        DefaultGateway = 0x100000004L,
        StationNameR = 0x100000005L,
        PeerStation = 0x200000001L,
        CableDelay = 0x200000002L,
        DataholdFactor = 0x300000001L,
        Phase = 0x300000002L,
        RT_Class = 0x300000003L,
        ReductionRatio = 0x300000004L,
        SendClock = 0x300000005L
    }
}
