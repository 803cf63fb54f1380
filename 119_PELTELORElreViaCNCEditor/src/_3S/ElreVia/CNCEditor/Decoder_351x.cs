/*
 * Turns a tokenized CNC program, a list of G-code words, into a queue of motion objects and a
 * parallel list of attributes, one sentence per CyclicAction call. A sentence runs from one 'N' or
 * '*' word to the next. Its words are parsed from last to first into modal state kept in fields:
 * positions, offsets, feeds, plane, marks and switch points. SMC_NewObject copies that state into
 * one shared working object, and AddToQueue stores a clone of it. Later sentences can still
 * rewrite queued entries, such as marks, spline tangents and the final end velocity.
 */
using PELTELOR.ElreVia.CNCFBInstance;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// Each instance keeps its place in the word list between calls. CyclicAction returns false
    /// when it should be called again and true once the program ends or an error code is set. The
    /// queue, attribute list and word list are the caller's lists, used in place.
    /// </summary>
    public class Decoder_351x : IDecoder
    {
        /// <summary>
        /// Turn direction of an arc. CreateCircle maps CLW to the sign -1 and CCLW to +1 for centre
        /// offsets and sweep angles.
        /// </summary>
        private enum ArcDir
        {
            CLW,
            CCLW
        }

        int iLineNumberDecoded;
        /// <summary>
        /// i is a field shared by the parse loop, CreateCircle and the spline and switch-point
        /// loops; AddToQueue, called inside CreateCircle's loop, uses its own local i instead. iL
        /// indexes the current sentence's first word and iLn is one past its last word.
        /// </summary>
        int i, iL, iLn;
        /// <summary>
        /// Axis values come in families. The plain name (dX) is the current target, the 'a' suffix
        /// (dXa) is the start of the move being built and 'aa' (dXaa) is the point before that. The
        /// 'O' suffix (dXO) is the offset set by G53 to G56.
        /// </summary>
        double dX, dY, dZ, dA, dB, dC, dI, dJ, dR, dP, dQ, dU, dV, dW, dF, dD, dAcc,
            dDec, dXa, dYa, dZa, dXaa, dYaa, dZaa, dAa, dBa, dCa, dUa, dVa, dWa, dPa, dQa, dDa,
            dXO, dYO, dZO, dAO, dBO, dCO, dPO, dQO, dUO, dVO, dWO, dK, dT;
        /// <summary>
        /// iG is the motion G code and stays modal between sentences; it starts at -1, which
        /// matches no case. iSt records how the last move ended, for spline starts: 0 after G0, G92
        /// or a spline without movement, -1 after other moves, 1 inside a spline run. iSpl counts
        /// consecutive spline segments.
        /// </summary>
        int iG, iSt, iSpl;
        int iM;
        /// <summary>
        /// Mode flags: 0 means absolute and 1 incremental, for axis words (iAR) and for circle or
        /// ellipse centres (iIJAR). Formulas multiply by iAR and (1 - iAR) to choose between the
        /// previous value and the offset without branching.
        /// </summary>
        int iAR, iIJAR;
        /// <summary>
        /// wAuxData is a bit set of the axes that have been set. It accumulates across sentences
        /// and goes into both positions of every object, and the pairs A/U, B/V and C/W clear each
        /// other's bit. wSProfile is the speed-profile bit set changed by S words.
        /// </summary>
        ushort wAuxData, wSProfile;
        /// <summary>
        /// INTERN_MARK bits for coming objects: tool radius left/right, SP/RP and override on. The
        /// motion cases reset it to 0 after queuing their object.
        /// </summary>
        int iMark;
        /// <summary>
        /// Bit set written into INTERN_MARK2 of every object. Only G70 and G71 change it, one bit
        /// at a time, and it carries over between sentences.
        /// </summary>
        ushort wMark2;
        /// <summary>
        /// vT is the normalized end tangent of the newest geometric object; a spline that follows a
        /// non-spline move starts along it. vD is scratch space for rewriting a spline tangent.
        /// </summary>
        Vector3 vD, vT;
        Vector2 v, v2D;
        /// <summary>
        /// bKeepGCode decides whether a sentence produces an object. Because the parse runs in
        /// reverse, the word written earliest in the sentence gets the last say. bCircLine marks a
        /// G2/G3 move that cannot form an arc and is emitted as a line.
        /// </summary>
        bool bKeepGCode, bCircLine;
        double dPhi1, dPhi2, dist;
        int iObjNo;
        /// <summary>
        /// Per-sentence flags for which axis, K and T words were seen. They are reset at the start
        /// of CyclicAction, so a word or G code only sees words written after it in the sentence.
        /// </summary>
        bool bA, bB, bC, bK, bT;
        bool bX, bY_, bZ, bU, bV, bW, bP, bQ;
        /// <summary>
        /// Bit i set means switch slot i takes its position from an L word, a distance along the
        /// path. Bit i clear means it takes it from an O word, a fraction of the path.
        /// </summary>
        ulong dwOorL;
        static readonly int MAX_IPOSWITCHES = 3;
        /// <summary>
        /// Index of the next switch slot. Each H word fills iH[iHM] and advances it; L and O words
        /// write to the slot it points at when they are parsed.
        /// </summary>
        int iHM;
        bool b;
        bool bFirstObject, bObjectFound, bMLine;
        int j, k;
        double d;
        /// <summary>
        /// Sentence number to jump to, or -1 when no jump is pending.
        /// </summary>
        int iJumptoLine;
        /// <summary>
        /// Value that G20 tests when no K word is given. G36 sets it and G37 adds to it.
        /// </summary>
        short iImplVar;
        /// <summary>
        /// Objects queued for the current sentence, counted by AddToQueue. The switch-point pass
        /// walks back over exactly this many queue entries.
        /// </summary>
        int iAddedObjects;
        /// <summary>
        /// Summed path length of the objects queued for the current sentence. It is used to place L
        /// and O switch points.
        /// </summary>
        double dCompleteLength;
        bool bOverwriteVel, bOverwriteAcc, bOverwriteDec;
        double dFactor;
        /// <summary>
        /// False in G15 mode, which is plain XY. True after G16 to G19, where arcs are computed in
        /// the plane spanned by v3DX and v3DY, with normal v3DN.
        /// </summary>
        bool b3DMode;
        Vector3 v3DX, v3DY, v3DN, v3D, v2;
        /// <summary>
        /// Sweep in degrees for an arc given by angle (a T word, or K in 2D). It is 0 when the end
        /// point decides the sweep.
        /// </summary>
        double dCircleAngle;
        bool bStepSuppress;
        /// <summary>
        /// Set after a helper object from an M-line. The next CyclicAction then skips shifting the
        /// position history, so dXa and dXaa still describe the last geometric move.
        /// </summary>
        bool bLastObjectWasAdministrative;

        /// <summary>
        /// gi is the single working object that SMC_NewObject refills for each new object. gi2 is a
        /// scratch reference to entries already in the queue.
        /// </summary>
        IGeoInfo gi, gi2;
        /// <summary>
        /// The word being parsed. After the parse loop it is the sentence's first word, which
        /// SMC_NewObject reads for the source line and the Current* properties report.
        /// </summary>
        GWord GetWord;
        ushort wErrorID;

        /// <summary>
        /// Caller-owned output. AddToQueue adds one attribute entry for every object it queues, so
        /// the two lists stay index-aligned.
        /// </summary>
        List<IGeoInfo> _queue;
        List<GElem> _words;

        List<GAttribute> _attribs;

        /// <summary>
        /// INTERN_MARK bits for tool radius correction: off (put on an already queued object), left
        /// and right.
        /// </summary>
        static public readonly ushort CNCGO_WR_OFF = 0b0000_0000_0000_0001;
        static public readonly ushort CNCGO_WR_LEFT = 0b0000_0000_0000_0010;
        static public readonly ushort CNCGO_WR_RIGHT = 0b0000_0000_0000_0100;

        /// <summary>
        /// INTERN_MARK bits set by G50 (off, on the newest queued object), G51 and G52.
        /// </summary>
        static public readonly ushort CNCGO_SRP_OFF = 0b0000_0000_0000_1000;
        static public readonly ushort CNCGO_SP_ON = 0b0000_0000_0001_0000;
        static public readonly ushort CNCGO_RP_ON = 0b0000_0000_0010_0000;

        /// <summary>
        /// INTERN_MARK bits for override off (G60, on the newest queued object) and on (G61).
        /// </summary>
        static public readonly ushort CNCGO_AVL_OFF = 0b0000_0000_0100_0000;
        static public readonly ushort CNCGO_AVL_ON = 0b0000_0000_1000_0000;

        /// <summary>
        /// KARD_SPL_LAMBDA scales the tangents of G5/G10 segments. EPS_RELUCTANT is the coarser
        /// limit, used for accelerations, circle angles and radius comparisons; EPS is the finer
        /// one, used for zero tests of lengths and angles.
        /// </summary>
        static public readonly double
            KARD_SPL_LAMBDA = 1,
            g_fSMC_CNC_EPS_RELUCTANT = 0.0001,
            g_fSMC_CNC_EPS = 0.000001;

        /// <summary>
        /// Codes stored in wErrorID. Every place in CyclicAction that sets one returns true right
        /// away, so the caller reads ErrorNumber once decoding stops.
        /// </summary>
        static public readonly ushort
            SMC_DEC_ACC_TOO_LITTLE = 1200,
            SMC_DEC_RET_TOO_LITTLE = 1201,
            SMC_DEC_OUTQUEUE_RAN_EMPTY = 1202,
            SMC_DEC_JUMP_TO_UNKNOWN_LINE = 1203,
            SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED = 1205,
            SMC_DEC_NEGATIVE_PERIOD = 1206,
            SMC_DEC_DIMENSIONS_EXCLUSIVE_AU = 1207,
            SMC_DEC_DIMENSIONS_EXCLUSIVE_BV = 1208,
            SMC_DEC_DIMENSIONS_EXCLUSIVE_CW = 1209,
            SMC_CV_ACC_DEC_VEL_NONPOSITIVE = 1100;

        /// <summary>
        /// Packs three linear axes, three rotary axes, five additional axes and the aux bits into a
        /// PosInfo, passing 0 for the slot after the five additional axes. AddToQueue and GetState
        /// use it to record the G53-G56 offsets with A, B and C set to zero.
        /// </summary>
        private static PosInfo NewPosInfo(
            double x,
            double y,
            double z,
            double a,
            double b,
            double c,
            double a1,
            double a2,
            double a3,
            double a4,
            double a5,
            System.UInt16 usAuxData
            )
        {
            return new PosInfo(x, y, z, a, b, c, a1, a2, a3, a4, a5, 0, usAuxData);
        }

        /// <summary>
        /// Velocity, acceleration and deceleration limits per additional axis, indexed 0..7.
        /// SMC_NewObject copies them into every object, and 0 means no limit.
        /// </summary>
        double[] adF = new double[8];
        double[] adAcc = new double[8];
        double[] adDec = new double[8];
        /// <summary>
        /// Named values for words that carry a variable expression instead of a number.
        /// </summary>
        private Dictionary<string, double> _offlineVars;

        /// <summary>
        /// Per switch slot: the O fraction, the L distance and the H id. The parse loop fills them
        /// and the pass after queuing consumes them.
        /// </summary>
        double[] dOo = new double[MAX_IPOSWITCHES];
        double[] dL = new double[MAX_IPOSWITCHES];
        int[] iH = new int[MAX_IPOSWITCHES];
        /// <summary>
        /// Modulo per additional axis for SMC_CalcSetPosAddAxis: slots 0-2 for A, B, C, slots 3-4
        /// for P, Q and slots 5-7 for U, V, W. A value of 0 means not periodic, and the slots of
        /// the A/U, B/V and C/W pairs may not both be nonzero.
        /// </summary>
        double[] adPeriodAddAx = new double[8];

        /// <summary>
        /// Only keeps references to the three lists and loads defaults; nothing is decoded until
        /// CyclicAction runs.
        /// </summary>
        public Decoder_351x(List<IGeoInfo> queue, List<GAttribute> attribs, List<GElem> words, DecoderArgs args, bool bStepSuppression, Dictionary<string, double> offlineVars)
        {
            _queue = queue;
            _words = words;
            _attribs = attribs;

            // Starts with the XY plane basis, the same one G15 and G17 set.
            v3DX = V3(1, 0, 0);
            v3DY = V3(0, 1, 0);
            v3DN = V3(0, 0, 1);
            v3D = V3(0, 0, 0);
            v2 = V3(0, 0, 0);

            //Variablen initialisieren
            iLineNumberDecoded = 0;
            iL = 0;
            iLn = 0;

            dF = args.DefaultVel;
            dD = 0;
            dAcc = args.DefaultAcc;
            dDec = args.DefaultDec;

            // Slot 0 of the additional-axis limits starts from the FF defaults; a G0 move uses
            // these in place of F and E.
            adF[0] = args.DefaultVelFF;
            adAcc[0] = args.DefaultAccFF;
            adDec[0] = args.DefaultDecFF;

            //initialisiere alle ZA-Achsen auf NICHT-periodisch!
            adPeriodAddAx[0] = 0.0; //[AU]
            // All other slots start without limits, and every axis starts without a period.
            for (i = 1; i < 8; i++) //[AU..C,P..W]
            {
                adF[i] = 0; adAcc[i] = 0; adDec[i] = 0;
                adPeriodAddAx[i] = 0.0;
            }

            dXa = dYa = dZa = dXaa = dYaa = 0;
            dAa = dBa = dCa = 0;
            dUa = dVa = dWa = dPa = dQa = dDa = 0;

            for (i = 0; i < MAX_IPOSWITCHES; i++)
            {
                dOo[i] = 0;
                dL[i] = 0;
                iH[i] = 0;
            }

            // -1 matches no motion case. Until a motion G code is parsed, a sentence with only
            // axis words queues nothing, although SMC_NewObject still runs.
            iG = -1;
            iSt = 0;
            iSpl = 0;
            iM = 0;
            iAR = 0;
            // Circle centres default to incremental, while axis words (iAR) default to absolute.
            iIJAR = 1;
            wAuxData = 0;
            wSProfile = 0;

            vT = V3(0, 0, 0);
            vD = V3(0, 0, 0);
            v2D = new Vector2(0, 0);
            v = new Vector2(0, 0);

            bKeepGCode = false;
            bCircLine = false;
            dPhi1 = dPhi2 = 0;
            dist = 0;

            iObjNo = 0;
            bK = true;
            dwOorL = 0;
            iHM = -1;
            wMark2 = 0;

            b = false;
            bFirstObject = bObjectFound = bMLine = false;
            j = k = 0;
            d = 0;
            iJumptoLine = -1;
            iImplVar = -1;
            iAddedObjects = 0;
            dCompleteLength = 0;
            bOverwriteVel = bOverwriteAcc = bOverwriteDec = false;
            dFactor = 0;

            // The one working object. Every queued entry is made from it with Clone.
            gi = new GeoInfo();
            gi2 = null;
            GetWord = null;
            wErrorID = 0;

            //Startposition übernehmen
            v3DN.x = 0;
            v3DN.y = 0;
            v3DN.z = 1;
            b3DMode = false;
            // The start position becomes the current target. The first CyclicAction shifts it into
            // dXa, so the first move starts there.
            dX = args.StartPos.X;
            dY = args.StartPos.Y;
            dZ = args.StartPos.Z;
            dA = args.StartPos.AA;
            dB = args.StartPos.BB;
            dC = args.StartPos.CC;
            dI = dJ = dK = dR = 0;
            dP = args.StartPos.A1;
            dQ = args.StartPos.A2;
            dU = args.StartPos.A3;
            dV = args.StartPos.A4;
            dW = args.StartPos.A5;

            // With this set, a sentence whose first word has a negative value is skipped entirely.
            bStepSuppress = bStepSuppression;
            bLastObjectWasAdministrative = false;
            _offlineVars = offlineVars;
        }

        //------- IDecoder --------------------------------------------------

        public ushort ErrorNumber { get { return this.wErrorID; } }
        /// <summary>
        /// -1 here, and 0 for column and length, mean that no sentence start has been found in the
        /// current cycle.
        /// </summary>
        public int CurrentLine { get { return GetWord == null ? -1 : GetWord._iSourceLine; } }
        public int CurrentColumn { get { return GetWord == null ? 0 : GetWord._iColumnNumber; } }
        public int CurrentWordLen { get { return GetWord == null ? 0 : GetWord._iLength; } }

        //------------------------------------------------

        void CreateCircle(Vector2 vA, Vector2 vD, double dP4, double dP5, ArcDir dir)
        {
            // Queues an arc or helix from start vA, chord vD, height start dP4 and height change
            // dP5, all in the working plane. It reads and writes fields dI, dJ, dR, dPhi1, dPhi2,
            // dCircleAngle and dCompleteLength, so CyclicAction must set centre, radius and angle
            // before calling it. Direction -1 makes the clockwise sweeps negative.
            double direction = dir == ArcDir.CLW ? -1 : +1;
            double length = vD.Length();
            // Radius form: the centre lies on the chord's perpendicular bisector, R·sin(phi) from
            // the midpoint, with cos(phi) = chord/(2R). Example: start (0,0), chord (2,0), R 2,
            // CCLW: phi is 60° and the centre (1, 1.732); CLW gives (1, -1.732). Math.Min keeps
            // Acos defined when the chord is slightly longer than 2R.
            if (dR > 0)    //Variante A, R-Wert angegeben
            {
                this.dPhi1 = Math.Acos(Math.Min(1, length / (2 * dR)));
                dI = vA.x + vD.x / 2 - direction * vD.y * Math.Sin(this.dPhi1) * dR / length;
                dJ = vA.y + vD.y / 2 + direction * vD.x * Math.Sin(this.dPhi1) * dR / length;
            }
            // Start angle of the start point about the centre, in degrees. dR is then recomputed
            // from the start point, so in the centre form the radius never comes from an R word.
            this.dPhi1 = MathU.fmod((Math.Atan2(vA.y - dJ, vA.x - dI) / (Math.PI * 2)) * 360, 360);
            dR = Math.Sqrt(Math.Pow(vA.y - dJ, 2) + Math.Pow(vA.x - dI, 2));
            (gi as IGeoData).MOVTYP = 
                (dir == ArcDir.CLW) ?
                (short)IGeoInfo.MOVTYP_ARCDATA.eMOVTYP_ARC_CLW :
                (short)IGeoInfo.MOVTYP_ARCDATA.eMOVTYP_ARC_CCLW;
            gi.P1 = dI;
            gi.P2 = dJ;
            gi.P3 = dR;
            gi.P4 = dP4;
            gi.P5 = dP5;
            (gi as IGeoData).T1 = dPhi1;

            // Keeps the total height change so that each full turn and the remainder get their
            // share of it.
            d = gi.P5;

            // Queues one 360° turn for each whole multiple of dCircleAngle. With 450°, one turn
            // gets 360/450 = 0.8 of the height change and the 90° remainder gets the other 0.2.
            // The loop is empty when dCircleAngle is 0.
            for (i = 1; i <= Math.Truncate(dCircleAngle / 360); i++)
            {
                gi.P5 = d * 360 / dCircleAngle;
                (gi as IGeoData).T2 = direction * 360;
                gi.CalcLength();
                gi.CalcDestPoint();
                AddToQueue(gi);
                dCompleteLength += (gi as IGeoData).LENGTH;
                // The next turn starts at the height where the turn just queued ends.
                gi.P4 = dP4 + gi.P5 * i;
                gi.START_POS.Z = gi.P4;
            }

            Vector2 vend = new Vector2(vA.x, vA.y);
            vend.Add(vD);
            // With a given angle, the sweep is the part below 360° and the end point follows from
            // the angle. The programmed X/Y end only counts when no angle was given.
            if (dCircleAngle > 0)
            {
                dPhi2 = direction * MathU.fmod(dCircleAngle, 360);
                gi.P5 = d * direction * dPhi2 / dCircleAngle;
            }
            else
            {
                // Sweep from the end point's angle minus the start angle. For clockwise arcs 360
                // is subtracted so the sweep is negative, and a sweep near zero means start equals
                // end, which becomes a full turn.
                dPhi2 = MathU.fmod((Math.Atan2(vend.y - dJ, vend.x - dI) / (2 * Math.PI)) * 360 - dPhi1, 360);
                if (dir == ArcDir.CLW)
                {
                    dPhi2 -= 360;
                }
                if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS)
                {
                    dPhi2 = direction * 360;
                }
            }
            (gi as IGeoData).T2 = dPhi2;
            // A zero sweep only happens for an angle that is an exact multiple of 360. The
            // remainder object is then dropped.
            if (dPhi2 != 0)
            {
                gi.CalcLength();
                if (dCircleAngle > 0)
                {
                    // Only angle-defined arcs compute their destination. Otherwise the programmed
                    // end set by SMC_NewObject stays.
                    gi.CalcDestPoint();
                }
                AddToQueue(gi);
            }
            else
            {
                // The last full turn is then the last queued object, whose length the caller adds.
                dCompleteLength -= (gi as IGeoData).LENGTH;
            }
            // An angle-defined arc can end away from the programmed X/Y, so the current target
            // moves to the computed end and the next sentence starts from there.
            if (dCircleAngle > 0)
            {
                this.dX = gi.DEST_POS.X;
                this.dY = gi.DEST_POS.Y;
                this.dZ = gi.DEST_POS.Z;
            }
        }

        /// <summary>
        /// Queues one object together with a GAttribute that holds its source line, the current
        /// absolute/incremental modes, the G53-G56 offsets and the words of the current sentence.
        /// It then counts the object for the switch-point pass.
        /// </summary>
        void AddToQueue(IGeoInfo gi)
        {
            // Callers keep changing the passed working object after this call, as CreateCircle
            // does between turns, so the queue takes gi.Clone() rather than gi.
            _queue.Add(gi.Clone());

            var la = new List<GElem>();
            for(int i=iL; i!=iLn; ++i)
            {
                la.Add(_words[i]);
            }
            
            _attribs.Add(new GAttribute(
                (gi as IGeoData).SOURCELINE_NR,
                iAR == 0 ? GMode.absolute : GMode.incremental,
                iIJAR == 0 ? GMode.absolute : GMode.incremental,
                NewPosInfo(dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO, (ushort)(IPosInfo.AUXDATA.aaux_setxx | IPosInfo.AUXDATA.aaux_setyy | IPosInfo.AUXDATA.aaux_setzz)),
                la
            ));

            iAddedObjects++;
        }

        /// <summary>
        /// A sentence starts at an 'N' word and the program ends at a '*' word. Elements that are
        /// not GWord never count as markers.
        /// </summary>
        static bool IsEndMarker(GElem gc)
        {
            GWord gw = gc as GWord; // Dies ist ein '*'-Word
            return (gw != null) && (gw.Address == '*' || gw.Address == 'N');
        }

        /// <summary>
        /// Target of an additional axis from the current word: incremental adds the word to the
        /// last value, absolute adds the offset. For a periodic axis in absolute mode, a difference
        /// above half a period is moved back by one period. Example: last 10, word 350, period 360
        /// gives a difference of 340, which becomes -20, so the target is -10.
        /// </summary>
        double SMC_CalcSetPosAddAxis(double dLastValue, double dOffset, double dModulo)
        {
            double l_dValue = (dLastValue * iAR) + GetDValue() +
                dOffset * (1 - iAR);
            if ((dModulo > 0) && (iAR == 0/*ABS-MODE*/))
            {
                double l_dTemp = MathU.fmod(l_dValue - dLastValue, dModulo);
                if (l_dTemp > dModulo / 2)
                    l_dTemp -= dModulo;
                return l_dTemp + dLastValue;
            }
            return l_dValue;
        }

        /// <summary>
        /// Decodes the next sentence and queues its objects. In order, it shifts the position
        /// history, finds the sentence, handles a pending jump and step suppression and parses the
        /// words in reverse. It then emits either a helper object or a motion object, places switch
        /// points and adjusts spline tangents. Returns false to be called again and true at the end
        /// or on an error.
        /// </summary>
        public bool CyclicAction()
        {
            // The previous sentence's targets become this move's start, and the old start slides
            // into dXaa..dZaa, which the spline case uses for its tangent.
            if (!bLastObjectWasAdministrative)
            {
                dXaa = dXa;
                dYaa = dYa;
                dZaa = dZa;
                dXa = dX;
                dYa = dY;
                dZa = dZ;
                dPa = dP;
                dQa = dQ;
                dUa = dU;
                dVa = dV;
                dWa = dW;
                dDa = dD;
                dAa = dA;
                dBa = dB;
                dCa = dC;
            }
            // Centre, radius, K, T, switch data and the word flags are not modal and start at zero
            // each sentence. Feeds, modes, offsets, marks and iG carry over.
            dI = dJ = dR = dK = dT = 0;
            iHM = 0;
            dwOorL = 0;
            dCompleteLength = 0;
            bA = bB = bC = bK = bT = bX = bY_ = bZ = bP = bQ = bU = bV = bW = false;
            for (i = 0; i < MAX_IPOSWITCHES; i++)
            {
                iH[i] = 0;
            }
            iAddedObjects = 0;
            bKeepGCode = false;
            bMLine = false;
            // Resumes after the previous sentence, or from word 0 when a jump has set iLn to 0.
            iL = iLn;
            string sVarExp = null;
            bool isDerefO = false;
            GetWord = null;
            // Words before the next 'N' or '*' word are skipped, so nothing outside a sentence is
            // decoded.
            while (iL != _words.Count && !IsEndMarker(_words[iL])) //skip all no-3S_Cnc_GWords
            {
                iL++;
            }
            if (iL != _words.Count)
            {
                GetWord = _words[iL] as GWord;
            }

            //***** Finish Queue *****
            if (iL == _words.Count || (GetWord!=null && GetWord.Address == '*'))
            {
                // End of words or a '*' word: if a jump is still pending, the target sentence
                // number was not found while scanning, which is reported as an error.
                if (iJumptoLine >= 0) //selten, aber es kann doch eine Zeilennummer in der gewünschten Unterroutine fehlen...
                {
                    wErrorID = SMC_DEC_JUMP_TO_UNKNOWN_LINE;
                    return true;
                }
                // Otherwise the last queued object gets end velocity 0.
                if (_queue.Count > 0)
                {
                    gi2 = _queue[_queue.Count - 1];
                    (gi2 as IGeoData).VEL_END = 0;
                }
                return true;
            }

            // Finds the end of the sentence and notes whether it contains an M word; in that case
            // O words are not stored as switch positions.
            iLn = iL + 1;
            while (iLn != _words.Count && !IsEndMarker(_words[iLn])) //skip all no-3S_Cnc_GWords
            {
                GWord gw = _words[iLn] as GWord;
                if (gw != null && gw.Address == 'M')
                    isDerefO = true;
                iLn++;
            }

            //***** Jump *****
            if (iJumptoLine >= 0)
            {
                // While a jump is pending, every sentence with a different number is skipped
                // unparsed. The matching sentence clears the jump and is decoded normally.
                if(GHelpers.ReadSentenceNumber(GetWord) != iJumptoLine)
                {
                    return false;
                }
                iJumptoLine = -1;
            }

            //***** suppress Steps with M00 *****
            if (GetIValue() < 0 && bStepSuppress)
            {
                // GetWord is still the sentence's 'N' word here, so its value decides: with
                // suppression on, a negative value drops the whole sentence.
                return false;
            }

            //***** Parse-Loop *****
            i = iLn;
            // Words are parsed from last to first, so a word sees the effects of every word
            // written after it in the sentence and none written before it. G16, G20, G36/G37,
            // G54-G56 and G70/G71 therefore take their arguments from words that follow them.
            while (i > iL)
            {
                i--;
                GetWord = _words[i] as GWord;
                if (GetWord == null)
                    continue;
                switch (GetWord.Address)
                {
                    //***** ZA der AX *****
                    case 'A':
                        // A and U share one slot. A sets its own aux bit and clears U's.
                        wAuxData |= (ushort)IPosInfo.AUXDATA.aaux_setxa;//AX 8
                        wAuxData &= unchecked((ushort)~((ushort)IPosInfo.AUXDATA.aaux_setzu));
                        dA = SMC_CalcSetPosAddAxis(dA, dAO, adPeriodAddAx[0]);
                        bA = true;
                        bKeepGCode = true;
                        // bU means a U word later in the sentence was already converted by
                        // SMC_CalcSetPosAddAxis. Subtracting the base it added (the previous value
                        // when incremental, the offset when absolute) brings U back to its word
                        // value, as the U case does when A is parsed first.
                        if (bU)
                            dU -= (dUa * iAR + dUO * (1 - iAR));
                        break;
                    case 'B':
                        wAuxData |= (ushort)IPosInfo.AUXDATA.aaux_setya;//AY 16
                        wAuxData &= unchecked((ushort)~((ushort)IPosInfo.AUXDATA.aaux_setyv));
                        dB = SMC_CalcSetPosAddAxis(dB, dBO, adPeriodAddAx[1]);
                        bB = true;
                        bKeepGCode = true;
                        if (bV)
                            dV -= (dVa * iAR + dVO * (1 - iAR));
                        break;
                    case 'C':
                        wAuxData |= (ushort)IPosInfo.AUXDATA.aaux_setzb;//AZ 32
                        wAuxData &= unchecked((ushort)~((ushort)IPosInfo.AUXDATA.aaux_setzw));
                        dC = SMC_CalcSetPosAddAxis(dC, dCO, adPeriodAddAx[2]);
                        bC = true;
                        bKeepGCode = true;
                        if (bW)
                            dW -= (dWa * iAR + dWO * (1 - iAR));
                        break;
                    //***** WZR *****
                    case 'D':
                        dD = GetDValue();
                        break;
                    //***** ACC, RET *****
                    case 'E':
                        // A positive E sets the acceleration; zero or negative sets the
                        // deceleration to its magnitude. E500 gives acceleration 500 and E-300
                        // gives deceleration 300. E0 gives deceleration 0, which fails the 0.0001
                        // minimum with SMC_DEC_RET_TOO_LITTLE.
                        if (GetDValue() > 0.0)
                        {
                            dAcc = GetDValue();
                            if (dAcc < g_fSMC_CNC_EPS_RELUCTANT)
                            {
                                wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                                return true;
                            }
                        }
                        else
                        {
                            dDec = -GetDValue();
                            if (dDec < g_fSMC_CNC_EPS_RELUCTANT)
                            {
                                wErrorID = SMC_DEC_RET_TOO_LITTLE;
                                return true;
                            }
                        }
                        break;
                    //***** Vorschub *****
                    case 'F':
                        dF = GetDValue();
                        break;
                    //***** G Code *****
                    case 'G':
                        int nG = GetIValue();
                        switch (nG)
                        {
                            //***** Objektdefinition *****
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                            case 5:
                            case 6:
                            case 8:
                            case 9:
                            case 10:
                            case 75:
                            case 92:
                                // Motion codes become the modal iG and mark the sentence as
                                // producing an object. G4, G7 and unlisted codes reach iG through
                                // default without that mark.
                                iG = GetIValue();
                                bKeepGCode = true;
                                break;
                            //XY-Ebene für Kreisinterpolation (2D)
                            case 15:
                                this.b3DMode = false;
                                this.v3DN.x = 0;
                                this.v3DN.y = 0;
                                this.v3DN.z = 1;
                                this.v3DX.x = 1;
                                this.v3DX.y = 0;
                                this.v3DX.z = 0;
                                this.v3DY.x = 0;
                                this.v3DY.y = 1;
                                this.v3DY.z = 0;
                                bKeepGCode = false;
                                break;
                            //ARBITRARY Ebene mit Normalenvektor
                            case 16:
                                // The normal comes from I, J and K, which must stand after G16 to
                                // have been parsed already. MathU.ArbitraryAxis supplies the
                                // in-plane axes as the first two columns.
                                this.b3DMode = true;
                                this.v3DN.x = this.dI;
                                this.v3DN.y = this.dJ;
                                this.v3DN.z = this.dK;
                                this.v3DN = MathU.NormalizedA(this.v3DN);
                                Matrix3 m = MathU.ArbitraryAxis(this.v3DN);
                                this.v3DX = MathU.Col(m, 0);
                                this.v3DY = MathU.Col(m, 1);
                                bKeepGCode = false;
                                break;
                            //XY-Ebene für Kreisinterpolation (3D)
                            case 17:
                                this.b3DMode = true;
                                this.v3DN.x = 0;
                                this.v3DN.y = 0;
                                this.v3DN.z = 1;
                                this.v3DX.x = 1;
                                this.v3DX.y = 0;
                                this.v3DX.z = 0;
                                this.v3DY.x = 0;
                                this.v3DY.y = 1;
                                this.v3DY.z = 0;
                                bKeepGCode = false;
                                break;

                            //XZ-Ebene für Kreisinterpolation
                            case 18:
                                // XZ plane: the first in-plane axis is Z, the second X, and the
                                // normal is Y.
                                this.b3DMode = true;
                                this.v3DN.x = 0;
                                this.v3DN.y = 1;
                                this.v3DN.z = 0;
                                this.v3DX.x = 0;
                                this.v3DX.y = 0;
                                this.v3DX.z = 1;
                                this.v3DY.x = 1;
                                this.v3DY.y = 0;
                                this.v3DY.z = 0;
                                bKeepGCode = false;
                                break;
                            //YZ-Ebene für Kreisinterpolation
                            case 19:
                                // YZ plane: the in-plane axes are Y and Z, and the normal is X.
                                this.b3DMode = true;
                                this.v3DN.x = 1;
                                this.v3DN.y = 0;
                                this.v3DN.z = 0;
                                this.v3DX.x = 0;
                                this.v3DX.y = 1;
                                this.v3DX.z = 0;
                                this.v3DY.x = 0;
                                this.v3DY.y = 0;
                                this.v3DY.z = 1;
                                bKeepGCode = false;
                                break;

                            //Zeilensprung, wenn die Sprungbedingung erfüllt ist
                            case 20:
                                // The jump needs slot 0 flagged by an L word after G20, with no H
                                // word after G20; the L value is the target sentence number. 'G20
                                // L50 K1' jumps to sentence 50 and K0 does not. Without K, the
                                // test uses iImplVar from G36/G37.
                                if (this.iHM == 0 && (this.dwOorL & 0b1) == 1)
                                {
                                    if ((this.bK && this.dK != 0) || (!this.bK && this.iImplVar != 0))
                                    {
                                        // iLn is set to 0 at the end of the cycle, which makes the
                                        // next call scan again from the first word, so jumps can go
                                        // backwards.
                                        this.iJumptoLine = (int)this.dL[this.iHM];
                                    }
                                }
                                bKeepGCode = false;
                                break;

                            //----- Dynamic Maskenwerte ------------------
                            //Dynamische Maskenwerte,
                            //Beispiel: G36? = %1,  N36? /...
                            case 36:
                            case 37:
                                // The D word after the G supplies the value: 'G36 D5' sets
                                // iImplVar to 5, and a later 'G37 D-1' makes it 4. The value is
                                // rounded and cast to short. An O word with a variable expression
                                // in the same sentence throws.
                                bool l_bIncrement = (GetIValue() != 36);
                                if (sVarExp == null)
                                {
                                    short l_dwTemp = (short)Math.Round(dD);
                                    iImplVar = (short)(l_bIncrement ? (iImplVar + l_dwTemp) : l_dwTemp);
                                }
                                else
                                    throw new Exception(Strings.Dec_InvalidVariableG367);
                                // Here the D word is only an argument, so the tool radius goes
                                // back to dDa, the value saved when the position history was last
                                // shifted.
                                dD = dDa;
                                break;

                            //----- WZR-Left Right Off-------------------
                            case 40:
                                // The off bit goes on the newest queued object, while clearing
                                // left/right only affects objects queued later. G50 and G60 handle
                                // their bits the same way.
                                if (_queue.Count > 0)
                                {
                                    gi2 = _queue[_queue.Count - 1];
                                    (gi2 as IGeoData).INTERN_MARK |= CNCGO_WR_OFF;
                                }
                                iMark &= (int)~CNCGO_WR_LEFT;
                                iMark &= (int)~CNCGO_WR_RIGHT;
                                break;
                            //----- WZR-Left -------------------
                            case 41:
                                // Left and right are exclusive; setting one clears the other.
                                iMark |= (int)(CNCGO_WR_LEFT);
                                iMark &= (int)(~CNCGO_WR_RIGHT);
                                break;
                            //----- WZR-Right -------------------
                            case 42:
                                iMark |= (int)CNCGO_WR_RIGHT;
                                iMark &= (int)~CNCGO_WR_LEFT;
                                break;
                            //----- SRP Off-------------------
                            case 50:
                                if (_queue.Count > 0)
                                {
                                    gi2 = _queue[_queue.Count - 1];
                                    (gi2 as IGeoData).INTERN_MARK |= CNCGO_SRP_OFF;
                                }
                                iMark &= ~CNCGO_SP_ON;
                                iMark &= ~CNCGO_RP_ON;
                                break;
                            //----- SP On ------------------------------
                            case 51:
                                iMark |= CNCGO_SP_ON;
                                break;
                            //----- RP On ------------------------------
                            case 52:
                                iMark |= CNCGO_RP_ON;
                                break;
                            //----- Set No Addtl Axis Offsets -----------------------
                            case 53:
                                // iG stays 53 afterwards, and 54 to 56 likewise, none of which
                                // matches a motion case. Later sentences with only axis words
                                // therefore queue nothing until a motion G code appears.
                                dXO = dYO = dZO = dAO = dBO = dCO = dPO = dQO = dUO = dVO = dWO = 0;
                                bKeepGCode = false;
                                iG = 53;
                                break;
                            //----- Set Same Addtl Axis Offsets -----------------------
                            case 54:
                                // Each axis word after G54 becomes that axis's offset, and the
                                // target is reset to the start, so nothing moves. In absolute mode
                                // X was parsed as word plus old offset, and in incremental mode as
                                // start plus word; both reduce to offset = word. 'G54 X10' sets
                                // the X offset to 10.
                                if (bX) { dXO = dX + (dXO - dXa) * iAR - dXO; dX = dXa; }
                                if (bY_) { dYO = dY + (dYO - dYa) * iAR - dYO; dY = dYa; }
                                if (bZ) { dZO = dZ + (dZO - dZa) * iAR - dZO; dZ = dZa; }
                                if (bA) { dAO = dA + (dAO - dAa) * iAR - dAO; dA = dAa; }
                                if (bB) { dBO = dB + (dBO - dBa) * iAR - dBO; dB = dBa; }
                                if (bC) { dCO = dC + (dCO - dCa) * iAR - dCO; dC = dCa; }
                                if (bP) { dPO = dP + (dPO - dPa) * iAR - dPO; dP = dPa; }
                                if (bQ) { dQO = dQ + (dQO - dQa) * iAR - dQO; dQ = dQa; }
                                if (bU) { dUO = dU + (dUO - dUa) * iAR - dUO; dU = dUa; }
                                if (bV) { dVO = dV + (dVO - dVa) * iAR - dVO; dV = dVa; }
                                if (bW) { dWO = dW + (dWO - dWa) * iAR - dWO; dW = dWa; }
                                iG = 54;
                                bKeepGCode = false;
                                break;
                            //----- Set Same Addtl Axis Offsets inverted -----------------------
                            case 55:
                                // Adds the word to the existing offset in both modes. Offset 10
                                // and 'G55 X5' give 15.
                                if (bX) { dXO = dX + (dXO - dXa) * iAR; dX = dXa; }
                                if (bY_) { dYO = dY + (dYO - dYa) * iAR; dY = dYa; }
                                if (bZ) { dZO = dZ + (dZO - dZa) * iAR; dZ = dZa; }
                                if (bA) { dAO = dA + (dAO - dAa) * iAR; dA = dAa; }
                                if (bB) { dBO = dB + (dBO - dBa) * iAR; dB = dBa; }
                                if (bC) { dCO = dC + (dCO - dCa) * iAR; dC = dCa; }
                                if (bP) { dPO = dP + (dPO - dPa) * iAR; dP = dPa; }
                                if (bQ) { dQO = dQ + (dQO - dQa) * iAR; dQ = dQa; }
                                if (bU) { dUO = dU + (dUO - dUa) * iAR; dU = dUa; }
                                if (bV) { dVO = dV + (dVO - dVa) * iAR; dV = dVa; }
                                if (bW) { dWO = dW + (dWO - dWa) * iAR; dW = dWa; }
                                iG = 55;
                                bKeepGCode = false;
                                break;
                            //----- Set 2*akt -Alt Addtl Axis Offsets -----------------------
                            case 56:
                                // Sets the offset to start minus word, so the current point takes
                                // the programmed coordinate. At X 100, 'G56 X5' gives offset 95,
                                // and a later absolute X5 targets 100 again.
                                if (bX) { dXO = dXa * (1 + iAR) - dX + dXO * (1 - iAR); dX = dXa; }
                                if (bY_) { dYO = dYa * (1 + iAR) - dY + dYO * (1 - iAR); dY = dYa; }
                                if (bZ) { dZO = dZa * (1 + iAR) - dZ + dZO * (1 - iAR); dZ = dZa; }
                                if (bA) { dAO = dAa * (1 + iAR) - dA + dAO * (1 - iAR); dA = dAa; }
                                if (bB) { dBO = dBa * (1 + iAR) - dB + dBO * (1 - iAR); dB = dBa; }
                                if (bC) { dCO = dCa * (1 + iAR) - dC + dCO * (1 - iAR); dC = dCa; }
                                if (bP) { dPO = dPa * (1 + iAR) - dP + dPO * (1 - iAR); dP = dPa; }
                                if (bQ) { dQO = dQa * (1 + iAR) - dQ + dQO * (1 - iAR); dQ = dQa; }
                                if (bU) { dUO = dUa * (1 + iAR) - dU + dUO * (1 - iAR); dU = dUa; }
                                if (bV) { dVO = dVa * (1 + iAR) - dV + dVO * (1 - iAR); dV = dVa; }
                                if (bW) { dWO = dWa * (1 + iAR) - dW + dWO * (1 - iAR); dW = dWa; }
                                iG = 56;
                                bKeepGCode = false;
                                break;
                            //----- Override Off ------------------
                            case 60:
                                if (_queue.Count > 0)
                                {
                                    gi2 = _queue[_queue.Count - 1];
                                    (gi2 as IGeoData).INTERN_MARK |= CNCGO_AVL_OFF;
                                }
                                iMark &= ~CNCGO_AVL_ON;
                                break;
                            //----- Override On -------------------
                            case 61:
                                iMark |= CNCGO_AVL_ON;
                                break;
                            //----- Operate aux bits --------------
                            case 70:
                                // Uses the L value in the current slot, that is an L after the G.
                                // Values 4..12 map to bits 0..8 of wMark2: 'G71 L6' sets bit 2 and
                                // 'G70 L6' clears it. Other values change nothing.
                                if (iHM < MAX_IPOSWITCHES && dL[iHM] >= 4 && dL[iHM] <= 12)
                                    wMark2 &= (ushort)~(1 << ((int)dL[iHM] - 4));
                                break;
                            case 71:
                                if (iHM < MAX_IPOSWITCHES && dL[iHM] >= 4 && dL[iHM] <= 12)
                                    wMark2 |= (ushort)(1 << ((int)dL[iHM] - 4));
                                break;
                            //----- Absolute / incremental coordinates -----
                            case 90:
                                iAR = 0;
                                break;
                            case 91:
                                iAR = 1;
                                break;
                            //----- Absolute / incremental circle centre -----
                            case 98:
                                iIJAR = 0;
                                break;
                            case 99:
                                iIJAR = 1;
                                break;
                            default:
                                iG = GetIValue();
                                break;
                        }
                        break;
                    //Ioupoint-Adressenwort
                    case 'H':
                        // Only MAX_IPOSWITCHES H words count; further ones are ignored. Each H
                        // pairs with the L or O after it: 'H1 L5 H2 O0.5' puts H2 with O 0.5 in
                        // slot 0 and H1 with L 5 in slot 1.
                        if (iHM < MAX_IPOSWITCHES)
                        {
                            iH[iHM] = GetIValue();
                            iHM++;
                            bKeepGCode = true;
                        }
                        break;
                    //x-Achskoordinate des Zielpunktes im kartesischen Koordinatensystem || Rundung
                    case 'I':
                        dI = GetDValue();
                        bKeepGCode = true;
                        break;
                    //y-Achskoordinate des Zielpunktes im kartesischen Koordinatensystem || Rundung
                    case 'J':
                        dJ = GetDValue();
                        bKeepGCode = true;
                        break;
                    //z-Achskoordinate des Zielpunktes im kartesischen Koordinatensystem || Rundung
                    case 'K':
                        dK = GetDValue();
                        bKeepGCode = true;
                        bK = true;
                        break;
                    //Label für die Marker Auswertung
                    case 'L':
                        // Stores a path distance for the current slot and flags the slot as
                        // L-positioned. G20 and G70/G71 also read it as a plain argument.
                        if (iHM < MAX_IPOSWITCHES)
                        {
                            dL[iHM] = GetDValue();
                            dwOorL |= (uint)(1 << iHM);
                        }
                        break;
                    //M-Hilfsfunktionen
                    case 'M':
                        iM = GetIValue();
                        bMLine = true;
                        bKeepGCode = false;
                        break;
                    //Zeilennummer
                    case 'N':
                        iLineNumberDecoded = GHelpers.ReadSentenceNumber(GetWord);
                        break;
                    //Marker im NC-Programm
                    case 'O':
                        // A variable expression is remembered only for the G36/G37 check; the
                        // numeric value still comes through GetDValue.
                        if (GetWord.Type == GVType.VAREXP)
                            sVarExp = GetWord.VarExp;
                        if (!isDerefO)
                            if (iHM < MAX_IPOSWITCHES)
                            {
                                dOo[iHM] = GetDValue();
                                dwOorL &= ~(ulong)(1 << iHM);
                            }
                        break;
                    //Zielpunktkoordinaten aller 8 verwendbaren Zusatzachsen
                    //---P--------------------------------------------
                    case 'P':
                        wAuxData |= (ushort)IPosInfo.AUXDATA.aaux_setzp;//AP 64
                        dP = SMC_CalcSetPosAddAxis(dP, dPO, adPeriodAddAx[3]);
                        bP = true;
                        bKeepGCode = true;
                        break;
                    //---Q--------------------------------------------
                    case 'Q':
                        wAuxData |= (ushort)IPosInfo.AUXDATA.aaux_setxq;//AQ 128
                        dQ = SMC_CalcSetPosAddAxis(dQ, dQO, adPeriodAddAx[4]);
                        bQ = true;
                        bKeepGCode = true;
                        break;
                    //Kreisradius
                    case 'R':
                        dR = GetDValue();
                        bKeepGCode = true;
                        break;
                    //Neues Geschwindigkeitsprofil
                    case 'S':
                        // S n > 0 sets bit n-1 of the speed profile, S -n clears that bit and S0
                        // clears all bits. S3 sets bit 2 and S-3 clears it again.
                        int l_nTemp = GetIValue();
                        if (l_nTemp < 0)
                            wSProfile &= (ushort)~(1 << (-l_nTemp - 1));
                        else if (l_nTemp > 0)
                            wSProfile |= (ushort)(1 << (l_nTemp - 1));
                        else
                            wSProfile = 0;
                        break;
                    //Toleranzradius
                    case 'T':
                        dT = GetDValue();
                        bT = true;
                        bKeepGCode = true;
                        break;
                    //---U--------------------------------------------
                    case 'U':
                        // If A was already parsed, meaning A is written later in the sentence, U
                        // takes its plain word value and the aux bits stay A's. Otherwise U owns
                        // the shared slot and is converted like P and Q. V and W work the same
                        // with B and C.
                        if (!bA)
                        {
                            wAuxData |= (ushort)IPosInfo.AUXDATA.aaux_setzu;//AU 256
                            wAuxData &= unchecked((ushort)~((ushort)IPosInfo.AUXDATA.aaux_setxa));
                            dU = SMC_CalcSetPosAddAxis(dU, dUO, adPeriodAddAx[5]);
                        }
                        else
                            //A0-Rotation ()
                            dU = GetDValue();
                        bU = true;
                        bKeepGCode = true;
                        break;
                    //---V--------------------------------------------
                    case 'V':
                        if (!bB)
                        {
                            wAuxData |= (ushort)IPosInfo.AUXDATA.aaux_setyv;//AV 512
                            wAuxData &= unchecked((ushort)~((ushort)IPosInfo.AUXDATA.aaux_setya));
                            dV = SMC_CalcSetPosAddAxis(dV, dVO, adPeriodAddAx[6]);
                        }
                        else
                            //B0-Rotation ()
                            dV = GetDValue();
                        bV = true;
                        bKeepGCode = true;
                        break;
                    //---W--------------------------------------------
                    case 'W':
                        if (!bC)
                        {
                            wAuxData |= (ushort)IPosInfo.AUXDATA.aaux_setzw;//AW 1024
                            wAuxData &= unchecked((ushort)~((ushort)IPosInfo.AUXDATA.aaux_setzb));
                            dW = SMC_CalcSetPosAddAxis(dW, dWO, adPeriodAddAx[7]);
                        }
                        else
                            //C0-Rotation ()
                            dW = GetDValue();
                        bW = true;
                        bKeepGCode = true;
                        break;
                    //---X--------------------------------------------
                    case 'X':
                        wAuxData |= (ushort)IPosInfo.AUXDATA.aaux_setxx; //AXIS X
                        // Absolute: word plus offset, so X10 with offset 2 gives 12. Incremental:
                        // previous target plus word, so 5 and X10 give 15.
                        dX = dX * iAR + GetDValue() + dXO * (1 - iAR);
                        bX = true;
                        bKeepGCode = true;
                        break;
                    //---Y--------------------------------------------
                    case 'Y':
                        wAuxData |= (ushort)IPosInfo.AUXDATA.aaux_setyy; //AXIS Y
                        dY = dY * iAR + GetDValue() + dYO * (1 - iAR);
                        bY_ = true;
                        bKeepGCode = true;
                        break;
                    //---Z--------------------------------------------
                    case 'Z':
                        wAuxData |= (ushort)IPosInfo.AUXDATA.aaux_setzz; //AXIS Z
                        dZ = dZ * iAR + GetDValue() + dZO * (1 - iAR);
                        bZ = true;
                        bKeepGCode = true;
                        break;


                    //---Periodische Zusatzachse AU--------------------------------------------
                    case '²':
                        // Periodic and non-periodic settings of the same axis pair exclude each
                        // other. A nonzero value in the other slot is an error, checked before
                        // anything is stored.
                        if (this.adPeriodAddAx[5] != 0)
                        {
                            this.wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_AU;
                            return true;
                        }
                        this.adPeriodAddAx[0] = GetDValue();
                        break;
                    //---Periodische Zusatzachse BV--------------------------------------------
                    case '³':
                        if (this.adPeriodAddAx[6] != 0)
                        {
                            this.wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_BV;
                            return true;
                        }
                        this.adPeriodAddAx[1] = GetDValue();
                        break;
                    //---Periodische Zusatzachse CW--------------------------------------------
                    case '´':
                        if (this.adPeriodAddAx[7] != 0)
                        {
                            this.wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_CW;
                            return true;
                        }
                        this.adPeriodAddAx[2] = GetDValue();
                        break;
                    //---Periodische Zusatzachse P--------------------------------------------
                    case 'Á':
                        this.adPeriodAddAx[3] = GetDValue();
                        break;
                    //---Periodische Zusatzachse Q--------------------------------------------
                    case 'Â':
                        this.adPeriodAddAx[4] = GetDValue();
                        break;

                    //---Nicht-Periodische-Zusatzachse AU--------------------------------------------
                    case 'Æ':
                        if (this.adPeriodAddAx[0] != 0)
                        {
                            this.wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_AU;
                            return true;
                        }
                        this.adPeriodAddAx[5] = GetDValue();
                        break;
                    //---Nicht-Periodische-Zusatzachse BV--------------------------------------------
                    case 'Ç':
                        if (this.adPeriodAddAx[1] != 0)
                        {
                            this.wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_BV;
                            return true;
                        }
                        this.adPeriodAddAx[6] = GetDValue();
                        break;
                    //---Nicht-Periodische-Zusatzachse CW--------------------------------------------
                    case 'È':
                        if (this.adPeriodAddAx[2] != 0)
                        {
                            this.wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_CW;
                            return true;
                        }
                        this.adPeriodAddAx[7] = GetDValue();
                        break;


                    //Zusatzachsenbeschleunigungen der ZA[0-6]
                    case 'Ì':
                        // These words set an additional axis's acceleration or deceleration by
                        // sign through SMC_SetAddAxAccDecValue. A magnitude below 0.0001 reports
                        // SMC_DEC_ACC_TOO_LITTLE for either sign.
                        if (!SMC_SetAddAxAccDecValue(4, GetDValue()))
                        {
                            this.wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'Í':
                        if (!SMC_SetAddAxAccDecValue(5, GetDValue()))
                        {
                            this.wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'Î':
                        if (!SMC_SetAddAxAccDecValue(6, GetDValue()))
                        {
                            this.wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    //Zusatzachsenbeschleunigungen der ZA[1-7]
                    case 'Ñ':
                        if (!SMC_SetAddAxAccDecValue(0, GetDValue()))
                        {
                            this.wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'Û':
                        if (!SMC_SetAddAxAccDecValue(2, GetDValue()))
                        {
                            this.wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'Ü':
                        if (!SMC_SetAddAxAccDecValue(3, GetDValue()))
                        {
                            this.wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'à':
                        if (!SMC_SetAddAxAccDecValue(4, GetDValue()))
                        {
                            this.wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'á':
                        if (!SMC_SetAddAxAccDecValue(5, GetDValue()))
                        {
                            this.wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'â':
                        if (!SMC_SetAddAxAccDecValue(6, GetDValue()))
                        {
                            this.wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'å':
                        if (!SMC_SetAddAxAccDecValue(1, GetDValue()))
                        {
                            this.wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;

                    //Zusatzachsenvorschübe der ZA[0-6]
                    case 'æ':
                        // Additional-axis feed limits, stored as given. Slot 0 is the one G0 uses
                        // for its velocity.
                        this.adF[4] = GetDValue();
                        break;
                    case 'ç':
                        this.adF[5] = GetDValue();
                        break;
                    case 'è':
                        this.adF[6] = GetDValue();
                        break;
                    //Zusatzachsenvorschübe der ZA[1-7]
                    case 'ë':
                        this.adF[0] = GetDValue();
                        break;
                    case 'õ':
                        this.adF[2] = GetDValue();
                        break;
                    case 'ö':
                        this.adF[3] = GetDValue();
                        break;
                    case 'ú':
                        this.adF[4] = GetDValue();
                        break;
                    case 'û':
                        this.adF[5] = GetDValue();
                        break;
                    case 'ü':
                        this.adF[6] = GetDValue();
                        break;
                    case 'ÿ':
                        this.adF[1] = GetDValue();
                        break;
                }
            }

            if (bKeepGCode)
            {
                // G4 with K or T becomes a helper object with id -1. T takes precedence and is
                // passed on through dK.
                if ((bK && iG == 4) || (bT && iG == 4)) // the Skip-Function
                {
                    bMLine = true; iM = -1;
                    if (bT)
                    {
                        dK = dT;
                    }
                }
                // G75 in a sentence that would queue geometry becomes a helper object with id -2
                // instead.
                if (bKeepGCode && iG == 75)
                {
                    bMLine = true; iM = -2; // stop singlemachine
                }
            }
            // Reset here, so only a sentence that queues a helper object makes the next one keep
            // the position history.
            bLastObjectWasAdministrative = false;
            if (bMLine) // custom M-Line
            {
                // The helper object carries the M number (or -1/-2) in HELPID[0], K in T1 and slot
                // 0's L value in T2, with type 120. It is queued whatever iG holds.
                SMC_NewObject();
                (gi as IGeoData).MOVTYP = /*eMOVTYP_HELPID*/(short)120;
                (gi as IGeoData).HELPID[0] = (short)iM;
                (gi as IGeoData).T1 = dK;
                (gi as IGeoData).T2 = dL[0];
                AddToQueue(gi);
                bLastObjectWasAdministrative = true;
                if (iJumptoLine >= 0) iLn = 0;
                return false;
            }
            // Sentences with only modal settings, such as plane, modes, offsets or feeds, queue
            // nothing.
            if (!bKeepGCode)
            {
                if (iJumptoLine >= 0) iLn = 0;
                return false;
            }

            //---- Now, do the GCODE
            if (iG == 2 || iG == 3)
            {
                // An arc sets X and Y, plus Z in 3D mode, so these aux bits are forced even when
                // the sentence omits those words.
                if (b3DMode)
                    wAuxData |= (ushort)(IPosInfo.AUXDATA.aaux_setxx | IPosInfo.AUXDATA.aaux_setyy | IPosInfo.AUXDATA.aaux_setzz);
                else
                    wAuxData |= (ushort)(IPosInfo.AUXDATA.aaux_setxx | IPosInfo.AUXDATA.aaux_setyy); /* Mit X- und Y-Achse */
                bCircLine = false;
                // R form: the chord is measured in the working plane, projected onto v3DX and v3DY
                // in 3D. A chord longer than 2R, or near zero, carries no arc of that radius and
                // the move becomes a line; chord 5 with R 2 is one.
                if (dR > 0)  // Variante A, R-Wert angegeben
                {
                    if (b3DMode)
                    {
                        this.v3D.x = this.dX - this.dXa;
                        this.v3D.y = this.dY - this.dYa;
                        this.v3D.z = this.dZ - this.dZa;
                        this.v.x = v3DX.ScalProd(v3D);
                        this.v.y = v3DY.ScalProd(v3D);
                    }
                    else
                    {
                        this.v.x = this.dX - this.dXa;
                        this.v.y = this.dY - this.dYa;
                    }
                    this.d = this.v.Length();
                    dCircleAngle = 0;
                    dT = 0; // Aus Abwärtskompatibilität
                    if (this.d > 2 * dR + g_fSMC_CNC_EPS || this.d < g_fSMC_CNC_EPS)
                    { // Kein Kreis (Mindestkreisdurchmesser errechnen!)
                        bCircLine = true;
                    }
                }
                else
                { // Variante B
                    // XY
                    if (iIJAR == 1 /*INC-MODE*/)
                    {
                        // Centre words become absolute: incremental adds the start point, absolute
                        // adds the offset. Start (10,0) with I-10 J0 in incremental mode gives
                        // centre (0,0).
                        dI += dXa;
                        dJ += dYa;
                        if (b3DMode) dK += dZa;
                    }
                    else
                    {
                        dI += dXO;
                        dJ += dYO;
                        if (b3DMode) dK += dZO;
                    }
                    // Z
                    if ((bK && !b3DMode) || bT)
                    {
                        // Angle form: T, or else K in 2D, gives the sweep in degrees. In 3D, K is
                        // the centre's third coordinate, so only T gives an angle there. Sweeps
                        // under 0.0001° or over 1080° become a line.
                        if (bT)
                            dCircleAngle = dT;
                        else
                            dCircleAngle = dK;
                        if (dCircleAngle < g_fSMC_CNC_EPS_RELUCTANT || dCircleAngle > 1080)
                        { //Kreis von weniger als 0.0001°, oder über 1080°!
                            bCircLine = true;
                        }
                    }
                    else
                    { // Kein K-Wert, keine Z- Interpolation
                        // End-point form: dPhi1 and dPhi2 hold the start and end radii about the
                        // centre here, not angles. If they differ by more than 0.0001 no arc fits,
                        // and the move becomes a line. Centre (0,0), start (10,0), end (0,10)
                        // gives 10 and 10, so it is an arc.
                        dCircleAngle = 0;
                        if (!b3DMode)
                        {
                            v.x = dXa - dI;
                            v.y = dYa - dJ;
                            dPhi1 = v.Length();
                            v.x = dX - dI;
                            v.y = dY - dJ;
                            dPhi2 = v.Length();
                        }
                        else
                        {
                            v3D.x = dXa - dI;
                            v3D.y = dYa - dJ;

                            v3D.z = dZa - dK;
                            v.x = v3DX.ScalProd(v3D);
                            v.y = v3DY.ScalProd(v3D);
                            dPhi1 = v.Length();
                            v3D.x = dX - dI;
                            v3D.y = dY - dJ;
                            v3D.z = dZ - dK;
                            v.x = v3DX.ScalProd(v3D);
                            v.y = v3DY.ScalProd(v3D);
                            dPhi2 = v.Length();
                        }
                        if (Math.Abs(dPhi1 - dPhi2) > g_fSMC_CNC_EPS_RELUCTANT)
                        { // Um I,J gedrehte XY Ebene
                            bCircLine = true;
                        }
                    }
                    // The centre goes into the plane frame through the transposed basis matrix, as
                    // the G2/G3 case does for the start point and chord.
                    if (b3DMode)
                    {
                        v3D.x = dI;
                        v3D.y = dJ;
                        v3D.z = dK;
                        Matrix3 m = new Matrix3(v3DX, v3DY, v3DN);
                        m.Transpone();
                        v2 = m.Times(v3D);
                        dI = v2.x;
                        dJ = v2.y;
                        dK = v2.z;
                    }
                }
                // iG is modal, so a following sentence with only axis words continues as G1 until
                // G2 or G3 is named again.
                if (bCircLine)
                    iG = 1; // Struktur geprüft, Kreis nicht möglich! => Linearsegment
            }
            // Fills the working object from the final state; the cases below only set type,
            // parameters and length.
            SMC_NewObject();
            // In 3D plane mode, G5, G6, G8 and G9 stop decoding with an error.
            if ((gi as IGeoData).MODE_3D)
            {
                if (iG == 5 || iG == 6 || iG == 8 || iG == 9)
                {
                    wErrorID = SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED;
                    return true;
                }
            }
            switch (iG)
            {
                case 0: //G00
                    (gi as IGeoData).MOVTYP = (short)IGeoInfo.MOVTYP_INFO.eMOVTYP_FAST;
                    // A rapid uses the slot 0 additional-axis limits, from the FF defaults or the
                    // words that set slot 0, in place of F and E whenever they are positive.
                    if ((gi as IGeoData).VELADDAX[0] > 0)
                    {
                        (gi as IGeoData).VEL = (gi as IGeoData).VELADDAX[0];
                        (gi as IGeoData).VEL_END = (gi as IGeoData).VEL;
                    }
                    if ((gi as IGeoData).ACCADDAX[0] > 0)
                    {
                        (gi as IGeoData).ACCEL = (gi as IGeoData).ACCADDAX[0];
                    }
                    if ((gi as IGeoData).DECADDAX[0] > 0)
                    {
                        (gi as IGeoData).DECEL = (gi as IGeoData).DECADDAX[0];
                    }
                    gi.CalcLength();
                    gi.CalcDestPoint();
                    AddToQueue(gi);
                    // iSt 0: a following spline starts along its own chord. iSpl 0 ends a spline
                    // run without rewriting its end tangent.
                    iSt = 0;
                    iSpl = 0;
                    iMark = 0;
                    break;
                case 1://G1
                    (gi as IGeoData).MOVTYP = (short)IGeoInfo.MOVTYP_INFO.eMOVTYP_LINEARDATA;
                    // No XY change: with no Z change either, only other axes move, which gives a
                    // set-position object. A pure Z move gets its own type in 2D mode; in 3D mode
                    // it stays linear.
                    if ((dXa == dX) && (dYa == dY))
                    {
                        if (dZa == dZ)
                        {
                            (gi as IGeoData).MOVTYP = (short)IGeoInfo.MOVTYP_OTHERS.eMOVTYP_SETPOS_ONLY;
                        }
                        else if (!b3DMode)
                        {
                            (gi as IGeoData).MOVTYP = (short)IGeoInfo.MOVTYP_EXTENSION.eMOVTYP_STOPMOVE_ONLY;
                        }
                    }
                    gi.CalcLength();
                    gi.CalcDestPoint();
                    AddToQueue(gi);
                    // iSt -1: a following spline starts along this move's end tangent. The code
                    // after the switch turns a preceding spline's end tangent toward this move.
                    iSt = -1;
                    iMark = 0;
                    break;
                case 2:
                case 3:
                    ArcDir dir = (iG == 2) ? ArcDir.CLW : ArcDir.CCLW;
                    if (b3DMode)
                    {
                        // In 3D, the start point and chord are expressed in the plane frame. Their
                        // third components are the helix's height start and height change along
                        // the normal.
                        Matrix3 m = new Matrix3(v3DX, v3DY, v3DN).Transpose();
                        Vector3 v1 = m.Times(dXa, dYa, dZa);
                        Vector3 v2 = m.Times(dX - dXa, dY - dYa, dZ - dZa);
                        CreateCircle(GeoHelpers.Proj2D(v1), GeoHelpers.Proj2D(v2), v1.z, v2.z, dir);
                    }
                    else
                    {
                        // In 2D, Z is the helix height.
                        CreateCircle(new Vector2(dXa, dYa), new Vector2(dX - dXa, dY - dYa), dZa, dZ - dZa, dir);
                    }
                    iSt = -1;
                    iMark = 0;
                    break;
                case 6://G6
                    (gi as IGeoData).MOVTYP = (short)IGeoInfo.MOVTYP_EXTENSION.eMOVTYP_SPLINEDATA_KPP;
                    // G6 parabola. Read as coefficients of t³, t², t and 1 in P1..P4 (x) and
                    // P5..P8 (y), it passes the start at t=0, I/J at t=0.5 and the end at t=1. For
                    // x with start 0, I 1.5 and end 2, it gives -2t² + 4t, which is 1.5 at 0.5 and
                    // 2 at 1.
                    gi.P1 = 0;
                    gi.P2 = 2 * dXa + 2 * dX - 4 * dI;
                    gi.P3 = 4 * dI - 3 * dXa - dX;
                    gi.P4 = dXa;
                    gi.P5 = 0;
                    gi.P6 = 2 * dYa + 2 * dY - 4 * dJ;
                    gi.P7 = 4 * dJ - 3 * dYa - dY;
                    gi.P8 = dYa;
                    (gi as IGeoData).T1 = 0;
                    (gi as IGeoData).T2 = 1;
                    gi.CalcLength();
                    gi.CalcDestPoint();
                    AddToQueue(gi);
                    iSt = -1;
                    iMark = 0;
                    break;
                case 5:
                case 10:
                    // A spline segment without movement (in XY for G5, in XYZ for G10) queues
                    // nothing and ends the spline run.
                    if ((dXa == dX) && (dYa == dY) && ((iG == 5) || (dZa == dZ)))
                    {
                        iSt = 0;
                        iSpl = 0;
                        break;
                    }
                    b = true;
                    bFirstObject = true;
                    i = 0;
                    (gi as IGeoData).MOVTYP = (short)IGeoInfo.MOVTYP_EXTENSION.eMOVTYP_SPLINEDATA_KPP;
                    (gi as IGeoData).T1 = 0;
                    (gi as IGeoData).T2 = 1;
                    gi.P1 = dXa;
                    gi.P5 = dYa;
                    gi.P2 = dX;
                    gi.P6 = dY;
                    if (iG == 10)
                    {
                        (gi as IGeoData).MOVTYP = /*eMOVTYP_SPLINEDATA_KPP_3D*/(short)10;
                        gi.P9 = dZa;
                        gi.P10 = dZ;
                        (gi as IGeoData).MODE_3D = true;
                    }
                    IGeoInfo pgi = null;
                    // Looks back for the newest geometric object pgi. If there is none, the
                    // segment counts as the first object and the condition below never
                    // dereferences pgi.
                    while (b && i < _queue.Count)
                    {
                        pgi = _queue[_queue.Count - 1 - i];
                        if (!pgi.IsAdministrative())
                        {
                            bFirstObject = false; b = false;
                        }
                        i++;
                    }
                    Vector3 vPrev = V3(0, 0, 0);
                    Vector3 vCurrent = V3(0, 0, 0);
                    // A new spline run starts after a non-spline move, at the first object, or
                    // when the previous object's type differs from iG. Its start tangent is the
                    // chord after a rapid or stop (iSt 0); otherwise it is vT, the previous move's
                    // end tangent, or the chord again if vT is zero.
                    if (iSt <= 0 || bFirstObject || iG != ((IGeoData)pgi).MOVTYP)
                    {
                        iSpl = 0;
                        vCurrent = V3(dX - dXa, dY - dYa, (iG == 10) ? dZ - dZa : 0).Normalized();
                        if (iSt == 0)
                        {
                            vPrev = vCurrent;
                        }
                        else
                        {
                            vPrev = V3(vT.x, vT.y, (iG == 10) ? vT.z : 0).Normalized();
                        }
                        if (vPrev.Length() == 0)
                        {
                            vPrev = vCurrent;
                        }
                        iSt = 1;
                    }
                    else
                    {
                        // Continuing a run: the tangent at the shared point becomes the direction
                        // from the point two back (dXaa) to the new end. The previous segment's
                        // end tangent is rewritten to that direction, keeping its length.
                        vPrev = V3(dX - dXaa, dY - dYaa, (iG == 10) ? dZ - dZaa : 0).Normalized();
                        vCurrent = V3(dX - dXa, dY - dYa, (iG == 10) ? dZ - dZa : 0).Normalized();
                        pgi.TransfSplPH();
                        double length = V3(pgi.P4, pgi.P8, (iG == 10) ? pgi.P12 : 0).Length();
                        pgi.P4 = vPrev.x * length;
                        pgi.P8 = vPrev.y * length;
                        pgi.P12 = vPrev.z * length;
                        pgi.TransfSplHP();
                        pgi.CalcLength();
                        pgi.CalcDestPoint();
                    }
                    // Both tangents of the new segment get the length chord × KARD_SPL_LAMBDA / 3,
                    // so a chord of 6 gives 2. The end tangent points along the chord until a
                    // following segment or move rewrites it.
                    Vector3 vk = V3(gi.P1 - gi.P2, gi.P5 - gi.P6, (iG == 10) ? gi.P9 - gi.P10 : 0);
                    double length2 = vk.Length() * KARD_SPL_LAMBDA / 3;
                    vPrev *= length2;
                    vCurrent *= length2;
                    gi.P3 = vPrev.x;
                    gi.P7 = vPrev.y;
                    gi.P11 = vPrev.z;
                    gi.P4 = vCurrent.x;
                    gi.P8 = vCurrent.y;
                    gi.P12 = vCurrent.z;
                    gi.TransfSplHP();
                    gi.CalcLength();
                    gi.CalcDestPoint();
                    AddToQueue(gi);
                    // The run count tells a following non-spline move that a spline end tangent
                    // has to be adjusted.
                    iSpl++;
                    iMark = 0;
                    break;
                case 8:
                case 9:
                    (gi as IGeoData).T1 = 1;
                    if (iIJAR == 1)
                    {
                        dI += dXa;
                        dJ += dYa;
                    }
                    else
                    {
                        dI += dXO;
                        dJ += dYO;
                    }
                    gi.P1 = dI;
                    gi.P2 = dJ;
                    gi.P7 = (dK / 180.0) * Math.PI;
                    gi.P3 = Math.Cos(gi.P7);
                    gi.P4 = Math.Sin(gi.P7);
                    v.x = gi.START_POS.X - gi.P1;
                    v.y = gi.START_POS.Y - gi.P2;
                    v2D.x = gi.DEST_POS.X - gi.P1;
                    v2D.y = gi.DEST_POS.Y - gi.P2;
                    // Start and end relative to the centre are rotated into the ellipse's own
                    // frame.
                    v.Rotate(-gi.P7);
                    v2D.Rotate(-gi.P7);
                    // Equal |y| at both points: only an R word can fix the axis ratio, accepted
                    // for 0 < R ≤ 1 when |x| is equal too. y is divided by R, so both points lie
                    // on a circle of radius P5, and P6 = P5·R is the other semi-axis.
                    if (Math.Abs(Math.Abs(v.y) - Math.Abs(v2D.y)) < g_fSMC_CNC_EPS)
                    {
                        if (Math.Pow(v.x, 2) + Math.Pow(v.y, 2) > 0 && dR > 0 && dR <= 1 && Math.Abs(Math.Abs(v.x) - Math.Abs(v2D.x)) < g_fSMC_CNC_EPS)
                        {
                            v.y = v.y / dR;
                            v2D.y = v2D.y / dR;
                            gi.P8 = dR;
                            gi.P5 = v.Length();
                            gi.P6 = gi.P5 * gi.P8;
                            (gi as IGeoData).T1 = 0;
                        }
                    }
                    else
                    {
                        // Otherwise the ratio follows from x² + k·y² being equal at both points: k
                        // = (x2² − x1²)/(y1² − y2²), accepted only when k ≥ 1. Start (0,2) and end
                        // (4,0) give k 4, y scaled by 2, P8 0.5, and semi-axes 4 (P5) and 2 (P6).
                        dist = (Math.Pow(v2D.x, 2) - Math.Pow(v.x, 2)) / (Math.Pow(v.y, 2) - Math.Pow(v2D.y, 2));
                        if (dist >= 1)
                        {
                            dist = Math.Sqrt(dist);
                            v.y = v.y * dist;
                            v2D.y = v2D.y * dist;
                            gi.P8 = 1 / dist;
                            gi.P5 = v.Length();
                            gi.P6 = gi.P5 * gi.P8;
                            (gi as IGeoData).T1 = 0;
                        }
                    }
                    // Angles are measured on the stretched points. G8 makes the sweep negative,
                    // and a sweep within EPS of zero becomes 360.
                    if ((gi as IGeoData).T1 == 0)
                    {
                        (gi as IGeoData).T1 = MathU.fmod((Math.Atan2(v.y, v.x) / (Math.PI * 2)) * 360, 360);
                        dPhi2 = MathU.fmod((Math.Atan2(v2D.y, v2D.x) / (Math.PI * 2)) * 360 - (gi as IGeoData).T1, 360);
                        if (iG == 8)
                        {
                            dPhi2 -= 360;
                        }
                        if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS)
                        {
                            dPhi2 = 360;
                        }
                        (gi as IGeoData).T2 = dPhi2;
                        (gi as IGeoData).MOVTYP = (iG == 8) ? /*eMOVTYP_ELLIPTICAL_CLW*/(short)8 : /*eMOVTYP_ELLIPTICAL_CCLW*/(short)9;
                    }
                    else
                    {
                        (gi as IGeoData).MOVTYP = (short)IGeoInfo.MOVTYP_INFO.eMOVTYP_LINEARDATA;
                    }
                    // No CalcDestPoint: the destination stays the programmed end set by
                    // SMC_NewObject. An ellipse that does not fit is queued as a straight line to
                    // that end.
                    gi.CalcLength();
                    AddToQueue(gi);
                    iSt = -1;
                    iMark = 0;
                    break;
                case 92://G92
                    (gi as IGeoData).MOVTYP = (short)IGeoInfo.MOVTYP_INFO.eMOVTYP_FAST;
                    // G92 sets the position: start equals destination, length is 0 and velocity 1,
                    // and it also ends any spline run.
                    gi.START_POS = new PosInfo(gi.DEST_POS);
                    (gi as IGeoData).LENGTH = 0;
                    (gi as IGeoData).VEL = 1;
                    AddToQueue(gi);
                    iSt = 0;
                    iSpl = 0;
                    iMark = 0;
                    break;
                // G4 and G7 without the helper-object words queue nothing, although SMC_NewObject
                // has already used up an object number.
                case 4:
                case 7:
                    break;
            } // switch G

            //--- OBJECTS ARE IN QUEUE NOW ---
            if (iAddedObjects > 0)
            {
                if (_queue.Count > 0)
                {
                    gi2 = _queue[_queue.Count - 1];
                    // For a set-position object (type 102), additional-axis limits become path
                    // limits: factor = axis travel / LENGTH, and path limit = axis limit / factor.
                    // Travel 10, LENGTH 20 and axis velocity 5 give path velocity 10, so the axis
                    // runs at 5.
                    if (((IGeoData)gi2).MOVTYP == /*eMOVTYP_SETPOS_ONLY*/102)
                    {
                        bOverwriteVel = bOverwriteAcc = bOverwriteDec = true;
                        // Slot 1 is Z, skipped in 3D mode, where Z belongs to the path. For each
                        // of velocity, acceleration and deceleration, only the lowest slot with a
                        // positive limit and real travel applies.
                        for (i = b3DMode ? 2 : 1; i <= 7; i++)
                        {
                            if (((IGeoData)gi2).VELADDAX[i] > 0 || ((IGeoData)gi2).ACCADDAX[i] > 0 || ((IGeoData)gi2).DECADDAX[i] > 0)
                            {
                                switch (i)
                                {
                                    case 1: d = System.Math.Abs(gi2.DEST_POS.Z - gi2.START_POS.Z); break;
                                    case 2: d = System.Math.Abs(gi2.DEST_POS.A1 - gi2.START_POS.A1); break;
                                    case 3: d = System.Math.Abs(gi2.DEST_POS.A2 - gi2.START_POS.A2); break;
                                    // Slots 4 to 6 measure A, B or C when that axis's aux bit is
                                    // set, and U, V or W otherwise.
                                    case 4: d = ((gi2.DEST_POS.AUXDATA & (ushort)IPosInfo.AUXDATA.aaux_setxa) > 0) ?
                                          System.Math.Abs(gi2.DEST_POS.AA - gi2.START_POS.AA) :
                                          System.Math.Abs(gi2.DEST_POS.A3 - gi2.START_POS.A3); break;
                                    case 5: d = ((gi2.DEST_POS.AUXDATA & (ushort)IPosInfo.AUXDATA.aaux_setya) > 0) ?
                                          System.Math.Abs(gi2.DEST_POS.BB - gi2.START_POS.BB) :
                                          System.Math.Abs(gi2.DEST_POS.A4 - gi2.START_POS.A4); break;
                                    case 6: d = ((gi2.DEST_POS.AUXDATA & (ushort)IPosInfo.AUXDATA.aaux_setzb) > 0) ?
                                          System.Math.Abs(gi2.DEST_POS.CC - gi2.START_POS.CC) :
                                          System.Math.Abs(gi2.DEST_POS.A5 - gi2.START_POS.A5); break;
                                    case 7: d = System.Math.Abs(gi2.DEST_POS.A6 - gi2.START_POS.A6); break;
                                }
                                if (d > g_fSMC_CNC_EPS)
                                {
                                    dFactor = d / ((IGeoData)gi2).LENGTH;
                                    if (((IGeoData)gi2).VELADDAX[i] > 0 && bOverwriteVel)
                                    {
                                        ((IGeoData)gi2).VEL = ((IGeoData)gi2).VELADDAX[i] / dFactor;
                                        // VEL_END follows VEL only where it was nonzero, so an end
                                        // velocity of 0 is kept.
                                        if (((IGeoData)gi2).VEL_END > 0)
                                        {
                                            ((IGeoData)gi2).VEL_END = ((IGeoData)gi2).VEL;
                                        }
                                        bOverwriteVel = false;
                                    }
                                    if (((IGeoData)gi2).ACCADDAX[i] > 0 && bOverwriteAcc)
                                    {
                                        ((IGeoData)gi2).ACCEL = ((IGeoData)gi2).ACCADDAX[i] / dFactor;
                                        bOverwriteAcc = false;
                                    }
                                    if (((IGeoData)gi2).DECADDAX[i] > 0 && bOverwriteDec)
                                    {
                                        ((IGeoData)gi2).DECEL = ((IGeoData)gi2).DECADDAX[i] / dFactor;
                                        bOverwriteDec = false;
                                    }
                                }
                            }
                        }
                    }
                    // Adds the newest object's length. For a single object this is the whole
                    // sentence length; for arcs, CreateCircle has already summed the full turns.
                    dCompleteLength += ((IGeoData)gi2).LENGTH;
                    // Walks the added objects from newest to oldest. dPhi1 starts at 1, and after
                    // subtracting an object's share dPhi2 it is the fraction of the path before
                    // that object. With lengths 30 then 10, the 10 object has share 0.25 and start
                    // 0.75, and the 30 object has share 0.75 and start 0.
                    dPhi1 = 1;
                    for (j = 0; j < iAddedObjects; j++)
                    {
                        gi2 = _queue[_queue.Count - 1 - j];
                        if (dCompleteLength > 0)
                        {
                            dPhi2 = ((IGeoData)gi2).LENGTH / dCompleteLength;
                        }
                        else
                        {
                            dPhi2 = 1;
                        }
                        dPhi1 -= dPhi2;
                        for (i = 0; i < MAX_IPOSWITCHES; i++)
                        {
                            // Every added object gets all slots written: ids come from H words,
                            // and unused slots get 0.
                            if (iH[i] == 0)
                            {
                                ((IGeoData)gi2).HELPID[i] = 0;
                            }
                            else
                            {
                                ((IGeoData)gi2).HELPID[i] = ((short)iH[i]);
                                // L: a distance along the sentence's path, mapped to a 0..1
                                // position on this object; a negative L counts back from the end.
                                // With lengths 30 and 10, L30 gives 1 on the first object and 0 on
                                // the second, while L-5 means 35: 0.5 on the second, above 1 on
                                // the first. Zero-length objects get the plain distance
                                // difference.
                                if (((dwOorL & ((uint)(1 << i))) & 0xffffffff) > 0)
                                {
                                    if (((IGeoData)gi2).LENGTH > 0)
                                    {
                                        if (dL[i] >= 0)
                                        {
                                            ((IGeoData)gi2).HELPPOS[i] = (dL[i] - dPhi1 * dCompleteLength) / ((IGeoData)gi2).LENGTH;
                                        }
                                        else
                                        {
                                            ((IGeoData)gi2).HELPPOS[i] = (dCompleteLength + dL[i] - dPhi1 * dCompleteLength) / ((IGeoData)gi2).LENGTH;
                                        }
                                    }
                                    else
                                    {
                                        if (dL[i] >= 0)
                                        {
                                            ((IGeoData)gi2).HELPPOS[i] = ((dL[i] - dPhi1 * dCompleteLength));
                                        }
                                        else
                                        {
                                            ((IGeoData)gi2).HELPPOS[i] = (dCompleteLength + dL[i] - dPhi1 * dCompleteLength);
                                        }
                                    }
                                }
                                else
                                {
                                    // O: a fraction of the whole path, mapped onto this object.
                                    // With start 0.75 and share 0.25, O0.9 gives 0.6.
                                    if (dPhi2 > 0)
                                    {
                                        ((IGeoData)gi2).HELPPOS[i] = (dOo[i] - dPhi1) / dPhi2;
                                    }
                                    else
                                    {
                                        ((IGeoData)gi2).HELPPOS[i] = dOo[i];
                                    }
                                }
                            }
                        }
                        // Switches outside this object (position below 0 or above 1) are removed
                        // and later slots move down, and i-- checks the moved-in slot again. Ids
                        // [a,b,0] with positions [1.5,0.2,0] become [b,0,0] and [0.2,0,0].
                        for (i = 0; i < MAX_IPOSWITCHES; i++)
                        {
                            if (((IGeoData)gi2).HELPID[i] != 0)
                            {
                                if (((IGeoData)gi2).HELPPOS[i] < 0 || ((IGeoData)gi2).HELPPOS[i] > 1)
                                {
                                    ((IGeoData)gi2).HELPID[i] = 0;
                                    ((IGeoData)gi2).HELPPOS[i] = 0;
                                    for (k = i + 1; k < MAX_IPOSWITCHES; k++)
                                    {
                                        ((IGeoData)gi2).HELPPOS[k - 1] = ((IGeoData)gi2).HELPPOS[k];
                                        ((IGeoData)gi2).HELPID[k - 1] = ((IGeoData)gi2).HELPID[k];
                                    }
                                    ((IGeoData)gi2).HELPID[MAX_IPOSWITCHES - 1] = 0;
                                    ((IGeoData)gi2).HELPPOS[MAX_IPOSWITCHES - 1] = 0;
                                    i--;
                                }
                            }
                        }
                    }
                }
                for (i = 0; i < MAX_IPOSWITCHES; i++)
                {
                    iH[i] = 0;
                }
                dwOorL = 0;
                iHM = 0;
            } //if

            // A non-spline move right after a spline run turns the last spline segment's end
            // tangent toward this move's start tangent, keeping its length, so both directions
            // match at the joint.
            if (iG != 5 && iG != 10 && iSt == -1)
            {
                if (iSpl > 0)
                {
                    i = 1;
                    vT = gi.GetTangent(0);
                    vT.Norm();
                    gi2 = null;
                    // Starts one entry behind the newest, which this sentence queued, and walks
                    // back to the newest 2D or 3D spline segment. Finding none is reported as
                    // SMC_DEC_OUTQUEUE_RAN_EMPTY.
                    while (i < _queue.Count && (gi2 == null || (((IGeoData)gi2).MOVTYP != (short)IGeoInfo.MOVTYP_EXTENSION.eMOVTYP_SPLINEDATA_KPP && ((IGeoData)gi2).MOVTYP != /*eMOVTYP_SPLINEDATA_KPP_3D*/10)))
                    {
                        gi2 = _queue[_queue.Count - 1 - i];
                        i++;
                    }
                    if (gi2 == null || (((IGeoData)gi2).MOVTYP != (short)IGeoInfo.MOVTYP_EXTENSION.eMOVTYP_SPLINEDATA_KPP && ((IGeoData)gi2).MOVTYP != /*eMOVTYP_SPLINEDATA_KPP_3D*/10))
                    {
                        wErrorID = SMC_DEC_OUTQUEUE_RAN_EMPTY;
                        return true;
                    }
                    // The tangent slots P4/P8/P12 are edited between TransfSplPH and TransfSplHP,
                    // the same pair the spline case uses on an earlier segment.
                    gi2.TransfSplPH();
                    vD.x = gi2.P4;
                    vD.y = gi2.P8;
                    if (((IGeoData)gi2).MOVTYP == /*eMOVTYP_SPLINEDATA_KPP_3D*/10)
                    {
                        vD.z = gi2.P12;
                    }
                    else
                    {
                        vD.z = 0;
                    }

                    // For a 2D spline, the tangent's Z part is dropped before normalizing.
                    v3D = vT;
                    if (((IGeoData)gi2).MOVTYP == (short)IGeoInfo.MOVTYP_EXTENSION.eMOVTYP_SPLINEDATA_KPP)
                    {
                        v3D.z = 0;
                    }
                    v3D.Norm();
                    gi2.P4 = v3D.x * vD.Length();
                    gi2.P8 = v3D.y * vD.Length();
                    if (((IGeoData)gi2).MOVTYP == /*eMOVTYP_SPLINEDATA_KPP_3D*/10)
                    {
                        gi2.P12 = v3D.z * vD.Length();
                    }
                    gi2.TransfSplHP();
                    gi2.CalcLength();
                    gi2.CalcDestPoint();
                }
                iSpl = 0;
            }
            // After any move except a rapid, G92 or a spline without movement, the newest
            // geometric object's end tangent is stored in vT for a spline that may follow.
            if (iSt != 0)
            {
                b = true; i = 0;
                while (b && _queue.Count > i)
                {
                    gi2 = _queue[_queue.Count - 1 - i];
                    if (!gi2.IsAdministrative())
                    {
                        b = false;
                        vT = gi2.GetTangent(1);
                        vT.Norm();
                    }
                    i++;
                }
            }
            if (iJumptoLine >= 0) iLn = 0;
            return false;
        }

        /// <summary>
        /// Sets one additional axis's limit by sign: positive is acceleration, negative is
        /// deceleration by magnitude, and zero clears both. Returns false when the magnitude is
        /// below 0.0001; the value is already stored at that point and CyclicAction stops with an
        /// error.
        /// </summary>
        bool SMC_SetAddAxAccDecValue(uint byAddAxInArr, double fValue)
        {
            if (fValue > 0.0)
            { //Beschleunigung
                this.adAcc[byAddAxInArr] = fValue;
                if (fValue < g_fSMC_CNC_EPS_RELUCTANT)
                {
                    return false;
                }
            }
            else if (fValue < 0.0)
            { //Verzögerung
                this.adDec[byAddAxInArr] = -fValue;
                if (-fValue < g_fSMC_CNC_EPS_RELUCTANT)
                {
                    return false;
                }
            }
            else
            { //Null - keine Grenze
                this.adAcc[byAddAxInArr] = 0;
                this.adDec[byAddAxInArr] = 0;
            }
            return true;
        }

        /// <summary>
        /// Refills the working object for a new object: next object number, GetWord's source line,
        /// marks, start from the 'a' fields and destination from the current targets. It also sets
        /// aux and profile bits, F/E and additional-axis limits, tool radius and plane. LENGTH and
        /// every P parameter are zeroed, so each case sets its own; VEL_END starts at F.
        /// </summary>
        void SMC_NewObject()
        {
            iObjNo++;
            (gi as IGeoData).OBJ_NR = iObjNo;
            (gi as IGeoData).SOURCELINE_NR = GetWord._iSourceLine;
            (gi as IGeoData).INTERN_MARK = (ushort)iMark;
            (gi as IGeoData2).INTERN_MARK2 = wMark2;

            gi.START_POS.X = dXa;
            gi.DEST_POS.X = dX;
            gi.START_POS.Y = dYa;
            gi.DEST_POS.Y = dY;
            gi.START_POS.Z = dZa;
            gi.DEST_POS.Z = dZ;
            gi.START_POS.AA = dAa;
            gi.DEST_POS.AA = dA;
            gi.START_POS.BB = dBa;
            gi.DEST_POS.BB = dB;
            gi.START_POS.CC = dCa;
            gi.DEST_POS.CC = dC;
            gi.START_POS.A1 = dPa;
            gi.DEST_POS.A1 = dP;
            gi.START_POS.A2 = dQa;
            gi.DEST_POS.A2 = dQ;
            gi.START_POS.A3 = dUa;
            gi.DEST_POS.A3 = dU;
            gi.START_POS.A4 = dVa;
            gi.DEST_POS.A4 = dV;
            gi.START_POS.A5 = dWa;
            gi.DEST_POS.A5 = dW;
            gi.START_POS.AUXDATA = wAuxData;
            gi.DEST_POS.AUXDATA = wAuxData;
            gi.START_POS.SPROFILE = wSProfile;
            gi.DEST_POS.SPROFILE = wSProfile;

            (gi as IGeoData).VEL_END = dF;
            (gi as IGeoData3).VEL_END_SAFE = 0;
            (gi as IGeoData).VEL = dF;
            (gi as IGeoData).ACCEL = dAcc;
            (gi as IGeoData).DECEL = dDec;

            // CopyTo copies the double values, so later changes to adF, adAcc and adDec do not
            // reach objects already built.
            adF.CopyTo((gi as IGeoData).VELADDAX, 0);
            adAcc.CopyTo((gi as IGeoData).ACCADDAX, 0);
            adDec.CopyTo((gi as IGeoData).DECADDAX, 0);

            (gi as IGeoData).TOOLRADIUS = dD;
            (gi as IGeoData).LENGTH = 0;

            for (int i = 0; i != (gi as IGeoData).P.Length; ++i)
            {
                (gi as IGeoData).P[i] = 0;
            }
            (gi as IGeoData).MODE_3D = b3DMode;
            (gi as IGeoData).vN = v3DN;
            (gi as IGeoData).vX = v3DX;
            (gi as IGeoData).vY = v3DY;
        }

        /// <summary>
        /// Snapshot of plane mode, coordinate modes, G53-G56 offsets and plane axes, in the same
        /// form AddToQueue records for each object.
        /// </summary>
        public DecoderState GetState()
        {
            return new DecoderState(
                b3DMode,
                iAR == 0 ? GMode.absolute : GMode.incremental,
                iIJAR == 0 ? GMode.absolute : GMode.incremental,
                NewPosInfo(dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO, (ushort)(IPosInfo.AUXDATA.aaux_setxx | IPosInfo.AUXDATA.aaux_setyy | IPosInfo.AUXDATA.aaux_setzz)),
                v3DX, v3DY, v3DN);
        }

        static Vector3 V3(double x, double y, double z)
        {
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// A word can carry a variable expression instead of a number. Its value then comes from
        /// the offline variables, rounded by ToInt for integer use.
        /// </summary>
        private int GetIValue()
        {
            if (GetWord.Type == GVType.VAREXP)
                return ToInt(LookupVar(GetWord.VarExp));
            return GWord.GetIValue(GetWord);
        }
        private double GetDValue()
        {
            if (GetWord.Type == GVType.VAREXP)
                return LookupVar(GetWord.VarExp);
            return GWord.GetDValue(GetWord);
        }

        private double LookupVar(string stVarExp)
        {
            // The name is upper-cased before the lookup. A missing name throws, and the exception
            // leaves CyclicAction without setting an error code.
            string varName = stVarExp.ToUpperInvariant();
            if (!_offlineVars.ContainsKey(varName))
            {
                string message = String.Format(Strings.Dec_VarNotFound_1, varName);
                throw new Exception(message);
            }
            return _offlineVars[varName];
        }

        private static int ToInt(double d)
        {
            // Math.Round's default rounds halves to even, so 2.5 gives 2 and 3.5 gives 4. Values
            // outside the int range throw OverflowException.
            double f = Math.Round(d);
            if (f < int.MinValue || f > int.MaxValue)
            {
                throw new OverflowException(Strings.Dec_IntOverflow);
            }
            return (int)f;
        }
    }

}
