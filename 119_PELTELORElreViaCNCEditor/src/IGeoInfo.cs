namespace PELTELOR.ElreVia.CNCEditor {

    using PELTELOR.ElreVia.CNCFBInstance;

    /// <summary>Geometric element interface with declared parameters (P1 .. P18)
    /// and a generic curve interface (GetPnt).</summary>
    public partial interface IGeoInfo : IGeoData4 { // this build: partial (its move type numbers in PELTELOR.ElreVia.CNCEditor/src)
        /// <summary>
        /// Generic parameter slots whose meaning depends on the element type.
        /// </summary>
        double P1 {get; set;}
        double P2 {get; set;}
        double P3 {get; set;}
        double P4 {get; set;}
        double P5 {get; set;}
        double P6 {get; set;}
        double P7 {get; set;}
        double P8 {get; set;}
        double P9 {get; set;}
        double P10 {get; set;}
        double P11 {get; set;}
        double P12 {get; set;}
        double P13 {get; set;}
        double P14 {get; set;}
        double P15 {get; set;}
        double P16 {get; set;}
        double P17 {get; set;}
        double P18 {get; set;}
        
        /// <summary>
        /// Start and destination positions of the element.
        /// </summary>
        PosInfo START_POS { get; set; }
        PosInfo DEST_POS { get; set; }
        
        /// <summary>
        /// Returns an IGeoInfo, so edits on the copy can be tried without touching this element.
        /// </summary>
        IGeoInfo Clone();

        /// <summary>
        /// Returns false when the length cannot be calculated for the current parameters.
        /// </summary>
        bool CalcLength();
        /// <summary>Calculates the destination point.</summary>
        bool CalcDestPoint();
        
        /// <summary>Gets one point on the curve.</summary>
        /// <param name="t">Parameter.</param>
        /// <returns>Point in world coordinates.</returns>
        Vector3 GetPnt(double t);
        
        /// <summary>
        /// Axis-aligned bounds of the element in X, Y and Z.
        /// </summary>
        BBox GetDimensionXYZ();

        /// <summary>
        /// Each Modify method returns whether the change was applied; check the matching
        /// Is...Mutable method first.
        /// </summary>
        bool ModifyMidPoint(Vector3 v_W);
        bool ModifyStartPoint(Vector3 v_W);
        bool ModifyDestPoint(Vector3 v_W);
        bool ModifyTangentStart(Vector3 vT_W);
        bool ModifyTangentDest(Vector3 vT_W);
        bool ModifyHPoint(int iHIndex, Vector3 v_W);
        /// <summary>
        /// Returns relative length
        /// in dependency of relative parameter
        /// </summary>
        double GetRelativeLength(double dT);
        /// <summary>
        /// Returns parameter
        /// in dependency of relative length
        /// </summary>
        double GetTimeParameter(double dRelLen);
        /// <summary>
        /// Converts spline data between the two spline representations, one method for each
        /// direction.
        /// </summary>
        bool TransfSplHP();
        bool TransfSplPH();
        /// <summary>Whether this is something different from a geometric command.</summary>
        bool IsAdministrative();
        /// <summary>
        /// Tell whether start and destination, midpoint or tangents may be edited for this element
        /// type.
        /// </summary>
        bool IsStartDestMutable();
        bool IsMidPointMutable();
        bool IsTangentMutable();

        /// <summary>
        /// Tangent at curve parameter t, the same parameter GetPnt takes.
        /// </summary>
        Vector3 GetTangent(double t);
        /// <summary>
        /// Appends setup code to sb at the given indent; the output may depend on the CNC library
        /// version.
        /// </summary>
        void GetInitializationCode(System.Text.StringBuilder sb, string stIndent, System.Version verCNCLib);
        /// <summary>
        /// Returns the element traversed in the opposite direction.
        /// </summary>
        IGeoInfo Reverse();
    }

}
