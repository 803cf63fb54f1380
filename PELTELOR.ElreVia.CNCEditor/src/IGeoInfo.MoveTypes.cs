// Written for this build: the move type numbers that the decoder of library 3.5.1 names on IGeoInfo (119's own, not shipped),
// the same numbers as the decoders' MC_* constants.
namespace PELTELOR.ElreVia.CNCEditor
{
    public partial interface IGeoInfo
    {
        public enum MOVTYP_INFO : short
        {
            eMOVTYP_LINEARDATA = 1,
            eMOVTYP_FAST = 100
        }

        public enum MOVTYP_ARCDATA : short
        {
            eMOVTYP_ARC_CLW = 2,
            eMOVTYP_ARC_CCLW = 3
        }

        public enum MOVTYP_EXTENSION : short
        {
            eMOVTYP_SPLINEDATA_KPP = 5,
            eMOVTYP_STOPMOVE_ONLY = 101
        }

        public enum MOVTYP_OTHERS : short
        {
            eMOVTYP_SETPOS_ONLY = 102
        }
    }
}
