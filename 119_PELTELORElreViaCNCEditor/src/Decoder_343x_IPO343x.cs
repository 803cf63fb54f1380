using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor
{
    public partial class Decoder_343x : IDecoder
    {
        /// <summary>
        /// Scratch object refilled for every new object. AddToQueue stores a clone, so changing gi
        /// afterwards does not alter queued entries.
        /// </summary>
        IGeoInfo gi=null;
        private List<IGeoInfo> _queue;
        private List<GElem> _words;
        private List<GAttribute> _attribs;
        private Dictionary<string, double> _offlineVars;
        // Variablen:
        private int iLineNumberDecoded, i, iL, iLn;

        private double dX, dY, dZ, dA, dB, dC, dI, dJ, dR, dP, dQ, dU, dV, dW;
        private double dF;        // richtungsbezogene Vorschubgeschwindigkeit in Einheiten / min

        private double dD;        // aktueller Werkzeug- radius in Einheiten des Arbeitsraumes (vonWert- oderVariablenbelegunggesetzt)
        private double dAcc;      // aktuelle Satzbeschleunigung in Einheiten/sec^2 
        private double dDec;      // aktuelle Satzverzögerung in Einheiten/sec^2 

        private double[] adF = new double[8];       // aktuelle Vorsch.geschw. für Zusatzachsen in Einheiten/min

        // akt. Satzbeschl.werte für Zusatzachsen in Einheiten/sec^2 
        private double[] adAcc = new double[8];

        // akt. Satzverzög.werte für Zusatzachsen in Einheiten/sec^2
        private double[] adDec = new double[8];

        // akt. Koordinaten des Punktes, an dem ein Hilfsschaltereignis ausgelöst werden soll. o=X,L=P
        private double[] dOo = new double[MAX_IPOSWITCHES];// falls Dwk0 = 0,Werte unbegrenzt
        private double[] dL = new double[MAX_IPOSWITCHES]; // falls Dwk0 = 1, Werte unbegrenzt
        private int[] iH = new int[MAX_IPOSWITCHES];       // akt. Schaltfunktionen für Hilfsschalter; Werte unbegrenzt

        private double dXa, dYa, dZa, dXaa, dYaa, dZaa;     // absol.Raumkoordinaten im letztenSatz programmierter Punkt
        private double dAa, dBa, dCa;           // akt. Raumorientierung als Winkel um Z,Y,X-Achse

        private double dUa, dVa, dWa, dPa, dQa, dDa; // akt. absol.Zusatzachspositionen (Q vergessen!)
        private double dXO, dYO, dZO, dAO, dBO, dCO, dPO, dQO, dUO, dVO, dWO;    // akt. Versatz
        private double dK, dT;
        private int iG, iSt, iSpl, iM, iAR, iIJAR;  // akt. G-,M-Funktion; Haltetyp, ArbeitsraumbezDaten (G90/G91),IJK-Daten
        private ushort wAuxData;                  // akt. Datenbits für Zadis
        private ushort wSProfile;                 // akt. Referenzpunkt für spiegelnde Bahnprofile
        private int iMark;                      // akt. Werkstueks bezogene Markierungen
        private ushort wMark2;                    // akt. OK*1,OK*2,OK*3,OK*4,OK*5

        /// <summary>
        /// Number of auxiliary switch slots per block; iH, dL, dOo and the HELPID/HELPPOS handling
        /// all assume this count.
        /// </summary>
        private static readonly int MAX_IPOSWITCHES = 3;

        /// <summary>
        /// Bit flags kept in iMark and written to INTERN_MARK. The OFF flags are only ever set on
        /// the last queued object.
        /// </summary>
        public static readonly ushort CNCGO_WR_OFF = 1;
        public static readonly ushort CNCGO_WR_LEFT = 2;
        public static readonly ushort CNCGO_WR_RIGHT = 4;
        public static readonly ushort CNCGO_SRP_OFF = 8;
        public static readonly ushort CNCGO_SP_ON = 16;
        public static readonly ushort CNCGO_RP_ON = 32;
        public static readonly ushort CNCGO_AVL_OFF = 64;
        public static readonly ushort CNCGO_AVL_ON = 128;
        public static readonly double KARD_SPL_LAMBDA = 1;
        /// <summary>
        /// The larger tolerance is used for programmed values such as accelerations, arc angles and
        /// centre distances; the smaller one for geometric tests such as chord length and zero
        /// sweep.
        /// </summary>
        public static readonly double g_fSMC_CNC_EPS_RELUCTANT = 1E-4;
        public static readonly double g_fSMC_CNC_EPS = 1E-6;

        //Zahlen für SMC_DEC_ERROR
        public static readonly ushort SMC_CV_ACC_DEC_VEL_NONPOSITIVE = 1100;
        public static readonly ushort SMC_DEC_ACC_TOO_LITTLE = 1200;
        public static readonly ushort SMC_DEC_RET_TOO_LITTLE = 1201;
        public static readonly ushort SMC_DEC_OUTQUEUE_RAN_EMPTY = 1202;
        public static readonly ushort SMC_DEC_JUMP_TO_UNKNOWN_LINE = 1203;
        public static readonly ushort SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED = 1205;

        private static PosInfo NewPosInfo(double x, double y, double z, double a, double b, double c,
                                          double a1, double a2, double a3, double a4, double a5, ushort usAuxData)
        {
            return new PosInfo(x, y, z, a, b, c, a1, a2, a3, a4, a5, 0, usAuxData);
        }

        private enum ArcDir { CLW, CCLW };

        private bool bA, bB, bC, bK, bT, bX, bY_, bZ, bU, bV, bW, bP, bQ; // Schreibzugriffe auf Satz und A-W
        private bool b, bLastObjectWasAdministrative;
        private bool bFirstObject, bObjectFound;
        private bool bMLine;
        private Vector3 vD, vT;      // Vektor für Differenz der letzten zwei Sätze, Tangente bzw Tangentennormale

        private Vector2 v, v2D;       // nur Hilfsvektoren

        private bool bKeepGCode;     // wird auf true gesetzt falls soeben G-Code gelesen wurde
        private bool bCircLine;      // setzte das in 2D-Kreisbahngeschwindigkeit auf true ist
        private double dPhi1, dPhi2, dist;
        private int j, k;
        private double d;
        private int iJumptoLine;
        private short iImplVar;
        private int iAddedObjects;
        private double dCompleteLength;
        private bool bOverwriteVel, bOverwriteAcc, bOverwriteDec;
        private double dFactor;
        private bool b3DMode;
        private Vector3 v3DX, v3DY, v3DN, v3D, v2;
        private double dCircleAngle;

        private bool bStepSuppress;
        //Decoder Parameter
        IGeoInfo gi2;

        private ulong dwOorL;
        private int iObjNo;
        private int iHM;

        private GWord GetWord;
        public ushort ErrorNumber { get { return wErrorID; } }
        public int CurrentLine { get { return GetWord != null ? GetWord._iSourceLine : -1; } }
        public int CurrentColumn { get { return GetWord != null ? GetWord._iColumnNumber : 0; } }
        public int CurrentWordLen { get { return GetWord != null ? GetWord._iLength : 0; } }

        private ushort wErrorID;
        /// <summary>
        /// Builds one or more arc objects in plane coordinates. vA is the start point, vD the
        /// displacement to the end point, and dP4/dP5 the start and travel along the plane normal
        /// (helix). With dR &gt; 0 the centre is computed here; otherwise dI and dJ must already
        /// hold the absolute centre.
        /// </summary>
        private void CreateCircle(Vector2 vA, Vector2 vD, double dP4, double dP5, ArcDir dir)
        {
            double fac = (dir == ArcDir.CLW ? -1 : 1);
            double l = vD.Length();

            if (dR > 0) // Radius-Interpolation
            {
                // Kreismittelpunkt berechnen
                dPhi1 = Math.Acos(Math.Min(1, l / (2 * dR)));
                // Centre = chord midpoint plus the perpendicular offset sqrt(R² − (l/2)²), with
                // the side chosen by the direction. vA = (0,0), vD = (10,0), R = √50 gives centre
                // (5, 5) counterclockwise and (5, −5) clockwise.
                dI = vA.x + vD.x / 2 - fac * vD.y * Math.Sin(dPhi1) * dR / l;
                dJ = vA.y + vD.y / 2 + fac * vD.x * Math.Sin(dPhi1) * dR / l;
            }
            // Radius und Start- und Zielwinkel der Teilbahn berechnen
            dPhi1 = MathU.fmod(Math.Atan2(vA.y - dJ, vA.x - dI) / Math.PI * 180, 360);
            dR = Math.Sqrt(Math.Pow((vA.y - dJ), 2) + Math.Pow((vA.x - dI), 2));

            // Kreisbahnobjekt erzeugen
            gi.MOVTYP = (short)(dir == ArcDir.CLW ? 2 : 3);
            gi.P1 = dI;
            gi.P2 = dJ;
            gi.P3 = dR;
            gi.P4 = dP4;
            gi.P5 = dP5;
            gi.T1 = dPhi1;
            d = gi.P5;
            // Adds one 360° object per full revolution in dCircleAngle, each with a proportional
            // share of the normal travel. dCircleAngle = 900 with travel 30 gives two full circles
            // of 12 each, then a 180° arc of 6.
            for (i = 1; i <= Math.Truncate(dCircleAngle / 360); i++)
            {
                gi.P5 = d * 360 / dCircleAngle;
                gi.T2 = fac * 360;
                gi.CalcLength();
                gi.CalcDestPoint();
                AddToQueue(gi);
                dCompleteLength += gi.LENGTH;
                // The next revolution starts where this one ended along the normal.
                gi.P4 = dP4 + gi.P5 * i;
                gi.START_POS.Z = gi.P4;
            }

            // Endwinkel berechnen (= Winkel zwischen Start- und Endpunkt)
            Vector2 vEnd = new Vector2(vA.x, vA.y);
            vEnd.Add(vD);
            // Kreisbahn des Kreisobjektes entsprechend zurechtstutzen
            if (dCircleAngle > 0)
            {
                dPhi2 = fac * MathU.fmod(dCircleAngle, 360);
                gi.P5 = d * fac * dPhi2 / dCircleAngle;
            }
            else
            {
                dPhi2 = MathU.fmod(Math.Atan2(vEnd.y - dJ, vEnd.x - dI) / Math.PI * 180 - dPhi1, 360);
                if (dir == ArcDir.CLW) dPhi2 -= 360;
                // A sweep within tolerance of zero is taken as a full circle.
                if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS) dPhi2 = fac * 360;
            }
            gi.T2 = dPhi2;
            // An angle that is an exact multiple of 360 leaves no remainder, so no further object
            // is added.
            if (dPhi2 != 0)
            {
                gi.CalcLength();
                // Only with a programmed angle does the end point follow from the geometry;
                // otherwise DEST_POS keeps the programmed point.
                if (dCircleAngle > 0)
                    gi.CalcDestPoint();
                AddToQueue(gi);
            }
            else
            {
                // The last full turn is then the last queued object, whose length the caller adds.
                dCompleteLength -= gi.LENGTH;
            }

            // Uhr-Position auf Winkel des Endpunktes stellen
            if (dCircleAngle > 0)
            {
                // The end of an angle-driven arc differs from the programmed coordinates, so the
                // current position is moved to where the arc actually ends.
                dX = gi.DEST_POS.X;
                dY = gi.DEST_POS.Y;
                dZ = gi.DEST_POS.Z;
            }
        }
        /// <summary>
        /// Queues a clone of gi with the words of the current block (iL up to iLn), the G90/G91 and
        /// G98/G99 modes and the work offsets. iAddedObjects counts the objects of this block for
        /// the switch distribution in CyclicAction.
        /// </summary>
        private void AddToQueue(IGeoInfo gi)
        {
            _queue.Add(gi.Clone());
            List<GElem> gl = new List<GElem>();
            for (int i = iL; i != iLn; i++)
                gl.Add(_words[i]);
            GAttribute ga = new GAttribute(gi.SOURCELINE_NR, iAR == 0 ? GMode.MD_ABS : GMode.MD_INC,
                iIJAR == 0 ? GMode.MD_ABS : GMode.MD_INC, NewPosInfo(dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO, 7), gl);
            _attribs.Add(ga);
            iAddedObjects++;
        }
        /// <summary>
        /// A block starts at a '*' or 'N' word; elements that are not GWords never end a block.
        /// </summary>
        private static bool IsEndMarker(GElem gc)
        {
            GWord gw = gc as GWord;
            // end of this block is found at position of '*' or 'N' in next block
            return gw != null && (gw.Address == '*' || gw.Address == 'N');
        }
    }
}
