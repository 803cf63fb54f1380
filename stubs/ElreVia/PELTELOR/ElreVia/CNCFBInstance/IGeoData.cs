// Stand-in of the host (IDE core) type IGeoData: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>The data of one geometric element (a path segment) of the CNC function blocks.</summary>
    public interface IGeoData
    {
        double[] ACCADDAX { get; set; }
        double ACCEL { get; set; }
        double[] DECADDAX { get; set; }
        double DECEL { get; set; }
        IPosData DEST_POS_ { get; set; }
        short[] HELPID { get; set; }
        double[] HELPPOS { get; set; }
        ushort INTERN_MARK { get; set; }
        double LENGTH { get; set; }
        bool MODE_3D { get; set; }
        short MOVTYP { get; set; }
        int OBJ_NR { get; set; }
        double[] P { get; }
        int SOURCELINE_NR { get; set; }
        IPosData START_POS_ { get; set; }
        double T1 { get; set; }
        double T2 { get; set; }
        double TOOLRADIUS { get; set; }
        double VEL { get; set; }
        double[] VELADDAX { get; set; }
        double VEL_END { get; set; }
        double VEL_END_STORED { get; set; }
        IVector3 vN { get; set; }
        IVector3 vX { get; set; }
        IVector3 vY { get; set; }
    }
}
