// Stand-in of the host (IDE core) type SMC_MOVTYP: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>Move type of a path element, as the decoders of 119 number them (their MC_* constants).</summary>
    public enum SMC_MOVTYP : short
    {
        LinearMovement = 1,
        CircleCW = 2,
        CircleCCW = 3,
        Nurbs = 5,
        Nurbs_Explic = 10,
        RapidPositioning = 100,
        CheckWaitInPosition = 101,
        OnlyAdditionalAxes = 102,
        FunctionCall = 120
    }
}
