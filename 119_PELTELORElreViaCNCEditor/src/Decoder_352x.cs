using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCEditor {
	/// <summary>
	/// Decoder for CNC operational mode. Transforms a list of sentences (GElem) to a list of Geo objects
	/// that can be passed to the CNC Editor for visualization.
	/// </summary>
	public class Decoder_352x : IDecoder {
		//current sentence variables
		private int iSentenceNumber;//sentence number
		private int i;//temporary index used in several loops
		private int iL;//index of currently processed word
		private int iLn;//index after current sentence
		private double dX;//current endpoint
		private double dY;
		private double dZ;
		private double dA;
		private double dB;
		private double dC;
		private double dI;//current circle center
		private double dJ;
		private double dR;//current circle radius
		private double dP;//additional axis positions
		private double dQ;
		private double dU;
		private double dV;
		private double dW;
		private double dF;//current Velocity
		private double dD;//current cutter radius
		private double dAcc;//Acceleration
		private double dDec;//Deceleration
		private double dXa;//positions at start of the current sentence
		private double dYa;
		private double dZa;
		private double dXaa;//positions at start of the previous sentence
		private double dYaa;
		private double dZaa;
		private double dAa;
		private double dBa;
		private double dCa;
		private double dUa;
		private double dVa;
		private double dWa;
		private double dPa;
		private double dQa;
		private double dDa;
		private double dXO;//axis offsets
		private double dYO;
		private double dZO;
		private double dAO;
		private double dBO;
		private double dCO;
		private double dPO;
		private double dQO;
		private double dUO;
		private double dVO;
		private double dWO;
		private double dK;//circle parameter K
		private double dT;//parameter T
		private int iG;//G value
		private int iSt;//last spline type (1 for spline) and 0, if the last spline has been reset or -1 if it wasn't a spline
		private int iSpl;//spline counter
		private int iM;//M Command
		private int iAR;//absolute/relative motion (0/1)
		private int iIJAR;//absolute/relative motion for IJK arcs
		private ushort wAuxData;//binary coded word for additional axis informations
		private ushort wSProfile;//for S1-S8
		private int iMark;//intern mark
		private ushort wMark2;//intern mark2
		private Vector3 vD;
		private Vector3 vT;
		private Vector2 v;
		private Vector2 v2D;

		private bool bKeepGCode;//boolean that inhibits transfer of last G-command to next object to be added
		private bool bCircLine;//need to overwrite a circle as linear command? (in case of 2*r < |Ziel-Start|)
		private double dPhi1;
		private double dPhi2;
		private double dist;//for G8/G9 (ellipses)
		private int iObjNo;//number of generated objects
		private const int MAX_IPOSWITCHES = 3;//maximum number of Position Switches
		private bool bA;//positions have been read on current sentence?
		private bool bB;
		private bool bC;
		private bool bK;//was "K" on current sentence?
		private bool bT;//was "T" on current sentence?
		private bool bX;
		private bool bY_;
		private bool bZ;
		private bool bU;
		private bool bV;
		private bool bW;
		private bool bP;
		private bool bQ;
		private ulong dwOorL;//bits that indicate if at address Hxy a "O" or a "L"...
		private int iHM;//...can be found
		private bool b;
		private bool bFirstObject;
		private bool bObjectFound;
		private bool bMLine;
		private int j;
		private int k;
		private double d;
		private int iJumptoLine;//number of first line to decode (0 if it's the first sentence)
		private short iImplVar;
		private int iAddedObjects;//number of objects added for the current sentence
		private double dCompleteLength;//is used to determine normalized "Sw" positions
		private bool bOverwriteVel;//overwrite of velocity/acceleration/deceleration is only allowed with the first
		private bool bOverwriteAcc;//object of a G-variable-interpolation
		private bool bOverwriteDec;
		private double dFactor;
		private bool b3DMode;//decides whether decoding is to be Plane or 3D
		private Vector3 v3DX;
		private Vector3 v3DY;
		private Vector3 v3DN;
		private Vector3 v3D;
		private Vector3 v2;
		private double dCircleAngle;
		private bool bStepSuppress;//config: if true, sentences with negative sentence number are skipped
		private bool bLastObjecWasAdministrative;//last sentence created an administrative object
		private IGeoInfo gi;
		private IGeoInfo gi2;

		private GWord GetWord;
		private ushort wErrorID;
		//errors
		public static readonly ushort SMC_DEC_ACC_TOO_LITTLE=1200;
		public static readonly ushort SMC_DEC_RET_TOO_LITTLE=1201;
		public static readonly ushort SMC_DEC_OUTQUEUE_RAN_EMPTY=1202;
		public static readonly ushort SMC_DEC_JUMP_TO_UNKNOWN_LINE=1203;
		public static readonly ushort SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED=1205;

		public static readonly ushort SMC_DEC_NEGATIVE_PERIOD=1206;
		public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_AU=1207;
		public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_BV=1208;
		public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_CW=1209;

		public static readonly ushort SMC_CV_ACC_DEC_VEL_NONPOSITIVE=1100;

		private List<IGeoInfo> _queue;
		private List<GElem> _words;
		private List<GAttribute> _attribs;

		// queue: object is initially generated and added to the list, then can be manipulated
		// _words: sentence that will be projected on the object
		// _attribs: attributes that will be projected on the object later
		
		public Decoder_352x(List<IGeoInfo> queue, List<GAttribute> attribs, List<GElem> words, DecoderArgs args, bool bStepSuppression, Dictionary<string, double> offlineVars) {
			_queue=queue;
			_words=words;
			_attribs=attribs;

			//allocate temporary members
			v3DX = V3(1, 0, 0);
			v3DY = V3(0, 1, 0);
			v3DN = V3(0, 0, 1);
			v3D = V3(0, 0, 0);
			v2 = V3(0, 0, 0);

			//init members
			iSentenceNumber=0;
			iL=0;
			iLn=0;
			dF=args.DefaultVel;
			dD=0;
			dAcc=args.DefaultAcc;
			dDec=args.DefaultDec;
			adF[0]=args.DefaultVelFF;
			adAcc[0]=args.DefaultAccFF;
			adDec[0]=args.DefaultDecFF;
			adPeriodAddAx[0]=0; //Modulo-Werte auf 0 Setzen
			for (i=1;i<8;i++) {
				adF[i]=0;
				adAcc[i]=0;
				adDec[i]=0;
				adPeriodAddAx[i]=0;//Modulo-Werte auf 0 Setzen
			}
			dXa=0;
			dYa=0;
			dZa=0;
			dXaa = 0;
			dYaa = 0;
			dZaa = 0;
			dAa=0;
			dBa=0;
			dCa=0;
			dUa=0;
			dVa=0;
			dWa=0;
			dPa=0;
			dQa=0;
			dDa = 0;
			for (i=0;i<MAX_IPOSWITCHES;i++) {
				dOo[i]=0;
				dL[i]=0;
				iH[i]=0;
			}
			iG=-1;
			iSt=0;
			iSpl=0;
			iM=0;
			iAR=0;
			// I/J centers are relative to the start point unless G98 is given.
			iIJAR=1;
			wAuxData=0;
			wSProfile=0;
			vT=V3(0, 0, 0);
			vD=V3(0, 0, 0);
			v2D=new Vector2(0, 0);
			v=new Vector2(0, 0);
			bKeepGCode=false;
			bCircLine=false;
			dPhi1=0;
			dPhi2=0;
			dist = 0;
			iObjNo=0;
			// bK starts true. This only matters before the first sentence, because every sentence
			// clears it.
			bK=true;
			dwOorL=0;
			iHM=-1;
			wMark2=0;
			b=false;
			bFirstObject=bObjectFound=bMLine=false;
			j=k=0;
			d=0;
			iJumptoLine=-1;
			iImplVar=-1;
			iAddedObjects=0;
			dCompleteLength=0;
			bOverwriteVel=false;
			bOverwriteAcc=false;
			bOverwriteDec=false;
			dFactor=0;
			gi=new GeoInfo();
			gi2=null;//to guarantee that gi2 is initialized before first use (in G50)
			GetWord=null;
			wErrorID=0;
			v3DN.x=0;
			v3DN.y=0;
			v3DN.z=1;
			b3DMode=false;
			dX=args.StartPos.X;
			dY=args.StartPos.Y;
			dZ=args.StartPos.Z;
			dA=args.StartPos.AA;
			dB=args.StartPos.BB;
			dC=args.StartPos.CC;
			dI=0;
			dJ=0;
			dK=0;
			dR=0;//circle radius: linear as default
			dP=args.StartPos.A1;
			dQ=args.StartPos.A2;
			dU=args.StartPos.A3;
			dV=args.StartPos.A4;
			dW=args.StartPos.A5;
			bStepSuppress=bStepSuppression;//config: if true, sentences with negative sentence number are skipped
			bLastObjecWasAdministrative=false;
			_offlineVars=offlineVars;
		}

		public ushort ErrorNumber { get { return wErrorID; } }

		private static PosInfo NewPosInfo(double x, double y, double z, double a, double b, double c, double a1, double a2, double a3, double a4, double a5, ushort usAuxData) {
			return new PosInfo(x, y, z, a, b, c, a1, a2, a3, a4, a5, 0, usAuxData);
		}


		// CreateCircle creates the circle objects for G02/G03
		// (one object per full turn and one object for the remaining angle)
		private void CreateCircle(Vector2 vA, Vector2 vD, double dP4, double dP5, ArcDir dir) {
			double k = dir == ArcDir.CLW ? -1 : +1, r = vD.Length();
			Vector2 cc;
			if (dR > 0) { // radius given?
				// Min(1, ...) keeps Acos defined when the chord is slightly longer than 2R. The
				// center then falls on the chord midpoint.
				dPhi1 = System.Math.Acos(System.Math.Min(1, r / (2 * dR)));
				// The center lies on the perpendicular bisector of the chord, at distance
				// R*sin(acos(chord/2R)) from its midpoint. For example, chord 6 and R 5 give 0.6,
				// so sin is 0.8 and the offset is 4. The sign k selects the side for CLW or CCLW.
				cc = new Vector2(vA.x + vD.x/2 - k*vD.y*System.Math.Sin(dPhi1)*dR/r, vA.y + vD.y/2 + k*vD.x*System.Math.Sin(dPhi1)*dR/r);
			} else { // radius given through radius vector from start to center point:
				var a = new Vector2(dI, dJ);
				var b = vA + 0.5 * vD;
				var h = vD.Normalized();
				// The given I/J center is projected onto the perpendicular bisector of the chord.
				// Start and end then lie at the same distance from it, even when the I/J values do
				// not match exactly.
				cc = a + h.ScalProd(b-a) * h;
			}
			dPhi1 = System.Math.Atan2(vA.y - cc.y, vA.x - cc.x)/System.Math.PI*180;
			dPhi1 = MathU.fmod(dPhi1, 360);
			// The radius is recomputed from the final center, so the stored radius matches the
			// start point.
			dR = System.Math.Sqrt(System.Math.Pow(vA.y-cc.y,2) + System.Math.Pow(vA.x-cc.x,2));
			gi.MOVTYP=(short)(dir == ArcDir.CLW ? 2 : 3);
			gi.P1=cc.x;//angle center point
			gi.P2=cc.y;
			gi.P3=dR;//radius
			gi.P4=dP4;//start z
			gi.P5=dP5;//length z
			gi.T1=dPhi1;//start angle on plane
			//XY-Circle
			PosInfo gin = null;
			// With a K/T angle, each full turn moves the non-plane axes by delta*(360/angle). X
			// and Y are zeroed because a full turn returns to the same point in the plane.
			if (dCircleAngle >0) {
				gin = (gi.DEST_POS - gi.START_POS)*(360/dCircleAngle);
				gin.X = gin.Y=0;
			}
			d=gi.P5;
			// Truncation gives the number of whole turns. For example, 800 degrees gives 2
			// full-turn objects and then one object of 80 degrees.
			int n=(int)System.Math.Truncate(dCircleAngle/360d);
			for (i=1; i<=n; i++) {
				gi.P5= d * 360/dCircleAngle;
				gi.T2= k*360;//full turn
				gi.DEST_POS=gi.START_POS + gin;
				gi.CalcLength();
				gi.CalcDestPoint();
				AddToQueue(gi);
				dCompleteLength+=gi.LENGTH;
				gi.P4+=gi.P5;
				gi.START_POS=gi.DEST_POS;
			}

			//XY-Circle
			Vector2 outVec = new Vector2(vA.x, vA.y);
			outVec.Add(vD);
			if (dCircleAngle >0) {
				gi.DEST_POS=new PosInfo(gi.DEST_POS.X, gi.DEST_POS.Y, dZ, dA, dB, dC, dP, dQ, dU, dV, dW, gi.DEST_POS.A6, gi.DEST_POS.AUXDATA);
				dPhi2=k*MathU.fmod(dCircleAngle, 360);
				gi.P5 = d * k * dPhi2/dCircleAngle;
			}
			else {
				dPhi2=System.Math.Atan2(outVec.y - cc.y, outVec.x - cc.x) / System.Math.PI * 180 - dPhi1;
				dPhi2=MathU.fmod(dPhi2, 360);
				if (dir == ArcDir.CLW) dPhi2 -= 360;
				// A start point equal to the end point makes a full circle instead of an arc of
				// zero length.
				if (System.Math.Abs(dPhi2) < g_fSMC_CNC_EPS) {
					dPhi2=k*360;
				}
			}
			gi.T2=dPhi2;//end angle on plane
			if (dPhi2 != 0) {
				gi.CalcLength();
				if (dCircleAngle > 0) {
					gi.CalcDestPoint();
					dCompleteLength+=gi.LENGTH;
				}
				AddToQueue(gi);
			}
			//Prepare for next object!
			if (dCircleAngle > 0) {
				dX=gi.DEST_POS.X;
				dY=gi.DEST_POS.Y;
				dZ=gi.DEST_POS.Z;
			}
			// gi is reset to a copy of the first object added for this sentence, so later steps
			// start again from that object's data.
			gi=_queue[_queue.Count - iAddedObjects].Clone();
		}

		private void AddToQueue(IGeoInfo gi) {
			_queue.Add(gi.Clone());
			var words = new List<GElem>();
			for (int i = iL; i != iLn; i++) {
				words.Add(_words[i]);
			}
			// Each object gets the words of its sentence plus the modes and offsets. The offset
			// AUXDATA is 7.
			var att=new GAttribute(gi.SOURCELINE_NR, iAR == 0 ? GMode.Absolute : GMode.Relative, iIJAR == 0 ? GMode.Absolute : GMode.Relative, NewPosInfo(dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO, 7), words);
			_attribs.Add(att);
			iAddedObjects++;
		}

		private static bool IsEndMarker(GElem gc) {
			var gw = gc as GWord;
			return gw != null && (gw.Address == '*' || gw.Address == 'N');
		}

		//berechnet den neuen Achspositions-Wert im Dekoder fuer Zusatzachsen
		//berechnung: dLastValue = alter Achswert (gesetzt von G-Satz), dOffset = Achsoffset (L,O oder aus Zusatzachsbewegung),
		//  dModulo = modulowert (ggf. 0 (=nichtzyklisch)), dAddAxValue = Bewegung aus Zusatzachsadress-Wort
		private double SMC_CalcSetPosAddAxis(double dLastValue, double dOffset, double dModulo) {
			// Relative mode (iAR=1) gives last + value, for example 10 + 5 = 15. Absolute mode
			// (iAR=0) gives value + offset, for example 5 + 2 = 7.
			double d = dLastValue*iAR + GetDValue() + dOffset*(1-iAR);//move also block "offsets" (which allow to reset the a-axix-offset from 5 to 0 degree e.g.)
			// This applies to cyclic axes in absolute mode only. The step is folded into one
			// period and moved back by a period once it is more than half a period, so the axis
			// does not take the long way round.
			if (dModulo > 0 && iAR == 0) {
				//ggf. normalisieren
				double dPhi = MathU.fmod(d - dLastValue, dModulo);
				//wenn > halbe Periode, eine Periode abziehen
				if (dPhi > dModulo/2) {
					dPhi -= dModulo;
				}
				//wieder auf normierten Winkel hochrechnen
				return dPhi + dLastValue;
			}
			else {
				//x = dLastValue --> relativ, x = getnummerischerWert --> absolut
				return d;
			}
		}

		//Zyklische Aktion fuer Dekoder
		//returns true at the end of the program or on error
		public bool CyclicAction() {
			// After an administrative (M, dwell) object the start positions are not moved on. The
			// next motion then starts from the last real endpoint, and dXaa keeps the previous
			// motion start for spline tangents.
			if (!bLastObjecWasAdministrative) {
				dXaa=dXa;
				dYaa=dYa;
				dZaa=dZa;
				dXa=dX;
				dYa=dY;
				dZa=dZ;
				dPa=dP;
				dQa=dQ;
				dUa=dU;
				dVa=dV;
				dWa=dW;
				dDa=dD;
				dAa=dA;
				dBa=dB;
				dCa=dC;
			}

			dI=0;
			dJ=0;
			dR=0;
			dK=0;
			dT=0;
			iHM=0;
			dwOorL=0;
			dCompleteLength=0;
			bA=false;
			bB=false;
			bC=false;
			bK=false;
			bT=false;
			bX=false;
			bY_=false;
			bZ=false;
			bP=false;
			bQ=false;
			bU=false;
			bV=false;
			bW=false;
			for (i=0;i<MAX_IPOSWITCHES;i++) {
				iH[i]=0;
			}
			iAddedObjects=0;
			bKeepGCode=false;
			bMLine=false;

			//Find start and end of the next sentece in the word list
			iL=iLn;
			string sVarExp = null;
			bool hvarAssigned = false;
			GetWord=null;

			// N marks the start of a sentence and * marks the end of the program. Words before the
			// next marker are skipped.
			while(iL!=_words.Count && !IsEndMarker(_words[iL])) {
				iL++;
			}
			if (iL!=_words.Count) {
				GetWord=_words[iL] as GWord;
			}
			// When the program ends, the speed at the end of the last object is forced to 0 so the
			// path stops there. If a G20 jump target was never found, the decoder ends with an
			// error instead.
			if (iL == _words.Count || GetWord.Address == '*') {//Marker for end of part program found or end of process reached
				if (iJumptoLine >= 0) {
					wErrorID=SMC_DEC_JUMP_TO_UNKNOWN_LINE;
					return true;//error
				}
				if (_queue.Count > 0) {//skip end marker
					gi2=_queue[_queue.Count-1];
					gi2.VEL_END=0;
				}
				return true;
			}

			iLn=iL+1;//begin after sentence start
			//find end of sentence (end/eob marker) from there
			while(iLn!=_words.Count && !IsEndMarker(_words[iLn])) {
				var gw = _words[iLn] as GWord;
				// Any M word in the sentence stops O words from setting position switch values.
				if (gw != null && gw.Address=='M') {
					hvarAssigned=true;
				}
				iLn++;
			}

			//check if decode pointer needs to jump
			if (iJumptoLine >= 0) {
				//skip sentences until the requested line number is found
				if (GHelpers.ReadSentenceNumber(GetWord) != iJumptoLine) {
					return false;
				}
				//line found, reset to normal handling
				iJumptoLine=-1;
			}
			//skip suppressed sentences
			if (GetIValue() < 0 && bStepSuppress) {
				return false;
			}

			//iterate over all words of the sentence
			for(i = iLn - 1; i>=iL; i--) {
				GetWord=_words[i] as GWord;
				if (GetWord==null) continue;

				switch (GetWord.Address) {
					case 'A':
						wAuxData|=8;//uc_AX4In
						wAuxData &= unchecked((ushort)~256);
						dA=SMC_CalcSetPosAddAxis(dA, dAO, adPeriodAddAx[0]);
						bA=true;
						bKeepGCode=true;
						// If U was read with A in the same sentence, the offset and start value
						// added to U are taken off again, so U keeps its plain word value. This
						// matches the U branch that runs when A is already set.
						if (bU) dU=dU-dUa*iAR-dUO*(1-iAR);
						break;
					case 'B':
						wAuxData|=16;//uc_AX5In
						wAuxData &= unchecked((ushort)~512);
						dB=SMC_CalcSetPosAddAxis(dB, dBO, adPeriodAddAx[1]);
						bB=true;
						bKeepGCode=true;
						if (bV) dV=dV-dVa*iAR-dVO*(1-iAR);
						break;
					case 'C':
						wAuxData|=32;//uc_AX6In
						wAuxData &= unchecked((ushort)~1024);
						dC=SMC_CalcSetPosAddAxis(dC, dCO, adPeriodAddAx[2]);
						bC=true;
						bKeepGCode=true;
						if (bW) dW=dW-dWa*iAR-dWO*(1-iAR);
						break;
					case 'D':
						dD=GetDValue();
						break;
					case 'E':
						// A positive E sets the acceleration and a negative E sets the
						// deceleration from its magnitude. E0 takes the deceleration branch and
						// fails the minimum check.
						if (GetDValue() > 0) {
							dAcc=GetDValue();
							if (dAcc < g_fSMC_CNC_EPS_RELUCTANT) {
								wErrorID=SMC_DEC_ACC_TOO_LITTLE;
								return true;//error
							}
						}
						else {
							dDec=-GetDValue();
							if (dDec < g_fSMC_CNC_EPS_RELUCTANT) {
								wErrorID=SMC_DEC_RET_TOO_LITTLE;
								return true;//error
							}
						}
						break;
					case 'F':
						dF=GetDValue();
						break;
					case 'G':
						switch (GetIValue()) {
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
								iG=GetIValue();
								bKeepGCode=true;
								break;
							//-----------------
							case 4:
							case 7:
							case 11:
							case 12:
							case 13:
							case 14:
							case 38:
							case 39:
							case 43:
							case 44:
							case 45:
							case 46:
							case 47:
							case 48:
							case 49:
							case 57:
							case 58:
							case 59:
								iG=GetIValue();
								break;
							//-----------------
							case 15://cancel 3D-Mode, return to XY-plane
								// G15 restores the XY plane and also leaves 3D mode. G17 sets the
								// same plane but stays in 3D mode.
								b3DMode=false;
								v3DN.x=0;
								v3DN.y=0;
								v3DN.z=1;
								v3DX.x=1;
								v3DX.y=0;
								v3DX.z=0;
								v3DY.x=0;
								v3DY.y=1;
								v3DY.z=0;
								bKeepGCode=false;
								break;
							case 16://set plane by normal vector (I,J,K)
								b3DMode=true;
								v3DN.x=dI;
								v3DN.y=dJ;
								v3DN.z=dK;
								// The normal is formed from I/J/K read from words after G16 in the
								// sentence, and X/Y span the plane perpendicular to it.
								v3DN=MathU.NormalizedA(v3DN);
								Matrix3 mat=MathU.ArbitraryAxis(v3DN);
								v3DX=MathU.Col(mat, 0);
								v3DY=MathU.Col(mat, 1);
								bKeepGCode=false;
								break;
							case 17://set xy-plane
								b3DMode=true;
								v3DN.x=0;
								v3DN.y=0;
								v3DN.z=1;
								v3DX.x=1;
								v3DX.y=0;
								v3DX.z=0;
								v3DY.x=0;
								v3DY.y=1;
								v3DY.z=0;
								bKeepGCode=false;
								break;
							case 18://set zx-plane
								b3DMode=true;
								v3DN.x=0;
								v3DN.y=1;
								v3DN.z=0;
								v3DX.x=0;
								v3DX.y=0;
								v3DX.z=1;
								v3DY.x=1;
								v3DY.y=0;
								v3DY.z=0;
								bKeepGCode=false;
								break;
							case 19://set yz-plane
								b3DMode=true;
								v3DN.x=1;
								v3DN.y=0;
								v3DN.z=0;
								v3DX.x=0;
								v3DX.y=1;
								v3DX.z=0;
								v3DY.x=0;
								v3DY.y=0;
								v3DY.z=1;
								bKeepGCode=false;
								break;
							case 20://conditional jump to line L
								// G20 only looks at the first switch slot: L must be given with no
								// H before it, and the jump happens when K (or the implicit
								// variable when no K is given) is not zero. The sentence search
								// then restarts from the first word.
								if (iHM == 0) {
									if ( ((uint)dwOorL & 1) == 1 ) {
										if (bK && dK != 0 || !bK && iImplVar != 0) {//jump if K (or the implicit variable) is not zero
											iJumptoLine=(int)dL[iHM];
										}
									}
								}
								bKeepGCode=false;
								break;
							case 36:
							case 37://G36: set, G37: add to implicit variable
								// G36 sets the implicit variable and G37 adds to it. The value is
								// D rounded to a short, and D is then put back to its value at the
								// start of the sentence so that it is not taken as a tool radius.
								bool g = GetIValue()==36 ? false : true;
								if (sVarExp == null) {
									short pam2 = (short)System.Math.Round(dD);
									iImplVar=(short)((g) ? iImplVar+pam2 : pam2);
								} else {
									throw new System.Exception(Strings.Dec_InvalidVariableG367);
								}
								dD=dDa;
								break;
							case 40:// tool radius correction off
								if (_queue.Count > 0) {
									gi2=_queue[_queue.Count-1];
									// The OFF mark is put on the last queued object, because the
									// new state applies only from the next object on.
									gi2.INTERN_MARK |= CNCGO_WR_OFF;
								}
								iMark&=~CNCGO_WR_LEFT;
								iMark&=~CNCGO_WR_RIGHT;
								break;
							case 41:// tool radius correction left
								iMark|=CNCGO_WR_LEFT;
								iMark&=~CNCGO_WR_RIGHT;
								break;
							case 42:// tool radius correction right
								iMark|=CNCGO_WR_RIGHT;
								iMark&=~CNCGO_WR_LEFT;
								break;
							case 50:// SP/RP off
								if (_queue.Count > 0) {
									gi2=_queue[_queue.Count-1];
									gi2.INTERN_MARK |= CNCGO_SRP_OFF;
								}
								iMark&=~CNCGO_SP_ON;
								iMark&=~CNCGO_RP_ON;
								break;
							case 51:// SP on
								iMark|=CNCGO_SP_ON;
								break;
							case 52:// RP on
								iMark|=CNCGO_RP_ON;
								break;
							case 53:// reset all axis offsets
								dXO=0;
								dYO=0;
								dZO=0;
								dAO=0;
								dBO=0;
								dCO=0;
								dPO=0;
								dQO=0;
								dUO=0;
								dVO=0;
								dWO=0;
								bKeepGCode=false;
								iG=53;
								break;
							case 54:// set axis offsets
								if (bX) {
									// G54 turns the programmed value into an offset and keeps the
									// axis at its start position. In absolute mode dXO = X - dXO,
									// and since X already includes dXO, the new offset is the raw
									// word value.
									dXO=dX+(dXO-dXa)*iAR-dXO;
									dX=dXa;
								}
								if (bY_) {
									dYO=dY+(dYO-dYa)*iAR-dYO;
									dY=dYa;
								}
								if (bZ) {
									dZO=dZ+(dZO-dZa)*iAR-dZO;
									dZ=dZa;
								}
								if (bA) {
									dAO=dA+(dAO-dAa)*iAR-dAO;
									dA=dAa;
								}
								if (bB) {
									dBO=dB+(dBO-dBa)*iAR-dBO;
									dB=dBa;
								}
								if (bC) {
									dCO=dC+(dCO-dCa)*iAR-dCO;
									dC=dCa;
								}
								if (bP) {
									dPO=dP+(dPO-dPa)*iAR-dPO;
									dP=dPa;
								}
								if (bQ) {
									dQO=dQ+(dQO-dQa)*iAR-dQO;
									dQ=dQa;
								}
								if (bU) {
									dUO=dU+(dUO-dUa)*iAR-dUO;
									dU=dUa;
								}
								if (bV) {
									dVO=dV+(dVO-dVa)*iAR-dVO;
									dV=dVa;
								}
								if (bW) {
									dWO=dW+(dWO-dWa)*iAR-dWO;
									dW=dWa;
								}
								iG=54;
								bKeepGCode=false;
								break;
							case 55:// add to axis offsets
								if (bX) {
									dXO=dX+(dXO-dXa)*iAR;
									dX=dXa;
								}
								if (bY_) {
									dYO=dY+(dYO-dYa)*iAR;
									dY=dYa;
								}
								if (bZ) {
									dZO=dZ+(dZO-dZa)*iAR;
									dZ=dZa;
								}
								if (bA) {
									dAO=dA+(dAO-dAa)*iAR;
									dA=dAa;
								}
								if (bB) {
									dBO=dB+(dBO-dBa)*iAR;
									dB=dBa;
								}
								if (bC) {
									dCO=dC+(dCO-dCa)*iAR;
									dC=dCa;
								}
								if (bP) {
									dPO=dP+(dPO-dPa)*iAR;
									dP=dPa;
								}
								if (bQ) {
									dQO=dQ+(dQO-dQa)*iAR;
									dQ=dQa;
								}
								if (bU) {
									dUO=dU+(dUO-dUa)*iAR;
									dU=dUa;
								}
								if (bV) {
									dVO=dV+(dVO-dVa)*iAR;
									dV=dVa;
								}
								if (bW) {
									dWO=dW+(dWO-dWa)*iAR;
									dW=dWa;
								}
								iG=55;
								bKeepGCode=false;
								break;
							case 56:// set axis offsets so that the current position is kept
								if (bX) {
									// G56 picks an offset so that the programmed value maps to the
									// current position. The axis itself does not move.
									dXO=dXa*(1+iAR)-dX+dXO*(1-iAR);
									dX=dXa;
								}
								if (bY_) {
									dYO=dYa*(1+iAR)-dY+dYO*(1-iAR);
									dY=dYa;
								}
								if (bZ) {
									dZO=dZa*(1+iAR)-dZ+dZO*(1-iAR);
									dZ=dZa;
								}
								if (bA) {
									dAO=dAa*(1+iAR)-dA+dAO*(1-iAR);
									dA=dAa;
								}
								if (bB) {
									dBO=dBa*(1+iAR)-dB+dBO*(1-iAR);
									dB=dBa;
								}
								if (bC) {
									dCO=dCa*(1+iAR)-dC+dCO*(1-iAR);
									dC=dCa;
								}
								if (bP) {
									dPO=dPa*(1+iAR)-dP+dPO*(1-iAR);
									dP=dPa;
								}
								if (bQ) {
									dQO=dQa*(1+iAR)-dQ+dQO*(1-iAR);
									dQ=dQa;
								}
								if (bU) {
									dUO=dUa*(1+iAR)-dU+dUO*(1-iAR);
									dU=dUa;
								}
								if (bV) {
									dVO=dVa*(1+iAR)-dV+dVO*(1-iAR);
									dV=dVa;
								}
								if (bW) {
									dWO=dWa*(1+iAR)-dW+dWO*(1-iAR);
									dW=dWa;
								}
								iG=56;
								bKeepGCode=false;
								break;
							//-------------
							case 60:// AVL off
								if (_queue.Count > 0) {
									gi2=_queue[_queue.Count-1];
									gi2.INTERN_MARK |=CNCGO_AVL_OFF;
								}
								iMark&=~CNCGO_AVL_ON;
								break;
							case 61:// AVL on
								iMark|=CNCGO_AVL_ON;
								break;
							//-------------
							case 70://switch position switch to off
								// L values 4 to 12 map to bits 0 to 8 of the second mark word, so
								// L4 is bit 0. Other values are ignored.
								if (iHM<MAX_IPOSWITCHES && dL[iHM] >= 4 && dL[iHM] <= 12) {
									wMark2 &= unchecked((ushort)~(1 << (int)dL[iHM] - 4));
								}
								break;
							case 71://switch position switch to on
								if (iHM<MAX_IPOSWITCHES && dL[iHM] >= 4 && dL[iHM] <= 12) {
									wMark2 |= (ushort)(1 << (int)dL[iHM] - 4);
								}
								break;
							//-------------
							case 90://absolute positions
								iAR=0;
								break;
							case 91://relative positions
								iAR=1;
								break;
							case 98://absolute circle center
								iIJAR=0;
								break;
							case 99://relative circle center
								iIJAR=1;
								break;
							default:
								iG=GetIValue();
								break;
						}
						break;
					case 'H':
						// At most MAX_IPOSWITCHES H words are kept. Any further H words are
						// dropped.
						if (iHM<MAX_IPOSWITCHES) {
							iH[iHM]=GetIValue();
							iHM++;
							bKeepGCode=true;
						}
						break;
					case 'I':
						dI=GetDValue();
						bKeepGCode=true;
						break;
					case 'J':
						dJ=GetDValue();
						bKeepGCode=true;
						break;
					case 'K':
						dK=GetDValue();
						bKeepGCode=true;
						bK=true;
						break;
					case 'L':
						if (iHM<MAX_IPOSWITCHES) {
							dL[iHM]=GetDValue();
							//position given by "L"
							dwOorL |= (uint)(1 << iHM);
						}
						break;
					case 'M':
						iM=GetIValue();
						bMLine=true;
						bKeepGCode=false;
						break;
					case 'N':
						iSentenceNumber=GHelpers.ReadSentenceNumber(GetWord);
						break;
					case 'O':
						if (GetWord.Type==GVType.VAREXP) sVarExp=GetWord.VarExp;
						if (hvarAssigned==false && iHM<MAX_IPOSWITCHES) {
							dOo[iHM]=GetDValue();
							dwOorL &= unchecked((ulong)~(1 << iHM));
						}
						break;
					case 'P':
						wAuxData|=64;// uc_AX1In (no use in other positions of wAuxData)
						dP=SMC_CalcSetPosAddAxis(dP, dPO, adPeriodAddAx[3]);
						bP=true;
						bKeepGCode=true;
						break;
					case 'Q':
						wAuxData|=128;// uc_AX2In
						dQ=SMC_CalcSetPosAddAxis(dQ, dQO, adPeriodAddAx[4]);
						bQ=true;
						bKeepGCode=true;
						break;
					case 'R':
						dR=GetDValue();
						bKeepGCode=true;
						break;
					case 'S':
						int iS=GetIValue();
						if (iS < 0) {
							// S n sets bit n-1, S -n clears it, and S0 clears all bits. For
							// example, S3 sets bit 2, which has the value 4.
							wSProfile&=unchecked((ushort)~(1 << (-iS - 1)));
						} else if (iS > 0) {
							wSProfile|=(ushort)(1 << (iS - 1));
						} else {
							wSProfile=0;
						}
						break;
					case 'T':
						dT=GetDValue();
						bT=true;
						bKeepGCode=true;
						break;
					case 'U':
						if (!bA) {
							wAuxData|=256;// uc_AX3In
							wAuxData &= unchecked((ushort)~8);
							dU=SMC_CalcSetPosAddAxis(dU, dUO, adPeriodAddAx[5]);
						} else {
							dU=GetDValue();
						}
						bU=true;
						bKeepGCode=true;
						break;
					case 'V':
						if (!bB) {
							wAuxData|=512;
							wAuxData &= unchecked((ushort)~16);
							dV=SMC_CalcSetPosAddAxis(dV, dVO, adPeriodAddAx[6]);
						} else {
							dV=GetDValue();
						}
						bV=true;
						bKeepGCode=true;
						break;
					case 'W':
						if (!bC) {
							wAuxData|=1024;
							wAuxData &= unchecked((ushort)~32);
							dW=SMC_CalcSetPosAddAxis(dW, dWO, adPeriodAddAx[7]);
						} else {
							dW=GetDValue();
						}
						bW=true;
						bKeepGCode=true;
						break;
					case 'X':
						wAuxData|=1;
						// In relative mode the new value is added to the previous endpoint. In
						// absolute mode the axis offset is added instead.
						dX=dX*iAR+GetDValue()+dXO*(1-iAR);
						bX=true;
						bKeepGCode=true;
						break;
					case 'Y':
						wAuxData|=2;
						dY=dY*iAR+GetDValue()+dYO*(1-iAR);
						bY_=true;
						bKeepGCode=true;
						break;
					case 'Z':
						wAuxData|=4;
						dZ=dZ*iAR+GetDValue()+dZO*(1-iAR);
						bZ=true;
						bKeepGCode=true;
						break;
					case '²'://Modulo axis A
						// A and U cannot both have a modulo, and the same holds for B/V and C/W.
						// Whichever one is set second raises the error.
						if (adPeriodAddAx[5] != 0) {
							wErrorID=SMC_DEC_DIMENSIONS_EXCLUSIVE_AU;//error
							return true;
						}
						adPeriodAddAx[0] = GetDValue();
						break;
					case '³'://Modulo axis B
						if (adPeriodAddAx[6] != 0) {
							wErrorID=SMC_DEC_DIMENSIONS_EXCLUSIVE_BV;//error
							return true;
						}
						adPeriodAddAx[1] = GetDValue();
						break;
					case '´'://Modulo axis C
						if (adPeriodAddAx[7] != 0) {
							wErrorID=SMC_DEC_DIMENSIONS_EXCLUSIVE_CW;//error
							return true;
						}
						adPeriodAddAx[2] = GetDValue();
						break;
					case 'Á'://Modulo for Add Axis 1 (P)
						adPeriodAddAx[3] = GetDValue();
						break;
					case 'Â'://Modulo for Add Axis 2 (Q)
						adPeriodAddAx[4] = GetDValue();
						break;
					case 'Æ'://Modulo axis U
						if (adPeriodAddAx[0] != 0) {
							wErrorID=SMC_DEC_DIMENSIONS_EXCLUSIVE_AU;//error
							return true;
						}
						adPeriodAddAx[5] = GetDValue();
						break;
					case 'Ç'://Modulo axis V
						if (adPeriodAddAx[1] != 0) {
							wErrorID=SMC_DEC_DIMENSIONS_EXCLUSIVE_BV;//error
							return true;
						}
						adPeriodAddAx[6] = GetDValue();
						break;
					case 'È'://Modulo axis W
						if (adPeriodAddAx[2] != 0) {
							wErrorID=SMC_DEC_DIMENSIONS_EXCLUSIVE_CW;//error
							return true;
						}
						adPeriodAddAx[7] = GetDValue();
						break;
					case 'Ì'://acc./dec. axis ax4
						if (!SMC_SetAddAxAccDecValue(4, GetDValue())) {
							wErrorID=SMC_DEC_ACC_TOO_LITTLE;//error
							return true;
						}
						break;
					case 'Í'://acc./dec. axis ax5
						if (!SMC_SetAddAxAccDecValue(5, GetDValue())) {
							wErrorID=SMC_DEC_ACC_TOO_LITTLE;//error
							return true;
						}
						break;
					case 'Î'://acc./dec. axis ax6
						if (!SMC_SetAddAxAccDecValue(6, GetDValue())) {
							wErrorID=SMC_DEC_ACC_TOO_LITTLE;//error
							return true;
						}
						break;
					case 'Ñ'://acc./dec. axis ax0
						if (!SMC_SetAddAxAccDecValue(0, GetDValue())) {
							wErrorID=SMC_DEC_ACC_TOO_LITTLE;//error
							return true;
						}
						break;
					case 'Û'://acc./dec. axis ax2
						if (!SMC_SetAddAxAccDecValue(2, GetDValue())) {
							wErrorID=SMC_DEC_ACC_TOO_LITTLE;//error
							return true;
						}
						break;
					case 'Ü'://acc./dec. axis ax3
						if (!SMC_SetAddAxAccDecValue(3, GetDValue())) {
							wErrorID=SMC_DEC_ACC_TOO_LITTLE;//error
							return true;
						}
						break;
					case 'à'://acc./dec. axis ax4
						if (!SMC_SetAddAxAccDecValue(4, GetDValue())) {
							wErrorID=SMC_DEC_ACC_TOO_LITTLE;//error
							return true;
						}
						break;
					case 'á'://acc./dec. axis ax5
						if (!SMC_SetAddAxAccDecValue(5, GetDValue())) {
							wErrorID=SMC_DEC_ACC_TOO_LITTLE;//error
							return true;
						}
						break;
					case 'â'://acc./dec. axis ax6
						if (!SMC_SetAddAxAccDecValue(6, GetDValue())) {
							wErrorID=SMC_DEC_ACC_TOO_LITTLE;//error
							return true;
						}
						break;
					case 'å'://acc./dec. axis ax1
						if (!SMC_SetAddAxAccDecValue(1, GetDValue())) {
							wErrorID=SMC_DEC_ACC_TOO_LITTLE;//error
							return true;
						}
						break;
					case 'æ'://velocity axis ax4
						adF[4]=GetDValue();
						break;
					case 'ç'://velocity axis ax5
						adF[5]=GetDValue();
						break;
					case 'è'://velocity axis ax6
						adF[6]=GetDValue();
						break;
					case 'ë'://velocity axis ax0
						adF[0]=GetDValue();
						break;
					case 'õ'://velocity axis ax2
						adF[2]=GetDValue();
						break;
					case 'ö'://velocity axis ax3
						adF[3]=GetDValue();
						break;
					case 'ú'://velocity axis ax4
						adF[4]=GetDValue();
						break;
					case 'û'://velocity axis ax5
						adF[5]=GetDValue();
						break;
					case 'ü'://velocity axis ax6
						adF[6]=GetDValue();
						break;
					case 'ÿ'://velocity axis ax1
						adF[1]=GetDValue();
						break;
				}
			}

			//G4 with K or T and G75 become administrative objects
			if (bKeepGCode) {
				// G4 with K or T becomes a dwell object (M -1), and T takes priority over K. G75
				// becomes an object of M -2.
				if (bK || bT) {
					if (iG == 4) {
						bMLine=true;
						iM = -1;
						if (bT) dK=dT;
					}
				}
				if (bKeepGCode && iG == 75) {
					bMLine=true;
					iM = -2;
				}
			}

			bLastObjecWasAdministrative=false;//reset flag (standard setting)

			// Administrative objects (MOVTYP 120) carry the M number in HELPID[0], K in T1 and the
			// first L in T2.
			if (bMLine) {
				//creating M - object
				SMC_NewObject();
				//switching the object to an administrative object
				gi.MOVTYP=120;
				gi.HELPID[0]=(short)iM;
				gi.T1=dK;
				gi.T2=dL[0];
				AddToQueue(gi);
				bLastObjecWasAdministrative=true;
			}
			else if (bKeepGCode) {
				if (iG==2 || iG==3) {
					if (b3DMode)
						wAuxData|=7;
					else
						wAuxData|=3;
					bCircLine=false;
					if (dR > 0) {//given radius in circle
						if (b3DMode) {
							v3D.x=dX-dXa;
							v3D.y=dY-dYa;
							v3D.z=dZ-dZa;
							v.x=v3DX.ScalProd(v3D);
							v.y=v3DY.ScalProd(v3D);
						}
						else {
							v.x=dX-dXa;
							v.y=dY-dYa;
						}
						d=v.Length();
						dCircleAngle=0;
						dT=0;
						// A chord longer than 2R, or a chord of zero length, cannot form an arc
						// with radius R, so a line is drawn instead.
						if (d > 2 * dR + g_fSMC_CNC_EPS || d < g_fSMC_CNC_EPS) {
							//no circle possibible--> draw line
							bCircLine=true;
						}
					}
					else {
						// A relative center is taken from the sentence start. An absolute center
						// only gets the axis offsets added.
						if (iIJAR==1) {
							dI+=dXa;
							dJ+=dYa;
							if (b3DMode)
								dK+=dZa;
						}
						else {
							dI+=dXO;
							dJ+=dYO;
							if (b3DMode)
								dK+=dZO;
						}
						if ((bK && !b3DMode) || bT) {//K or T given in circle and no polar plane
							if (bT)
								dCircleAngle=dT;
							else
								dCircleAngle=dK;
							// Angles below the minimum or above 1080 degrees (three turns) make
							// the arc into a line.
							if (dCircleAngle < g_fSMC_CNC_EPS_RELUCTANT || dCircleAngle > 1080) {
								//K/T correction
								bCircLine=true;
							}
						}
						else {
							dCircleAngle=0;
							if (!b3DMode) {
								v.x=dXa-dI;
								v.y=dYa-dJ;
								dPhi1=v.Length();
								v.x=dX-dI;
								v.y=dY-dJ;
								dPhi2=v.Length();
							}
							else {
								v3D.x=dXa-dI;
								v3D.y=dYa-dJ;
								v3D.z=dZa-dK;
								v.x=v3DX.ScalProd(v3D);
								v.y=v3DY.ScalProd(v3D);
								dPhi1=v.Length();
								v3D.x=dX-dI;
								v3D.y=dY-dJ;
								v3D.z=dZ-dK;
								v.x=v3DX.ScalProd(v3D);
								v.y=v3DY.ScalProd(v3D);
								dPhi2=v.Length();
							}
							// If the start radius and end radius differ by more than 10% of the
							// larger one, the arc becomes a line. For example, radii 10 and 12
							// differ by 2, which is more than 1.2.
							if (System.Math.Abs(dPhi1 - dPhi2) > 0.1 * System.Math.Max(dPhi1, dPhi2)) {
								//G02/G03 i j - correction
								bCircLine=true;
							}
						}
						//Transform to 2D-Plane (without P3/P6)--> only "normal" G02/G03 in plane
						if (b3DMode) {
							v3D.x=dI;
							v3D.y=dJ;
							v3D.z=dK;
							// The center is moved into plane coordinates with the transpose of the
							// plane basis, the same way as the start and end points below.
							Matrix3 m=new Matrix3(v3DX, v3DY, v3DN);
							m.Transpone();
							v2=m.Times(v3D);
							dI=v2.x;
							dJ=v2.y;
							dK=v2.z;
						}
					}
					if (bCircLine) {
						iG=1;
					}
				}

				SMC_NewObject();

				//3D mode does not support G-Commands like G5 and G6
				if (gi.MODE_3D) {
					// Splines (G5, G6) and ellipses (G8, G9) are rejected in 3D mode.
					if (iG == 5 || iG == 6 || iG == 8 || iG == 9) {
						wErrorID=SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED;
						return true;//error
					}
				}

				switch (iG) {
					case 0://G0
						gi.MOVTYP=100;
						// For G0 the rapid speed, acceleration and deceleration of additional axis
						// 0 replace the path values when they are positive.
						if (gi.VELADDAX[0] > 0) {//velocity overwrite by additional axis velocity
							gi.VEL=gi.VELADDAX[0];
							gi.VEL_END=gi.VEL;
						}
						if (gi.ACCADDAX[0] > 0) {//acceleration overwrite by additional axis acceleration
							gi.ACCEL=gi.ACCADDAX[0];
						}
						if (gi.DECADDAX[0] > 0) {//deceleration overwrite by additional axis deceleration
							gi.DECEL=gi.DECADDAX[0];
						}
						gi.CalcLength();
						gi.CalcDestPoint();
						AddToQueue(gi);
						iSt=0;//enable all-axis reset
						iSpl=0;
						iMark=0;
						break;
					case 1://G1
						gi.MOVTYP=1;
						// No XY movement gives MOVTYP 102, a positioning of the other axes, when Z
						// does not move either. It gives 101 when only Z moves, outside 3D mode.
						if ( (dXa == dX) && (dYa == dY) ) {
							if (dZa == dZ) {//postioning command
								gi.MOVTYP=102;
							}
							else {
								if (!b3DMode) gi.MOVTYP=101;//delta z command
							}
						}
						gi.CalcLength();
						gi.CalcDestPoint();
						AddToQueue(gi);
						iSt=-1;//prevent polar axis reset
						iMark=0;
						break;
					case 2://G2
					case 3://G3
						ArcDir dir=(iG==2) ? ArcDir.CLW : ArcDir.CCLW;
						if (b3DMode) {
							Matrix3 m=new Matrix3(v3DX, v3DY, v3DN).Transpose();
							Vector3 a=m.Times(dXa, dYa, dZa);
							Vector3 b=m.Times(dX - dXa, dY - dYa, dZ - dZa);
							CreateCircle(GeoHelpers.Proj2D(a), GeoHelpers.Proj2D(b), a.z, b.z, dir);
						}
						else {
							CreateCircle(new Vector2(dXa, dYa), new Vector2(dX - dXa, dY - dYa), dZa, dZ - dZa, dir);
						}
						iSt=-1;
						iMark=0;
						break;
					case 6://G6
						gi.MOVTYP=5;
						gi.P1=0;
						// These coefficients give a curve that passes through the start at t=0,
						// through I/J at t=0.5 and through the end at t=1. For example, at t=1 the
						// x sum is 2xa+2x-4I + 4I-3xa-x + xa = x.
						gi.P2=2*dXa + 2*dX - 4*dI;
						gi.P3=4*dI - 3 * dXa - dX;
						gi.P4=dXa;
						gi.P5=0;
						gi.P6=2*dYa + 2*dY - 4*dJ;
						gi.P7=4*dJ - 3 * dYa - dY;
						gi.P8=dYa;
						gi.T1=0;
						gi.T2=1;
						gi.CalcLength();
						gi.CalcDestPoint();
						AddToQueue(gi);
						iSt=-1;//prevent polar axis reset
						iMark=0;
						break;
					case 5://G5 & G10
					case 10:
						//movement at least on one axis?
						if (dXa == dX && dYa == dY) {
							//3D: also z positions can't be ignored
							if (iG == 5 || dZa == dZ) {
								//no movement!
								iSt=0;
								iSpl=0;
								break;
							}
						}
						//find the last non-administrative object
						b=true;
						bFirstObject=true;
						i=0;
						gi.MOVTYP=5;
						gi.T1=0;
						gi.T2=1;
						gi.P1=dXa;gi.P5=dYa;gi.P2=dX;gi.P6=dY;
						if (iG == 10) {
							gi.MOVTYP=10;
							gi.P9=dZa;
							gi.P10=dZ;
							gi.MODE_3D=true;
						}
						IGeoInfo m1 = null;
						// Administrative objects are skipped to find the last motion object. If
						// none exists, this is the first object.
						while (b && i < _queue.Count) {
							m1=_queue[_queue.Count-1 - i];
							if (!m1.IsAdministrative()) {
								bFirstObject=false;
								b=false;
							}
							i++;
						}
						Vector3 incoming = V3(0,0,0), outgoing = V3(0,0,0);
						// A new sequence starts after a reset, after a non-spline object, or when
						// the spline type changes. If the previous object reset the sequence, the
						// incoming tangent is the chord direction. Otherwise it is the stored end
						// tangent vT.
						if (iSt <= 0 || bFirstObject || iG != m1.MOVTYP) {//new spline HP sequence
							iSpl=0;//set spline counter
							Vector3 outVt = V3(dX - dXa, dY - dYa, iG == 10 ? dZ - dZa : 0);
							outgoing=outVt.Normalized();
							if (iSt == 0) {
								incoming=outgoing;
							}
							else {
								Vector3 temp = V3(vT.x, vT.y, iG == 10 ? vT.z : 0);
								incoming=temp.Normalized();
							}
							if (incoming.Length() == 0) {
								incoming=outgoing;//construct 1 dimensional spline
							}
							//First spline of a sequence
							iSt=1;
						}
						else {//continued spline sequence --> adjust previous one
							// In a continued sequence, the end tangent of the previous spline is
							// turned to point from the start of the previous sentence to this
							// endpoint. Its length is kept.
							Vector3 inare = V3(dX - dXaa, dY - dYaa, iG == 10 ? dZ - dZaa : 0);
							incoming=inare.Normalized();
							Vector3 outare = V3(dX - dXa, dY - dYa, iG == 10 ? dZ - dZa : 0);
							outgoing=outare.Normalized();
							m1.TransfSplPH();
							//transform P4, P8 and P12
							double mx = V3(m1.P4, m1.P8, iG == 10 ? m1.P12 : 0).Length();
							m1.P4=incoming.x * mx; m1.P8=incoming.y * mx; m1.P12=incoming.z * mx;
							m1.TransfSplHP();
							//recalculate length and position offset
							m1.CalcLength();
							m1.CalcDestPoint();
						}
						//set tangents P3,P7,P11 and P4,P8,P12
						Vector3 mc = V3(gi.P1 - gi.P2, gi.P5 - gi.P6, iG == 10 ? gi.P9 - gi.P10 : 0);
						// The tangent length is the chord length times KARD_SPL_LAMBDA / 3. For
						// example, a chord of 9 gives tangents of length 3.
						var kard = mc.Length() * KARD_SPL_LAMBDA / 3;
						incoming *= kard; outgoing *= kard;
						gi.P3=incoming.x; gi.P7=incoming.y; gi.P11=incoming.z;
						gi.P4=outgoing.x; gi.P8=outgoing.y; gi.P12=outgoing.z;
						gi.TransfSplHP();
						gi.CalcLength();
						gi.CalcDestPoint();
						AddToQueue(gi);
						iSpl++;
						iMark=0;
						break;
					//----------------------------------
					case 8://G8
					case 9://G9
						gi.T1=1;
						if (iIJAR == 1) {
							dI+=dXa;
							dJ+=dYa;
						}
						else {
							dI+=dXO;
							dJ+=dYO;
						}
						gi.P1=dI;
						gi.P2=dJ;
						// K is the ellipse rotation in degrees. Points are rotated by -K so that
						// the axes line up with x and y.
						gi.P7=dK/180*System.Math.PI;
						gi.P3=System.Math.Cos(gi.P7);
						gi.P4=System.Math.Sin(gi.P7);
						v.x=gi.START_POS.X-gi.P1;
						v.y=gi.START_POS.Y-gi.P2;
						v2D.x=gi.DEST_POS.X-gi.P1;
						v2D.y=gi.DEST_POS.Y-gi.P2;
						v.Rotate(-gi.P7);
						v2D.Rotate(-gi.P7);
						if (Math.Abs(Math.Abs(v.y) - Math.Abs(v2D.y)) < g_fSMC_CNC_EPS) {//relativ y-koordinaten gleich
							// When both points have the same |y|, R in (0, 1] is used as the axis
							// ratio. The |x| values must match as well.
							if (System.Math.Pow(v.x,2) + System.Math.Pow(v.y,2) > 0 && dR > 0 && dR <= 1 &&
								System.Math.Abs(System.Math.Abs(v.x)-Math.Abs(v2D.x)) < g_fSMC_CNC_EPS) {
								// use R as axis ratio
								v.y=v.y/dR;
								v2D.y=v2D.y/dR;
								gi.P8=dR;
								gi.P5=v.Length();
								gi.P6=gi.P5*gi.P8;
								gi.T1=0;
							}
						}
						else {//calculate axis ratio from start and end point
							// The y scale needed to put both points on one circle is sqrt((x2^2 -
							// x1^2)/(y1^2 - y2^2)). Only values of at least 1 are accepted.
							// Otherwise T1 stays 1 and a line is made.
							dist=(System.Math.Pow(v2D.x,2) - System.Math.Pow(v.x,2)) / (System.Math.Pow(v.y,2) - System.Math.Pow(v2D.y,2));
							if (dist >= 1) {
								dist=System.Math.Sqrt(dist);
								v.y=v.y*dist;
								v2D.y=v2D.y*dist;
								gi.P8=1/dist;
								gi.P5=v.Length();
								gi.P6=gi.P5*gi.P8;
								gi.T1=0;
							}
						}
						if (gi.T1 == 0) {//ellipse could be determined
							gi.T1=System.Math.Atan2(v.y,v.x) / System.Math.PI * 180;
							gi.T1=MathU.fmod(gi.T1, 360);
							dPhi2=System.Math.Atan2(v2D.y, v2D.x) / System.Math.PI * 180 - gi.T1;
							dPhi2=MathU.fmod(dPhi2, 360);
							// G8 runs clockwise, so the sweep is made negative. A sweep of zero
							// becomes a full ellipse.
							if (iG == 8) dPhi2 -= 360;
							if (System.Math.Abs(dPhi2) < g_fSMC_CNC_EPS) {
								dPhi2=360;
							}
							gi.T2=dPhi2;
							gi.MOVTYP=(short)iG;
						}
						else {
							gi.MOVTYP=1;//line!
						}
						gi.CalcLength();
						AddToQueue(gi);
						iSt=-1;//prevent polar axis reset
						iMark=0;
						break;
					//-------------------------------------
					case 92://G92
						gi.MOVTYP=100;
						// G92 only sets the position: start equals destination, the length is 0
						// and VEL is 1.
						gi.START_POS=new PosInfo(gi.DEST_POS);
						gi.LENGTH=0;
						gi.VEL=1;
						AddToQueue(gi);
						iSt=0;//allow axis reset
						iSpl=0;
						iMark=0;
						break;
				}

				if (iAddedObjects > 0) {
					if (_queue.Count > 0) {
						gi2 = _queue[_queue.Count-1];
						// For a move of the other axes only (102), the path speed is taken from
						// the first additional axis that has its own value and moves. Path speed =
						// axis speed / (axis distance / length). For example, axis speed 20, axis
						// move 5 and length 10 give 40.
						if (gi2.MOVTYP == 102) {//velocity overwrite by additional axes
							bOverwriteVel=bOverwriteAcc=bOverwriteDec=true;
							// In 3D mode Z is part of the path, so Z (index 1) is not used here.
							for (i=(b3DMode) ? 2 : 1; i <= 7; i++) {
								if (gi2.VELADDAX[i] > 0 || gi2.ACCADDAX[i] > 0 || gi2.DECADDAX[i] > 0) {//only if add.axis depending values are given
									switch (i) {
										case 1:
											d=System.Math.Abs(gi2.DEST_POS.Z - gi2.START_POS.Z);
											break;
										case 2:
											d=System.Math.Abs(gi2.DEST_POS.A1 - gi2.START_POS.A1);
											break;
										case 3:
											d=System.Math.Abs(gi2.DEST_POS.A2 - gi2.START_POS.A2);
											break;
										case 4:
											if ((gi2.DEST_POS.AUXDATA & 8) > 0)//AX4 is "real" additional axis
												d=System.Math.Abs(gi2.DEST_POS.AA - gi2.START_POS.AA);
											else
												d=System.Math.Abs(gi2.DEST_POS.A3 - gi2.START_POS.A3);
											break;
										case 5:
											if ((gi2.DEST_POS.AUXDATA & 16) > 0)
												d=System.Math.Abs(gi2.DEST_POS.BB - gi2.START_POS.BB);
											else
												d=System.Math.Abs(gi2.DEST_POS.A4 - gi2.START_POS.A4);
											break;
										case 6:
											if ((gi2.DEST_POS.AUXDATA & 32) > 0)
												d=System.Math.Abs(gi2.DEST_POS.CC - gi2.START_POS.CC);
											else
												d=System.Math.Abs(gi2.DEST_POS.A5 - gi2.START_POS.A5);
											break;
										case 7:
											d=System.Math.Abs(gi2.DEST_POS.A6 - gi2.START_POS.A6);
											break;
									}
									if (d > g_fSMC_CNC_EPS) {
										dFactor=d / gi2.LENGTH;
										if (gi2.VELADDAX[i] > 0 && bOverwriteVel) {
											gi2.VEL=gi2.VELADDAX[i]/dFactor;
											if (gi2.VEL_END > 0) {
												gi2.VEL_END=gi2.VEL;//guarantees that last in a list of G101s is not overwritten with 0...
											}
											bOverwriteVel=false;
										}
										if (gi2.ACCADDAX[i] > 0 && bOverwriteAcc) {
											gi2.ACCEL=gi2.ACCADDAX[i]/dFactor;
											bOverwriteAcc=false;
										}
										if (gi2.DECADDAX[i] > 0 && bOverwriteDec) {
											gi2.DECEL=gi2.DECADDAX[i]/dFactor;
											bOverwriteDec=false;
										}
									}
								}
							}
						}
						//position switches
						if (dCompleteLength == 0) {
							for (j=0; j<iAddedObjects; j++) dCompleteLength+=_queue[_queue.Count-1-j].LENGTH;
						}
						dPhi1=1;
						for (j=0; j<iAddedObjects; j++) {
							gi2=_queue[_queue.Count-1-j];
							if (dCompleteLength > 0) {
								dPhi2=gi2.LENGTH/dCompleteLength;
							} else {
								dPhi2=1;
							}
							dPhi1-=dPhi2;
							for(i=0;i<MAX_IPOSWITCHES;i++) {
								if (iH[i] == 0) {
									gi2.HELPID[i]=0;
								}
								else {
									gi2.HELPID[i]=(short)iH[i];
									if (((ulong)dwOorL & ((ulong)1 << i)) > 0) {//is it defined by "L" parameter?
										if (gi2.LENGTH > 0) {//length not zero? --> position normalized to object length
											if (dL[i] >= 0) {
												// An L length is measured from the sentence start,
												// or from its end when negative, and then rescaled
												// to the object. For example, objects of 30 and 70
												// with L 50 give (50 - 30)/70 = 0.29 on the second
												// object.
												gi2.HELPPOS[i]=((dL[i]-dPhi1*dCompleteLength)/gi2.LENGTH);
											} else {
												gi2.HELPPOS[i]=((dCompleteLength + dL[i]-dPhi1*dCompleteLength)/gi2.LENGTH);
											}
										} else {//length==0 --> position not normalized
											if (dL[i] >= 0) {
													gi2.HELPPOS[i]=(dL[i] - dPhi1 * dCompleteLength);
											} else {
												gi2.HELPPOS[i]=(dCompleteLength + dL[i] - dPhi1 * dCompleteLength);
											}
										}
									} else {//then defined by "O" parameter
										if (dPhi2 > 0) {//phi2 not zero?
											gi2.HELPPOS[i]=((dOo[i]-dPhi1)/dPhi2);
										} else {//if length of an obj. is 0
											gi2.HELPPOS[i]=((dOo[i]));
										}
									}
								}
							}
							//check if new positions are valid or put to 0
							for (i=0; i<MAX_IPOSWITCHES; i++) {
								if (gi2.HELPID[i] != 0) {
									// Positions outside [0, 1] do not belong to this object. The
									// slot is removed, the rest are shifted down, and i-- checks
									// the shifted slot again.
									if (gi2.HELPPOS[i] < 0 || gi2.HELPPOS[i] > 1) {
										gi2.HELPID[i]=0;
										gi2.HELPPOS[i]=0;
										for (k=i+1; k<MAX_IPOSWITCHES; k++) {
											gi2.HELPPOS[k-1]=gi2.HELPPOS[k];
											gi2.HELPID[k-1]=gi2.HELPID[k];
										}
										gi2.HELPID[MAX_IPOSWITCHES-1]=0;
										gi2.HELPPOS[MAX_IPOSWITCHES-1]=0;
										i--;
									}
								}
							}
						}
					}
					for(i=0;i<MAX_IPOSWITCHES;i++) {
						iH[i]=0;
					}
					dwOorL=0;
					iHM=0;
				}

				// When a non-spline object follows splines, the end tangent of the last spline is
				// set to the start direction of the new object. Its length is kept.
				if (iG != 5 && iG != 10 && iSt == -1) {//object per sentence complete
					if (iSpl > 0) {//wrap up last spline
						i=1;
						vT=gi.GetTangent(0);
						vT.Norm();
						gi2=null;
						while (i < _queue.Count && (gi2 == null || (gi2.MOVTYP!=5 && gi2.MOVTYP!=10))) {
							gi2=_queue[_queue.Count-1 - i];
							i++;
						}
						// Wrapping up needs a spline in the queue. If none is found, the decoder
						// ends with an error.
						if (gi2 == null || (gi2.MOVTYP!=5 && gi2.MOVTYP!=10)) {
							wErrorID=SMC_DEC_OUTQUEUE_RAN_EMPTY;
							return true;
						}
						gi2.TransfSplPH();
						vD.x=gi2.P4;
						vD.y=gi2.P8;
						if (gi2.MOVTYP == 10) vD.z=gi2.P12; else vD.z=0;
						v3D=vT;
						if (gi2.MOVTYP == 5) v3D.z=0;
						v3D.Norm();
						gi2.P4=v3D.x * vD.Length(); gi2.P8=v3D.y * vD.Length();
						if (gi2.MOVTYP == 10) gi2.P12=v3D.z * vD.Length();
						//transform P4,P8
						gi2.TransfSplHP();
						//recalculate length and position offset
						gi2.CalcLength();
						gi2.CalcDestPoint();
					}
					iSpl=0;
				}
				// vT is the end tangent of the last motion object. A following spline sequence
				// uses it as its incoming tangent.
				if (iSt != 0) {//tangent vector for spline initialize...
					b=true;
					i=0;
					while (b && _queue.Count > i ) {
						gi2=_queue[_queue.Count-1 - i];
						if (!gi2.IsAdministrative()) {//skip administrative objects
							b=false;
							vT=gi2.GetTangent(1);
							vT.Norm();
						}
						i++;
					}
				}
			} //bKeepGCode

			if (iJumptoLine >= 0) iLn=0;
			return false;
		}

		/// <summary>
		/// A positive value sets the acceleration, a negative value sets the deceleration, and zero
		/// clears both. The function returns false when the magnitude is below the minimum, after
		/// the value has been stored.
		/// </summary>
		private bool SMC_SetAddAxAccDecValue(uint byAddAxInArr, double fValue) {
			if (fValue > 0) {
				adAcc[byAddAxInArr]=fValue;
				if (fValue < g_fSMC_CNC_EPS_RELUCTANT) {
					return false;
				}
			}
			else if (fValue < 0) {
				adDec[byAddAxInArr]=-fValue;
				if (-fValue < g_fSMC_CNC_EPS_RELUCTANT) {
					return false;
				}
			}
			else {
				adAcc[byAddAxInArr]=0;
				adDec[byAddAxInArr]=0;
			}
			return true;
		}

		private void SMC_NewObject() {
			iObjNo++;
			gi.OBJ_NR=iObjNo;
			// SMC_NewObject copies all modal state into gi, and P is cleared. GetWord must not be
			// null here.
			gi.SOURCELINE_NR=GetWord._iSourceLine;
			gi.SENTENCE_NR=iSentenceNumber;
			gi.INTERN_MARK=(ushort)iMark;
			gi.INTERN_MARK2=wMark2;
			gi.START_POS.X=dXa;
			gi.DEST_POS.X=dX;
			gi.START_POS.Y=dYa;
			gi.DEST_POS.Y=dY;
			gi.START_POS.Z=dZa;
			gi.DEST_POS.Z=dZ;
			gi.START_POS.AA=dAa;
			gi.DEST_POS.AA=dA;
			gi.START_POS.BB=dBa;
			gi.DEST_POS.BB=dB;
			gi.START_POS.CC=dCa;
			gi.DEST_POS.CC=dC;
			gi.START_POS.A1=dPa;
			gi.DEST_POS.A1=dP;
			gi.START_POS.A2=dQa;
			gi.DEST_POS.A2=dQ;
			gi.START_POS.A3=dUa;
			gi.DEST_POS.A3=dU;
			gi.START_POS.A4=dVa;
			gi.DEST_POS.A4=dV;
			gi.START_POS.A5=dWa;
			gi.DEST_POS.A5=dW;
			gi.START_POS.AUXDATA=wAuxData;
			gi.DEST_POS.AUXDATA=wAuxData;
			gi.START_POS.SPROFILE=wSProfile;
			gi.DEST_POS.SPROFILE=wSProfile;
			gi.VEL_END=dF;
			gi.VEL_END_SAFE=0;
			gi.VEL=dF;
			gi.ACCEL=dAcc;
			gi.DECEL=dDec;
			// The additional-axis dynamics are copied into the object, so later changes to the
			// arrays do not alter queued objects.
			adF.CopyTo(gi.VELADDAX, 0);
			adAcc.CopyTo(gi.ACCADDAX, 0);
			adDec.CopyTo(gi.DECADDAX, 0);
			gi.TOOLRADIUS=dD;
			gi.LENGTH=0;
			for (int p = 0; p != gi.P.Length; p++) {
				gi.P[p]=0;
			}
			gi.MODE_3D=b3DMode;
			gi.vN=v3DN;
			gi.vX=v3DX;
			gi.vY=v3DY;
		}

		private readonly double[] adF = new double[8];//velocities of the additional axes
		private readonly double[] adAcc=new double[8];
		private readonly double[] adDec=new double[8];
		private readonly double[] dOo=new double[MAX_IPOSWITCHES];
		private readonly double[] dL=new double[MAX_IPOSWITCHES];
		private readonly int[] iH=new int[MAX_IPOSWITCHES];
		private readonly double[] adPeriodAddAx=new double[8];//periods (modulo values) of the additional axes

		public static readonly double g_fSMC_CNC_EPS_RELUCTANT = 0.0001;//zum Vergleichen von f,dAcc,dDec mit 0!
		public static readonly double g_fSMC_CNC_EPS = 0.000001;//zum Vergleichen von zwei Float-Werten

		/// <summary>Dekoder-Interne Markersetzung</summary>
		public static readonly ushort CNCGO_WR_OFF = 1;
		public static readonly ushort CNCGO_WR_LEFT = 2;//G41
		public static readonly ushort CNCGO_WR_RIGHT = 4;//G42
		public static readonly ushort CNCGO_SRP_OFF = 8;//G50
		public static readonly ushort CNCGO_SP_ON = 16;//G51
		public static readonly ushort CNCGO_RP_ON = 32;//G52
		public static readonly ushort CNCGO_AVL_OFF = 64;//G60
		public static readonly ushort CNCGO_AVL_ON = 128;//G61

		//spline tangent length coefficient
		public static readonly double KARD_SPL_LAMBDA = 1;

		public int CurrentLine => GetWord != null ? GetWord._iSourceLine : -1;
		public int CurrentColumn => GetWord != null ? GetWord._iColumnNumber : 0;
		public int CurrentWordLen => GetWord != null ? GetWord._iLength : 0;

		private enum ArcDir {
			CLW, CCLW
		}

		private Dictionary<string, double> _offlineVars;

		public DecoderState GetState() {
			return new DecoderState(
				b3DMode,
				iAR==0?GMode.Absolute:GMode.Relative,
				iIJAR==0?GMode.Absolute:GMode.Relative,
				NewPosInfo(dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO, 7),
				v3DX, v3DY, v3DN);
		}


		private static Vector3 V3(double x, double y, double z) {
			return new Vector3(x, y, z);
		}

		private int GetIValue() {
			if (GetWord.Type == GVType.VAREXP) {
				return ToInt(LookupVar(GetWord.VarExp));
			} else return GWord.GetIValue(GetWord);
		}

		private double GetDValue() {
			if (GetWord.Type == GVType.VAREXP) {
				return LookupVar(GetWord.VarExp);
			} else return GWord.GetDValue(GetWord);
		}

		private double LookupVar(string stVarExp) {
			// Variable names are matched in upper case, and an unknown name throws an exception.
			string norm = stVarExp.ToUpperInvariant();
			if (!_offlineVars.ContainsKey(norm)) {
				string not_found = string.Format(Strings.Dec_VarNotFound_1, norm);
				throw new Exception(not_found);
			} else return _offlineVars[norm];
		}

		private static int ToInt(double d) {
			// Values are rounded to the nearest integer, and anything outside the Int32 range
			// throws an exception.
			double r = Math.Round(d);
			if (r < Int32.MinValue || r > Int32.MaxValue) {
				throw new OverflowException(Strings.Dec_IntOverflow);
			} else
				return (int) r;
		}
	}
}
