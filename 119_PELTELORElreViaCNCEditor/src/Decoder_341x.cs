using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Klasse zum Dekodieren von G-Code.
	/// </summary>
    public class Decoder_341x : IDecoder
	{
		private int iLineNumberDecoded;				// N
		private int i, iL, iLn;						// Indices
		private double dX, dY, dZ, dA,dB, dC, dI, dJ, dR, dP, dQ;		
													// Koordinaten, I, J, K, Radius, Hilfsachsenkoordinaten 
		// send with SMC to NCDECOD
		private double dU, dV, dW;
		private double dF;							// Vorschub F
		private double dD;							// Fraeserradius D
		private double dAcc, dDec;					// Beschleunigung/Abbremsung
		private double[] adF = new double[8];		// Fuer Zusatzachsen: F-Wert der Bahn unterhalb der aktuellen TO-Ebene
		private double[] adAcc = new double[8];		// Fuer Zusatzachsen: Beschleunigung der Bahn unterhalb der aktuellen TO-Ebene
		private double[] adDec = new double[8];		// Fuer Zusatzachsen: Abbremsung der Bahn unterhalb der aktuellen TO-Ebene

		
		// Variables for the actual object values:
		private double dXa, dYa, dZa, dAa, dBa, dCa, dUa, dVa, dWa, dPa, dQa, dDa;		
										// the X-, Y- and Z-coordinate in the Start-point	
		private double dXaa, dYaa, dZaa;// X-, Y- and Z-coordinate of the start of an object
		private double dXO, dYO, dZO, dAO, dBO, dCO, dPO, dQO, dUO, dVO, dWO;		// The offsets for Coordinates 
	
		private double dK,				// K=Z-coordinate for circles, alternatively unit-vector in thread-direction
						// I, J for index-addressing
			dT;							// T=Angle for circles
		private int iG;					// Die geladene G-Funktion
		private int iSt,				// Status:	0 == no moving, beginning of moving,
										//			1 == line,
										//			2 and 3 == Kreis
										//			4 (==ELLIPSE) not implemented
										//			5 == Spline,
										//			6 == Hermite-Spline
										//			7 == Satellite,
										//			8 == BSPLINE
										//			9 == BEZIER,
										//			10 == 3DSPLINE
		iSpl,				// Number of Splines decoded
		iM,				// M-Command
		iAR,				// Abs-Mode/Rel-Mode
		iIJAR;			// Middle-Point / Absolute with respect to Abs-Modus

		private ushort wAuxData;		// This function is used for the HPOINT-Visualisation, to distinguish between axis-specific objects and others
		private ushort wSProfile;		// The 8 Stirnfraeser

		/// <summary>
		/// marks an object
		/// </summary>
		/// <remarks>
		/// bit 0: switching off observation of lag error
		/// bit 1: speed U to the left
		/// bit 2: speed U to the right
		/// bit 3: suppress start of rotating spindel
		/// bit 4: wait for rotating spindel
		/// bit 5: wait for constant speed
		/// bit 6: switching off average speed U
		/// bit 7: switching on average speed U
		/// </remarks>
		private int iMark;	

		private Vector3 vD;				// benutzt fuer Bahnmamipulation (bei Kruemmungsstetigkeit)
		private Vector3 vT;				// Tangentenrichtung im Endpunkt des letzten Splines im Queue 
		private Vector2 v;
		private Vector2 v2D;				// values of vector
		private bool bKeepGCode;			// Arg: keep G-Code to use it later
		private bool bCircLine;			// Arg: computation of g41/g42 paths

		private bool b3DMode;				// 3D-Mode
		private Vector3 v3DX, v3DY, v3DN, v3D, v2;	// Vectors of 3D-Mode
		
		private double dPhi1, dPhi2, dCircleAngle, dist;
		/// <summary>
		/// counter for objects
		/// </summary>
		private int iObjNo;			
	
		// store the words given
		private bool bA=false, bB=false, bC=false, bK=true, bT=false, bX=false, bY_=false, bZ=false,
			bU=false, bV=false, bW=false, bP=false, bQ=false;	
		private ulong dwOorL=0;			// Bit-Array of Lowercase-O/L-words
		private int iHM=-1;			// number of H-M auxiliary functions queued
		private bool bStepSuppress;		// single step suppression
		
		private bool b = false, bFirstObject = false, bObjectFound = false, bMLine = false;						
		private int j, k;
		private double d;
	
		private IGeoInfo gi;			// the Objekt to be queued/created
		private IGeoInfo gi2;			// helpobject (additional arc while g41/g42)	
		private GWord GetWord = null;
		
		private static PosInfo NewPosInfo(double x, double y, double z, double a,double b, double c, double a1, double a2, double a3, double a4, double a5
			, ushort usAuxData)
		{
			return new PosInfo (x, y, z, a, b, c, a1, a2, a3, a4, a5, 0.0, usAuxData);
		}

		private int iJumptoLine;	// Decoder springt zu dieser Zeile, -1 falls alles verarbeitet werden soll
		private short iImplVar;		// The implicitly defined variable
		private static readonly int MAX_IPOSWITCHES = 3;	//Maximum number of M-Functions in a line
		private double[] dOo = new double[MAX_IPOSWITCHES], 
			dL = new double[MAX_IPOSWITCHES];		// O-Word, L-Word
		private int[] iH = new int[MAX_IPOSWITCHES];		// Helpfkt.Nr.
		private int iAddedObjects;									
		private double dCompleteLength;								// Complete Length of an object /error distribution
		private bool bOverwriteVel, bOverwriteAcc, bOverwriteDec;	// overwrite Vel, Acc and Dec
		private double dFactor;										// To efficiently access the velocity, acceleration and deceleration factor
		private ushort wErrorID;

		private List<IGeoInfo> _queue;
		private List<GElem> _words;
		private List<GAttribute> _attribs;

		private Dictionary<string, double> _offlineVars;

		public Decoder_341x(List<IGeoInfo> queue, List<GAttribute> attribs, List<GElem> words, DecoderArgs args, bool bStepSuppression,
			Dictionary<string, double> offlineVars)
		{
			_queue = queue;
			_words = words;
			_attribs = attribs;
			v3DX = V3(1,0,0);
			v3DY = V3(0,1,0);
			v3DN = V3(0,0,1);
			v3D = V3(0,0,0);
			v2 = V3(0,0,0);

			iLineNumberDecoded = 0;
			iL = iLn = 0;
			dF = args.DefaultVel;
			dD = 0.0;
			dAcc = args.DefaultAcc;
			dDec = args.DefaultDec;
			adF[0] = args.DefaultVelFF;
			adAcc[0] = args.DefaultAccFF;
			adDec[0] = args.DefaultDecFF;
			// initialize axis parameters 4...8
			for (i = 1; i < 8; i++)
			{
				adF[i] = 0.0;
				adAcc[i] = 0.0;
				adDec[i] = 0.0;
			}
			dXa = dYa = dZa = dXaa = dYaa = 0.0;	// Anfangszustand
			dAa = dBa = dCa = 0.0;
			dUa = dVa = dWa = dPa = dQa = dDa = 0.0;	//x40
			for (i = 0; i < MAX_IPOSWITCHES; i++)
			{
				dOo[i] = 0.0;
				dL[i] = 0.0;
				iH[i] = 0;
			}
			
			iG = -1;
			iSt = 0;
			iSpl = 0;
			iM = 0;
			iAR = 0;			// Absolut
			iIJAR = 1;			// IJK-Defaultmodus
			wAuxData = 0;		// Axes
			wSProfile = 0;

			vT = V3(0, 0, 0);	// Der Tangentenwert am Ende des letzten Queue-Elements
			vD = V3(0, 0, 0);	// Hilfsvariable, benutzt fuer Bahnmamipulation (bei Kruemmungstetigkeit)
			v2D = new Vector2(0.0, 0.0);	// vectors for I1...IN
			v = new Vector2(0.0, 0.0);

			bKeepGCode = false;
			bCircLine = false;
			
			dPhi1 = 0.0;
			dPhi2 = 0.0;
			dist = 0.0;
			
			iObjNo = 0;
			bK = true;
			dwOorL = 0;

			iHM = -1;
			b = false;
			bFirstObject = bObjectFound = bMLine = false;
			j = k = 0;
			d = 0.0;
			iJumptoLine = -1;
			iImplVar = 1;
			iAddedObjects = 0;
			dCompleteLength = 0.0;
			bOverwriteVel = false;
			bOverwriteAcc = false;
			bOverwriteDec = false;
			dFactor = 0;

			gi = new GeoInfo();
			gi2 = null;

			GetWord = null;

			wErrorID = 0;
			
			// Init of 3D-specific variables
			v3DN.x = 0.0; v3DN.y = 0.0; v3DN.z = 1.0;
			b3DMode = false;

			dX = args.StartPos.X; dY = args.StartPos.Y; dZ = args.StartPos.Z;
			dA = args.StartPos.AA; dB = args.StartPos.BB; dC = args.StartPos.CC;
			dI = 0.0; dJ = 0.0; dK = 0.0; dR = 0.0;
			dP = args.StartPos.A1; dQ = args.StartPos.A2; dU = args.StartPos.A3; dV = args.StartPos.A4; dW = args.StartPos.A5;

			bStepSuppress = bStepSuppression;

			_offlineVars = offlineVars;
		}
		
		public ushort ErrorNumber
		{
			get {return wErrorID;}
		}

		public int CurrentLine
		{
			get {
				if(GetWord != null)
				{
					return GetWord._iSourceLine;
				}
				else
				{
					return -1;
				}
			}
		}

		public int CurrentColumn
		{
			get
			{
				if(GetWord != null)
				{
					return GetWord._iColumnNumber;
				}
				else
				{
					return 0;
				}
			}
		}

		public int CurrentWordLen
		{
			get
			{
				if(GetWord != null)
				{
					return GetWord._iLength;
				}
				else
				{
					return 0;
				}
			}
		}

		public static readonly ushort CNCGO_WR_OFF = 0x0001;
		public static readonly ushort CNCGO_WR_LEFT= 0x0002;				// Werkzeugradiuskompensation links
		public static readonly ushort CNCGO_WR_RIGHT=0x0004;				// Werkzeugradiuskompensation rechts
		public static readonly ushort CNCGO_SRP_OFF = 0x0008;
		public static readonly ushort CNCGO_SP_ON = 0x0010;				// Drehzahl wird gestartet, Anweisung abarbeiten, aber keine Bewegung erfaehrt
		public static readonly ushort CNCGO_RP_ON=0x0020;					// Warten bei Planzustand 
		public static readonly ushort CNCGO_AVL_OFF=0x0040;				// Schleppfehlerueberwachung aus
		public static readonly ushort CNCGO_AVL_ON=0x0080;				// Schleppfehlerueberwachung ein

		public static readonly double KARD_SPL_LAMBDA = 1;

		public static readonly double g_fSMC_CNC_EPS_RELUCTANT = 0.0001;// Reasonable limit for resolution of average velocity option
		public static readonly double g_fSMC_CNC_EPS = 0.000001;	// Diese Variable ist fuer Epsilon-Verarbeitung in NCDECOD
		//Errors:
		public static readonly ushort SMC_DEC_ACC_TOO_LITTLE = 1200;	// Beschleunigung zu klein fuer Zusatzachsenverfahrsatz
		public static readonly ushort SMC_DEC_RET_TOO_LITTLE = 1201;	// Abbremsung zu klein fuer Zusatzachsenverfahrsatz
		public static readonly ushort SMC_DEC_OUTQUEUE_RAN_EMPTY = 1202;	// SMC_CNCOutQueue ist beim Dekodieren von M-Cmd leer gelaufen
		public static readonly ushort SMC_DEC_JUMP_TO_UNKNOWN_LINE = 1203;			// Beim Jump wurde eine unbekannte Zeile verlangt
		public static readonly ushort SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED = 1205;
		public static readonly ushort SMC_CV_ACC_DEC_VEL_NONPOSITIVE = 1100		// Acc/Dec indicates non-positive Factor (==Missing F-Value)
			;
		private void CreateCircle ( Vector2 vA, Vector2 vD,		// Kreissegment von vA nach vD um den Winkel phi2
			double dP4, double dP5, ArcDir dir)					// dP4 ist Z-Wert des StartPkt, dP5 der Z-Wert des Endpkt
		{															// Bedeutung des Vorzeichens: clockwise

			// sign is -1 for a clockwise arc and +1 for a counter-clockwise arc. It sets which
			// side of the chord the centre lies on and the sign of the sweep.
			double sign = ( dir == ArcDir.CLW ? -1.0 : 1.0);
			
			double dLen = vD.Length ();

			// In R mode the centre lies on the bisector of the chord at distance R·sin(phi).
			// Example: a chord of 2 and R=1 gives phi=0, so the centre is the chord midpoint.
			if (dR > 0.0)	// if |EndPnt - StartPnt| < 2*dR
			{
				dPhi1 = Math.Acos (Math.Min (1.0, dLen / (2 * dR)));
				dI = vA.x + vD.x / 2 - sign * vD.y * Math.Sin (dPhi1) * dR / dLen;
				dJ = vA.y + vD.y / 2 + sign * vD.x * Math.Sin (dPhi1) * dR / dLen;
			}
			// dR is recomputed from the start point and the centre, so I/J arcs and R arcs leave
			// here in the same form.
			dPhi1 = MathU.fmod (Math.Atan2 (vA.y - dJ, vA.x - dI) / Math.PI * 180, 360);
			dR = Math.Sqrt (Math.Pow (vA.y - dJ, 2) + Math.Pow (vA.x - dI, 2));

			gi.MOVTYP = (short)(dir == ArcDir.CLW ? 2 : 3);	// CLOCKWISE=2, COUNTERCLOCKWISE=3
			gi.P1 = dI;						// Kreismittelpunkt
			gi.P2 = dJ;
			gi.P3 = dR;						// Radius
			gi.P4 = dP4;					// Z-Wert von Start
			gi.P5 = dP5;					// Z-Wert von Ende
			gi.T1 = dPhi1;
			d = gi.P5;
			
			// An explicit angle is split into one object per full 360 degrees plus a remainder. Z
			// rises evenly per degree. Example: 720 degrees with a Z of 4 gives two objects of 2.
			for(i = 1; i <= Math.Truncate(dCircleAngle / 360); i++)	// The 360degree parts
			{
				gi.P5 = d * 360 / dCircleAngle;				// Distribute the Z-value equally over the circle
				gi.T2 = sign * 360;
				gi.CalcLength();
				gi.CalcDestPoint();
				AddToQueue(gi);
				dCompleteLength += gi.LENGTH;						// add length of object to the whole length of the circle
				gi.P4 = dP4 + gi.P5 * i;
				gi.START_POS.Z = gi.P4;	 // Start
			}	

			Vector2 vandU = new Vector2 (vA.x, vA.y);	// Wenn * 360, dann bis 360, sonst zur berechneten Stelle
			vandU.Add ( vD);
			if (dCircleAngle > 0.0)						// But if its only the rest
			{
				dPhi2 = sign * MathU.fmod (dCircleAngle, 360);
				gi.P5 = d * sign * dPhi2 / dCircleAngle;		// Compute the Z-value
			}
			else	// Endwinkel
			{
				dPhi2 = MathU.fmod (Math.Atan2 (vandU.y - dJ, vandU.x - dI) / Math.PI * 180 - dPhi1, 360);
				if (dir == ArcDir.CLW) dPhi2 -= 360;
				// Equal start and end angles make a full circle.
				if (Math.Abs (dPhi2) < g_fSMC_CNC_EPS) dPhi2 = sign * 360.0;
			}
			gi.T2 = dPhi2;
			// No object is added for a zero remainder. Example: exactly 360 degrees gives only the
			// single full-turn object.
			if(dPhi2 != 0)
			{
				gi.CalcLength();
				if(dCircleAngle > 0)
				{
					gi.CalcDestPoint();
				}
				AddToQueue(gi);								// Add the last element of the circle
			
			}
			else
			{
				// The last full turn is then the last queued object, whose length the caller adds.
				dCompleteLength -= gi.LENGTH;
			}
			// With an explicit angle the end point follows from the geometry, so the decoded
			// position is set to the arc's end.
			if(dCircleAngle > 0)
			{
				dX = gi.DEST_POS.X;
				dY = gi.DEST_POS.Y;
				dZ = gi.DEST_POS.Z;
			}
		}
		
		private void AddToQueue(IGeoInfo gi)
		{
			// A clone is queued because gi is reused for the next object.
			_queue.Add(gi.Clone());
			
			List<GElem> words = new List<GElem>();
			// The attribute holds the words of the current line, from its start marker up to the
			// next one.
			for(int i = iL; i != iLn; ++i)
			{
				words.Add(_words[i]);
			}
			GAttribute attrib = new GAttribute(gi.SOURCELINE_NR,
			                                   iAR == 0 ? GMode.ABSOLUTE : GMode.INCREMENTAL,
			                                   iIJAR == 0 ? GMode.ABSOLUTE : GMode.INCREMENTAL,
			                                    				NewPosInfo( dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO,
			                                   		7),	// X, Y and Z axes
			                                   words);
			_attribs.Add(attrib);
			
			iAddedObjects++;
		}

		private static bool IsEndMarker(GElem gc)
		{
			GWord word = gc as GWord;
			
			return word != null && (word.Address == '*' || word.Address == 'N');
		}

		public bool CyclicAction ()
		{
			// init variables for this cycle
#region init_cycle
			// remember coordinates
			dXaa = dXa; dYaa = dYa; dZaa = dZa;
			dXa = dX; dYa = dY; dZa = dZ;
			dPa = dP; dQa = dQ; dUa = dU; dVa = dV; dWa = dW; dDa = dD;
			dAa = dA; dBa = dB; dCa = dC;			// save last encountered A, B and C Value
											
			// init cycle coordinates
			dI = dJ = dR = dK = dT = 0.0;	// Kreiskoordinaten nullsetzen
				
			// iHM counts the H words in this line and starts from 0.
			iHM = 0; dwOorL = 0;
#endregion
#region init_object

			dCompleteLength = 0.0;

			// word storage 
			bA = bB = bC = false;
			bK = bT = bX = bY_ =  bZ = false;
			bP = bQ = false;
			bU = bV = bW = false;

			for(i = 0; i < MAX_IPOSWITCHES; i++)
			{
				iH[i] = 0;
			}

			iAddedObjects = 0;
#endregion

			bKeepGCode = false;
			bMLine = false;
			
			// K defaults to the implicit variable for each line, so a missing K word uses that
			// value.
			dK = iImplVar;

			iL = iLn;
			// search for start of next line
			string stVarExp = null;
			bool bM = false;
			GetWord = null;
			while (iL != _words.Count && !IsEndMarker(_words[iL]))
				++iL;
			if (iL != _words.Count)
				GetWord = _words[iL] as GWord;

			// The end of the word list or a '*' word ends decoding. The last queued object gets
			// end velocity 0. A jump that is still pending here means the target line does not
			// exist.
			if(iL == _words.Count || GetWord.Address == '*')	// SMC_CNCDecCycle == false
			{
				// letzter Satz
				if (iJumptoLine >= 0)
				{
					wErrorID = SMC_DEC_JUMP_TO_UNKNOWN_LINE;//Es wurde ein jump auf eine nicht existierende Zeile verlangt
					return true;
				}
				if(_queue.Count > 0)
				{
					gi2 = _queue[_queue.Count - 1];
					
					gi2.VEL_END = 0;	// Zielgeschwindigkeit des letzten Elements ist 0
				}
				return true;
			}
#region find_next_line 
			// find the next line ...
			iLn = iL + 1;
			// .. and look for M-Instruction
			GWord word;
			while (iLn != _words.Count && !IsEndMarker(_words[iLn]))
			{
				word = _words[iLn] as GWord;
				if (word != null && word.Address == 'M')	// M in NEXT line
					bM = true;
				++iLn;
			}
			// so we've got all words of a line collected 

			// Note: we dont check anything, so it's no true G-Code-Decoding, 
			//		but it's a Decoding for Code which seems to be G-Code
			//		We only check the following Errors:
			//		-bei G2/G3	CIP und A/E nur in Ebene, EP-Z nicht in Ebene
			//		-bei G2/G3  Start- und Endwert I,J,Ls,fehlende Angabe Winkel Läge nicht identisch (bei I-Kreis)
			//		-bei G2/G3 I,J alle > 2^27
			//		-Errors in G3/G4: EP und PI fehlt
			//		-Error in G246: Angabe von Winkel kleiner 0 oder gößer 1080
			//		-keine Angabe Geschwindigkeit
			//		-Kruemmungsunstetigkeit
			//		-Werte fuer Beschl./Brems. muessen > 0 und klein genug sein.
			// Note: H-Functions will be queued. 
			//		Also the L- and O- values for H-functions
			//		Also the sentence number N
#endregion
			if(iJumptoLine >= 0)
			{
				// find the line to jump at
				if(GHelpers.ReadSentenceNumber(GetWord) != iJumptoLine)
				{
					return false;
				}
				iJumptoLine = -1;
			}
			// single step suppression
			if( GetIValue() < 0 && bStepSuppress )
			{
				return false;
			}
#region decode_words_of_line
			// Words are walked from the end of the line back to its N or '*' word. Handlers that
			// test a flag set by another word (bU in case A, bA in case U) therefore only see
			// words that come later in the line.
			i = iLn;
			do
			{
				// get next word
				do i--; while((GetWord = _words[i] as GWord) == null);
				switch (GetWord.Address)
				{
				case 'A':
					wAuxData |= 0x0008;
					wAuxData &= unchecked((ushort)~0x0100);
					// iAR is 0 in absolute mode and 1 in incremental mode. Absolute gives value +
					// offset, and incremental gives the previous position + value.
					dA = dA * iAR + GetDValue() + dAO * (1 - iAR);
					bA = true;
					bKeepGCode = true;
					// A U word later in the line was already decoded as an absolute target. This
					// subtracts the base again so that U holds the raw value once A is also given.
					if (bU)
						dU -= dUa * iAR + dUO * (1 - iAR);
					break;
				case 'B':
					wAuxData |= 0x0010;
					wAuxData &= unchecked((ushort)~0x0200);
					dB = dB * iAR + GetDValue() + dBO * (1 - iAR);
					bB = true;
					bKeepGCode = true;
					if (bV)
						dV -= dVa * iAR + dVO * (1 - iAR);
					break;
				case 'C':
					wAuxData |= 0x0020;
					wAuxData &= unchecked((ushort)~0x0400);
					dC = dC * iAR + GetDValue() + dCO * (1 - iAR);
					bC = true;
					bKeepGCode = true;
					if (bW)
						dW -= dWa * iAR + dWO * (1 - iAR);
					break;
				case 'D':
					dD = GetDValue();
					break;
				case 'E':
					if(GetDValue() > 0)
					{
						dAcc = GetDValue();
						if(dAcc < g_fSMC_CNC_EPS_RELUCTANT)
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
					}
					else
					{
						dDec = -GetDValue();
						if(dDec < g_fSMC_CNC_EPS_RELUCTANT)
						{
							wErrorID = SMC_DEC_RET_TOO_LITTLE;//Abbremsung zu gering
							return true;
						}
					}
					break;
				case 'F':
					dF = GetDValue();
					break;
				case 'G':
					switch (GetIValue())
					{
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
						iG = GetIValue ();
						bKeepGCode = true;
						break;
					case 15:// *** WPLANE XY
						b3DMode = false;
						v3DN.x = 0.0; v3DN.y = 0.0; v3DN.z = 1.0;
						v3DX.x = 1.0; v3DX.y = 0.0; v3DX.z = 0.0;
						v3DY.x = 0.0; v3DY.y = 1.0; v3DY.z = 0.0;
						bKeepGCode = false;
						break;
					case 16:	// *** WPLANE I, J, K
						b3DMode = true;
						v3DN.x = dI; v3DN.y = dJ; v3DN.z = dK;
						v3DN.Norm(); // Machine direction
						if (Math.Abs(v3DN.z) == 1.0)	// Machine JXZ
						{
							v3DX.x = 1.0; v3DX.y = 0.0; v3DX.z = 0.0;
							v3DY.x = 0.0; v3DY.y = v3DN.z; v3DY.z = 0.0;
						}
						else
						{
							v2.x = v3DN.y; v2.y = v3DN.x; v2.z = 0.0;
							// A normal with z 0 and |x| = |y| is parallel to that helper; its
							// perpendicular is taken instead.
							if (v3DN.z == 0.0 && Math.Abs(v3DN.x) == Math.Abs(v3DN.y)) v2.x = -v3DN.y;
							v2.Norm();
							v3DY = v3DN.CrossProd(v2);
							v3DY.Norm ();
							v3DX = v3DY.CrossProd(v3DN);
						}
						bKeepGCode = false;
						break;
					case 17:	// *** WPLANE JXY
						b3DMode = true;
						v3DN.x = 0.0; v3DN.y = 0.0; v3DN.z = 1.0;
						v3DX.x = 1.0; v3DX.y = 0.0; v3DX.z = 0.0;
						v3DY.x = 0.0; v3DY.y = 1.0; v3DY.z = 0.0;
						bKeepGCode = false;
						break;
					case 18:	// *** WPLANE JXZ
						b3DMode = true;
						v3DN.x = 0.0; v3DN.y = 1.0; v3DN.z = 0.0;
						v3DX.x = 0.0; v3DX.y = 0.0; v3DX.z = 1.0;
						v3DY.x = 1.0; v3DY.y = 0.0; v3DY.z = 0.0;
						bKeepGCode = false;
						break;
					case 19:	// *** WPLANE JYZ
						b3DMode = true;
						v3DN.x = 1.0; v3DN.y = 0.0; v3DN.z = 0.0;
						v3DX.x = 0.0; v3DX.y = 1.0; v3DX.z = 0.0;
						v3DY.x = 0.0; v3DY.y = 0.0; v3DY.z = 1.0;
						bKeepGCode = false;
						break;
					case 20:	// *** AC
						// The jump is taken only when exactly one H-function was counted, its L
						// flag is set and K is not zero. After the line is decoded, iLn is set to 0
						// to restart the scan at the beginning of the word list.
						if(iHM == 0)						// Only one H-Function
						{
							if((dwOorL & 0x00000001) == 0x00000001)			// Only without dwO and with K-Wert
							{
								if(dK != 0)
								{
									// iHM equals 0 here, so the target is the first L value.
									iJumptoLine = (int)dL[iHM];
								}
							}
						}
						bKeepGCode = false;
						break;
					case 36:	case 37:	/* SPECIAL DEFINE */
						bool bIncr = (GetIValue() == 36 ? false : true);
						if(stVarExp == null)
						{
							// G36 sets the implicit variable to round(D) and G37 adds round(D) to
							// it. D only carries the operand, so it is restored afterwards and the
							// tool radius stays unchanged.
							short siVal = (short)Math.Round(dD);
							iImplVar = bIncr ? (short)(iImplVar + siVal) : siVal;
						}
						else
						{
							throw new Exception(Strings.Dec_InvalidVariableG367);
						}
						dD = dDa;
						break;

					case 40: // *** WOF
						if(_queue.Count > 0)
						{
							gi2 = _queue[_queue.Count - 1];
							gi2.INTERN_MARK |= CNCGO_WR_OFF;	// Letztem Satz die Markierung verpassen, dass hier ausgeschaltet wird
						}
						iMark &= ~CNCGO_WR_LEFT;			// Kompensationsmodus aus
						iMark &= ~CNCGO_WR_RIGHT;
						break;
					case 41: // *** WOFPL
						iMark |= CNCGO_WR_LEFT;				// Kompensationsmodus links
						iMark &= ~CNCGO_WR_RIGHT;
						break;
					case 42: // *** WOFPR
						iMark |= CNCGO_WR_RIGHT;			// Kompensationsmodus rechts
						iMark &= ~CNCGO_WR_LEFT;
						break;

					case 50: // *** SOFF
						if(_queue.Count > 0)
						{
							gi2 = _queue[_queue.Count - 1];
							gi2.INTERN_MARK |= CNCGO_SRP_OFF;	// Letztem Satz die Markierung verpassen, dass hier ausgeschaltet wird
						}
						iMark &= ~CNCGO_SP_ON;				// Drehzahlmodus aus
						iMark &= ~CNCGO_RP_ON;
						break;
					case 51: // *** SOFFSP
						iMark |= CNCGO_SP_ON;				// Drehzahlmodus + Startbefehl machen aber SP nicht anfahren
						break;
					case 52: // *** SOFFRP
						iMark |= CNCGO_RP_ON;				// auf Beschleunigungsphase warten, Drehzahlmodus +Startbefehl
						break;

					case 53: // *** AMODE0
						dXO = dYO = dZO = dAO = dBO = dCO = dPO = dQO = dUO = dVO = dWO = 0;
						bKeepGCode = false;
						iG = 53;
						break;
					case 54:	// AMODE1	// *** AMODE1
						// AMODE1 moves the offset by the programmed value and keeps the current
						// position.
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
					case 55:	// AMODE2	// *** AMODE2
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
					case 56:	// AMODE3	// *** AMODE3
						// AMODE3 chooses the offset so that the current position maps to the
						// negated programmed value. Example: absolute mode, dXa=10, dXO=0, X=3
						// gives dXO = 10 - 3 = 7.
						if (bX) { dXO = dXa * (1 + iAR) - dX + dXO * (1-iAR); dX = dXa; }
						if (bY_) { dYO = dYa * (1 + iAR) - dY + dYO * (1-iAR); dY = dYa; }
						if (bZ) { dZO = dZa * (1 + iAR) - dZ + dZO * (1-iAR); dZ = dZa; }
						if (bA) { dAO = dAa * (1 + iAR) - dA + dAO * (1-iAR); dA = dAa; }
						if (bB) { dBO = dBa * (1 + iAR) - dB + dBO * (1-iAR); dB = dBa; }
						if (bC) { dCO = dCa * (1 + iAR) - dC + dCO * (1-iAR); dC = dCa; }
						if (bP) { dPO = dPa * (1 + iAR) - dP + dPO * (1-iAR); dP = dPa; }
						if (bQ) { dQO = dQa * (1 + iAR) - dQ + dQO * (1-iAR); dQ = dQa; }
						if (bU) { dUO = dUa * (1 + iAR) - dU + dUO * (1-iAR); dU = dUa; }
						if (bV) { dVO = dVa * (1 + iAR) - dV + dVO * (1-iAR); dV = dVa; }
						if (bW) { dWO = dWa * (1 + iAR) - dW + dWO * (1-iAR); dW = dWa; }
						iG = 56;
						bKeepGCode = false;
						break;
					
					case 60: // *** FLYMEASOF Ausschalten der Mittelwertbildung
						if(_queue.Count > 0)
						{
							gi2 = _queue[_queue.Count - 1];
							gi2.INTERN_MARK |= CNCGO_AVL_OFF;	// Letztem Satz die Markierung verpassen, dass hier ausgeschaltet wird
						}
						iMark &= ~CNCGO_AVL_ON;			// ---> Mittelwertbildung aus
						break;
					case 61: // *** FLYMEANSON Einschalten der Mittelwertbildung
						iMark |= CNCGO_AVL_ON;			// ---> Mittelwertbildung ein
						break;
					case 90:	// absolute coordinates
						iAR = 0;
						break;
					case 91:	// incremental coordinates
						iAR = 1;
						break;
					case 98:	// absolute middle point
						iIJAR = 0;
						break;
					case 99:	// incremental middle point
						iIJAR = 1;
						break;
					case 94: case 95:
					default:
						iG = GetIValue();
						break;
					}
					break;
			
				case 'H':
					// At most MAX_IPOSWITCHES H words are kept per line; further ones are ignored.
					// iHM is the slot index shared with the L and O words.
					if(iHM < MAX_IPOSWITCHES)
					{
						iH[iHM] = GetIValue();
						iHM++;
						bKeepGCode = true;
					}
					break;
				case 'I':
					dI = GetDValue();
					bKeepGCode = true;
					break;
				case 'J':
					dJ = GetDValue();
					bKeepGCode = true;
					break;
				case 'K':
					dK = GetDValue();
					bKeepGCode = true;
					bK = true;
					break;
				case 'L':
					if(iHM < MAX_IPOSWITCHES)
					{
						dL[iHM] = GetDValue();
						// L words come after their H word in the line but are decoded first, so
						// they fill the current slot before it advances.
						dwOorL |= (uint)(0x01 << iHM);
					}
					break;
				case 'M':
					iM = GetIValue();
					bMLine = true;
					bKeepGCode = false;	// IPO-Switches (M-words) of this line not queued
					break;
				case 'N':
					iLineNumberDecoded = GHelpers.ReadSentenceNumber(GetWord);
					break;
				case 'O':
					if (GetWord.Type == GVType.VAREXP)
					{
						stVarExp = GetWord.VarExp;
					}
					
					// An O word is only used as a switch fraction when no M word follows the line.
					if(!bM && iHM < MAX_IPOSWITCHES)
					{
						dOo[iHM] = GetDValue();
						dwOorL &= unchecked((ulong)~(0x01 << iHM));
					}
					break;
				
					case 'P':
						wAuxData |= 0x0040;
						dP = dP * iAR + GetDValue() + dPO * (1 - iAR);
						bP = true;
						bKeepGCode = true;
						break;

					case 'Q':
						wAuxData |= 0x0080;
						dQ = dQ * iAR + GetDValue() + dQO * (1 - iAR);
						bQ = true;
						bKeepGCode = true;
						break;
					
				case 'R':
					dR = GetDValue();
					bKeepGCode = true;
					break;
				case 'S': // *** S
					int iHelpS = GetIValue();
					if(iHelpS < 0)
					{
						// S-n clears profile bit n-1, S+n sets it, and S0 clears every bit.
						// Example: S3 sets bit 2 (value 4).
						wSProfile &= unchecked((ushort)~(1 << (-iHelpS - 1)));	// set sprofile to 0 at axis iHelps
					}
					else if(iHelpS > 0)
					{
						wSProfile |= (ushort)(1 << (iHelpS - 1));		// sprofile = 1 at axis iHelpS
					}
					else
					{
						wSProfile = 0;
						// S0 setts the profile to 0, a wrongly set P555 leds to automatic computation of this parameter
					}
					break;
				case 'T':
					dT = GetDValue();
					bT = true;
					bKeepGCode = true;
					break;
				case 'U':
					// U is decoded as its own axis only if A was not given; this also clears A's
					// AuxData bit. Otherwise U is stored as a raw value.
					if(!bA)	
					{
						wAuxData |= 0x0100;
						wAuxData &= unchecked((ushort)~0x0008);
						dU = dU * iAR + GetDValue() + dUO * (1 - iAR);
					}
					else
					{
						dU = GetDValue();	// egal ob A vorher angegeben oder nicht
					}
					bU = true;
					bKeepGCode = true;
					break;
				case 'V':
					if(!bB)	
					{
						wAuxData |= 0x0200;
						wAuxData &= unchecked((ushort)~0x0010);
						dV = dV * iAR + GetDValue() + dVO * (1 - iAR);
					}
					else
					{
						dV = GetDValue();	// egal ob B vorher angegeben oder nicht
					}
					bV = true;
					bKeepGCode = true;
					break;
				case 'W':
					if(!bC)					// wir nehmen erst den Eingang, setzen dann
					{
						wAuxData |= 0x0400;
						wAuxData &= unchecked((ushort)~0x0020);
						dW = dW * iAR + GetDValue() + dWO * (1 - iAR);
					}
					else
					{
						dW = GetDValue();	// egal ob C vorher angegeben oder nicht
					}
					bW = true;
					bKeepGCode = true;
					break;

				case 'X':
					wAuxData |= 0x0001;
					dX = dX * iAR + GetDValue() + dXO * (1 - iAR);
					bX = true;
					bKeepGCode = true;
					break;
				case 'Y':
					wAuxData |= 0x0002;
					dY = dY * iAR + GetDValue() + dYO * (1 - iAR);
					bY_ = true;
					bKeepGCode = true;
					break;
				case 'Z':
					wAuxData |= 0x0004;
					dZ = dZ * iAR + GetDValue() + dZO * (1 - iAR);
					bZ = true;
					bKeepGCode = true;
					break;
				
			// additional axes
				
				case 'Ñ':
					if(!SMC_SetAddAxAccDecValue(0, GetDValue()))
					{
						wErrorID = SMC_DEC_ACC_TOO_LITTLE;
						return true;
					}
					break;
				case 'Û':
					if(!SMC_SetAddAxAccDecValue(2, GetDValue()))
					{
						wErrorID = SMC_DEC_ACC_TOO_LITTLE;
						return true;
					}
					break;
				case 'Ü':
					if(!SMC_SetAddAxAccDecValue(3, GetDValue()))
					{
						wErrorID = SMC_DEC_ACC_TOO_LITTLE;
						return true;
					}
					break;
				case 'à':
					if(!SMC_SetAddAxAccDecValue(4, GetDValue()))
					{
						wErrorID = SMC_DEC_ACC_TOO_LITTLE;
						return true;
					}
					break;
				case 'á':
					if(!SMC_SetAddAxAccDecValue(5, GetDValue()))
					{
						wErrorID = SMC_DEC_ACC_TOO_LITTLE;
						return true;
					}
					break;
				case 'â':
					if(!SMC_SetAddAxAccDecValue(6, GetDValue()))
					{
						wErrorID = SMC_DEC_ACC_TOO_LITTLE;
						return true;
					}
					break;
				case 'å':
					if(!SMC_SetAddAxAccDecValue(1, GetDValue()))
					{
						wErrorID = SMC_DEC_ACC_TOO_LITTLE;
						return true;
					}
					break;
				case 'ë':
					adF[0] = GetDValue();
					break;
				case 'õ':
					adF[2] = GetDValue();
					break;
				case 'ö':
					adF[3] = GetDValue();
					break;
				case 'ú':
					adF[4] = GetDValue();
					break;
				case 'û':
					adF[5] = GetDValue();
					break;
				case 'ü':
					adF[6] = GetDValue();
					break;
				case 'ÿ':
					adF[1] = GetDValue();
					break;
				}
			} while(i > iL);
#endregion
			// Look if the middle point must get up
			if(bKeepGCode)
			{
				// With K or T present, a G4 line becomes a dwell switch object. T replaces K as
				// the dwell time.
				if(bK || bT) {// Middle-Point-Wert im aktuellen Satz
					if(iG == 4)				// Wenn G4...212
					{
						bMLine = true;
						iM = -1;
						if(bT)
						{
							dK = dT;
						}
					}
				}
				
				if(bKeepGCode && iG == 75)
				{
					bMLine = true;
					// -2 marks a G75 switch object and -1 marks a G4 dwell. Neither uses the
					// decoded M number.
					iM = -2;			// Auf keinen Fall den aktuell decodierten Befehl benutzen
				}
			}
			// create IPO-switch-object after performing of all switches
			if(bMLine)
			{
				SMC_NewObject();
				gi.MOVTYP = 120;
				gi.HELPID[0] = (short)iM;	// Anfang der H-Fuktionsliste
				gi.T1		 = dK;			// Dwell-Time von G4
				gi.T2		 = dL[0];		// BPrgBlock-# Index f. LOOP
				AddToQueue(gi);
			}
			// decode G-Commands
			else if(bKeepGCode)
			{
				if(iG == 2 || iG == 3)	// CW oder CCW??
				{
					if (b3DMode) wAuxData |= 0x0007;	// X, Y, Z, if 3D-Mode
					else wAuxData |= 0x0003;			// X, Y, if 2D-Mode
					bCircLine = false;

					if(dR > 0.0)						// CR-Kreise 
					{								
						if (b3DMode)
						{
							v3D.x = dX - dXa;
							v3D.y = dY - dYa;
							v3D.z = dZ - dZa;
							v.x = v3DX.ScalProd(v3D);
							v.y = v3DY.ScalProd(v3D);
						}
						else
						{					
							v.x = dX - dXa;
							v.y = dY - dYa;
						}
						d = v.Length(); // = distance
						dCircleAngle = 0; // two main-cases (g2/G3 CR vs g2/g3 CIP)
						dT = 0;
						// A chord longer than 2R (plus epsilon), or a zero chord, cannot be an
						// R-arc, so the move falls back to a line.
						if (d > 2 * dR + g_fSMC_CNC_EPS || d < g_fSMC_CNC_EPS)
							bCircLine = true;			// g41/g42-compensation
					}
					else
					{					
						if (iIJAR == 1) // CIP Relative	
						{	
							dI += dXa;
							dJ += dYa;
							if(b3DMode)
								dK += dZa;
						}
						else			// CIP Absolut
						{							
							dI += dXO;
							dJ += dYO;
							if(b3DMode)
								dK += dZO;
						}
						if((bK && (!b3DMode)) || bT) 
						{
							if(bT)
								dCircleAngle = dT;
							else
								dCircleAngle = dK;
							// Angles below 0.0001 degrees or above 1080 (three turns) are
							// rejected, and the move falls back to a line.
							if(dCircleAngle < g_fSMC_CNC_EPS_RELUCTANT|| dCircleAngle > 3 * 360)
							{
								bCircLine = true;			// g41/g42-compensation
							}
						}
						else
						{
							dCircleAngle = 0;
							// check if circle, if start- and endpoint not identical
							if(!b3DMode)
							{
								v.x = dXa - dI;			// Radius Anfangspunkt
								v.y = dYa - dJ;
								dPhi1 = v.Length();			// Norm
								v.x = dX - dI;			// Radius Endpunkt
								v.y = dY - dJ;
								dPhi2 = v.Length();			// Norm
							}
							else
							{
								v3D.x = dXa - dI;			// Radius Anfangspunkt
								v3D.y = dYa - dJ;
								v3D.z = dZa - dK;
								v.x = v3DX.ScalProd(v3D);
								v.y = v3DY.ScalProd(v3D);
								dPhi1 = v.Length();			// Norm
								v3D.x = dX - dI;			// Radius Endpunkt
								v3D.y = dY - dJ;
								v3D.z = dZ - dK;
								v.x = v3DX.ScalProd(v3D);
								v.y = v3DY.ScalProd(v3D);
								dPhi2 = v.Length();			// Norm
							}
							// A start radius and an end radius that differ by more than 0.0001
							// turn the arc into a line.
							if (Math.Abs(dPhi1 - dPhi2) > g_fSMC_CNC_EPS_RELUCTANT)
							{
								bCircLine = true;			// g41/g42-compensation
							}
						}

						if(b3DMode)
						{
							v3D.x = dI;
							v3D.y = dJ;
							v3D.z = dK;
							Matrix3 m = new Matrix3(v3DX, v3DY, v3DN);
							// The centre is expressed in the working-plane frame (dot products
							// with X, Y and N) so CreateCircle can work in 2D.
							m.Transpone();
							v2 = m.Times(v3D);
							dI = v2.x; dJ = v2.y; dK = v2.z;
						}
					}
					if(bCircLine)
					{
						iG = 1;
					}
				}
				
			//
			// create new object
			//
				SMC_NewObject();
				if(gi.MODE_3D)
				{
					// Splines, Hermite splines and B-splines are not supported in 3D mode, and
					// this stops decoding with an error.
					if(iG == 5 || iG == 6 || iG == 8 || iG == 9)
					{
						wErrorID = SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED;
						return true;
					}
				}
				switch(iG)
				{
#region rapid

				// MOVTYP 100 is a rapid move. The first additional-axis feed, acceleration and
				// deceleration, if positive, override velocity, acceleration and deceleration.
				case 0:		// v = MaxEilgang, a = 1, 100: über den Vollstop fahren
													// Dafuer muss die Queue leer sein!
					gi.MOVTYP = 100;		// Eil und Rapid
					// Compute Rapidfactor
					if(gi.VELADDAX[0] > 0)
						gi.VEL = gi.VELADDAX[0];
					// If no FF-value for rapid-traverse, it won't be limited here
					gi.VEL_END = gi.VEL;

					if(gi.ACCADDAX[0] > 0)
						gi.ACCEL = gi.ACCADDAX[0];

					if(gi.DECADDAX[0] > 0)
						gi.DECEL = gi.DECADDAX[0];
					gi.CalcLength();
					gi.CalcDestPoint();
					AddToQueue(gi);				// Ausgabe bis SMC_CV_Z_LEN_PRELOAD-2 getrennt, Rest als Farbbalken
					iSt = 0;
					iSpl = 0;
					iMark = 0;
					break;
#endregion
#region line
				case 1:			//23, v=F-Vorschub, a=b=1 //Linie
	
					gi.MOVTYP = 1;
					// A move with no XY travel is a point (102) or, in 2D, a pure Z move (101).
					if(dXa == dX && dYa == dY)
					{
						// Point
						if(dZa == dZ)
						{
							gi.MOVTYP = 102;
						}
						else
						{
							if(!b3DMode)
							{
								gi.MOVTYP = 101;
							}
						}
					}
					

					gi.CalcLength();
					gi.CalcDestPoint();
					AddToQueue(gi);
					iSt = -1;					// this is to switch off Start-Splines if move is finished
					iMark = 0;
					break;
#endregion
#region arc CW/CCW
				case 2: case 3:
					ArcDir dir = (iG == 2 ? ArcDir.CLW : ArcDir.CCLW);
					if (b3DMode)
					{
						Matrix3 m = (new Matrix3(v3DX,v3DY,v3DN)).Transpose ();
						Vector3 s = m.Times (dXa, dYa, dZa);
						Vector3 e = m.Times (dX - dXa, dY - dYa, dZ - dZa);
	
						CreateCircle (GeoHelpers.Proj2D( s), GeoHelpers.Proj2D (e), s.z, e.z, dir);
					}
					else
					{
						CreateCircle (new Vector2 (dXa, dYa), new Vector2 (dX - dXa, dY - dYa), dZa, dZ - dZa, dir);
					}
					iSt = -1;
					iMark = 0;
					break;
#endregion
				case 6:
					gi.MOVTYP = 5;		//  Hermitesplines Werden als Bezier angezeigt
					gi.P1 = 0;
					// The Hermite curve with middle point I,J is stored as polynomial coefficients
					// in P1..P8 and is shown as a type-5 spline with t in 0..1.
					gi.P2 = 2 * dXa + 2 * dX - 4 * dI;
					gi.P3 = 4 * dI - 3 * dXa - dX;
					gi.P4 = dXa;		// Anfang Spline
					gi.P5 = 0;		
					gi.P6 = 2 * dYa + 2 * dY - 4 * dJ;
					gi.P7 = 4 * dJ - 3 * dYa - dY;
					gi.P8 = dYa;		// Anfang Spline
					gi.T1 = 0; gi.T2 = 1;

					gi.CalcLength();
					gi.CalcDestPoint();
					AddToQueue(gi);
					iSt = -1;					// this is to switch off Start-Splines if move is finished
					iMark = 0;
					break;
				case 5: case 10:
					// A spline with no XY movement adds no object and ends the spline run. For G10
					// it is kept when only Z changes.
					if(dXa == dX && dYa == dY)
					{	// Jump over point-splines
						if (iG == 5 || dZa == dZ)
						{
							iSt = 0; iSpl = 0;
							break;
						}
					}

					b = true;
					bFirstObject = true;
					i = 0;

					gi.MOVTYP = 5;
					gi.T1 = 0.0; gi.T2 = 1.0;
					gi.P1 = dXa; gi.P5 = dYa; gi.P2 = dX; gi.P6 = dY;	// X (Start, End), Y
					if (iG == 10)
					{
						gi.MOVTYP = 10;
						gi.P9 = dZa; gi.P10 = dZ;
						gi.MODE_3D = true;
					}
					// find the tangent at the end of the preceeding element
					IGeoInfo prevSplineIGeoInfo = null;
					// Walks backwards past administrative objects to the most recent motion
					// object. If only administrative objects are queued, bFirstObject stays true
					// and the start tangent is not taken from the queue.
					while ( b && i < _queue.Count)
					{
						prevSplineIGeoInfo = _queue[_queue.Count - 1 - i];	// Search backwards!
						if (!prevSplineIGeoInfo.IsAdministrative())
						{
							bFirstObject = false;
							b = false;
						}
						i++;
					}
					
					Vector3 vA = V3(0.0, 0.0, 0.0), vE = V3(0.0, 0.0, 0.0);// Second Tangent of the line

					if(iSt > 0 && !bFirstObject && iG == prevSplineIGeoInfo.MOVTYP)
					{
						// Change tangent at the start for C1,C2 continuity
						Vector3 vS = V3(dX - dXaa, dY - dYaa, iG == 10 ? dZ - dZaa : 0.0);
						vA = vS.Normalized();
						// Adapt end of line before
	
						Vector3 vL = V3(dX - dXa, dY - dYa, iG == 10 ? dZ - dZa : 0.0);
							// also for C2 continuity
						vE = vL.Normalized();
						// Take C2
						prevSplineIGeoInfo.TransfSplPH();
						double distFromStart = V3(prevSplineIGeoInfo.P4, prevSplineIGeoInfo.P8, iG == 10 ? prevSplineIGeoInfo.P12 : 0.0).Length();
						prevSplineIGeoInfo.P4 = vA.x * distFromStart;	// aus den Tangentenrichtungen die Tangenten abschaetzen
						prevSplineIGeoInfo.P8 = vA.y * distFromStart;
						prevSplineIGeoInfo.P12 = vA.z * distFromStart;
						prevSplineIGeoInfo.TransfSplHP();
						prevSplineIGeoInfo.CalcLength();
						prevSplineIGeoInfo.CalcDestPoint();
						
					}
					else
					{
						iSpl = 0;	// start of splines
						vE = V3(dX - dXa, dY - dYa, iG == 10 ? dZ - dZa : 0.0);
						vE = vE.Normalized();
						if(iSt == 0)
						{
							vA = vE;
						}
						else
						{
							Vector3 vS = V3(vT.x, vT.y, iG == 10 ? vT.z : 0.0);
							vA = vS.Normalized();
						}
						if (vA.Length () == 0)
							vA = vE;
						iSt = 1;
					}
// Setzen der Ableitung am Endpunkt
					Vector3 tmpVector = V3(gi.P1 - gi.P2, gi.P5 - gi.P6, iG == 10 ? gi.P9 - gi.P10 : 0.0);
					// The tangent length is one third of the chord, scaled by KARD_SPL_LAMBDA.
					// Example: a chord of length 6 with lambda 1 gives start and end tangents of
					// length 2.
					double tmpDouble = tmpVector.Length() * KARD_SPL_LAMBDA / 3;
						// skalieren mit KARD_SPL_LAMBDA um automatisch die Naehrungsfaktoren anzugleichen -> C2 Stetigkeit
					vA *= tmpDouble;
					vE *= tmpDouble;
					gi.P3 = vA.x; gi.P7 = vA.y; gi.P11 = vA.z;
					gi.P4 = vE.x; gi.P8 = vE.y; gi.P12 = vE.z;
					
					gi.TransfSplHP ();
					gi.CalcLength();
					gi.CalcDestPoint();
					AddToQueue(gi);
					iSpl++;
					iMark = 0;
					break;
#region BezSpl CW/CCW, Spline
				case 8: case 9:	// BSplines
					gi.T1 = 1;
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

					gi.P1 = dI;	gi.P2 = dJ;
					gi.P7 = dK / 180 * Math.PI;	//Winkel im Bogenmaß!
					gi.P3 = Math.Cos(gi.P7); gi.P4 = Math.Sin(gi.P7);

					v.x = gi.START_POS.X - gi.P1;// abs. Endpunkt - abs. Mittelpunkt = relativer Endpunkt 
					v.y = gi.START_POS.Y - gi.P2;
					v2D.x = gi.DEST_POS.X - gi.P1;
					v2D.y = gi.DEST_POS.Y - gi.P2;
					v.Rotate(-gi.P7);
					v2D.Rotate(-gi.P7);// Ursprung: Kreismittelpunkt
					if(Math.Abs(Math.Abs(v.y) - Math.Abs(v2D.y)) < g_fSMC_CNC_EPS)
					{
						// Equal |y| at start and end with an R of at most 1 gives an ellipse whose
						// y half-axis is scaled by 1/R.
						if( Math.Pow(v.x, 2) + Math.Pow(v.y, 2) > 0 
							&& // non-zero Radius
							dR > 0 && dR <= 1 && 
							Math.Abs(Math.Abs(v.x) - Math.Abs(v2D.x)) < g_fSMC_CNC_EPS)
						// taking I, J, K, R as end point and Radius an ignore value of G2, can result in an 
						// elliptical object		
						{
							v.y = v.y / dR;		// vergroessen der Achsenabschnitte
							v2D.y = v2D.y / dR;
							gi.P8 = dR;
							gi.P5 = v.Length();
							gi.P6 = gi.P5 * gi.P8;
							gi.T1 = 0;
						}
					}
					else 		// lineare Gleichung des Abstandes der Spiegelachsen zum Kreismitterpunkt
					{			
						// The squared ratio of the half-axes comes from requiring that start and
						// end lie on the same ellipse. It is only used when the ratio is at least
						// 1.
						dist = (Math.Pow(v2D.x, 2) - Math.Pow(v.x, 2)) / (Math.Pow(v.y, 2) - Math.Pow(v2D.y, 2));
						if (dist >= 1)
						{
							dist = Math.Sqrt(dist);
							v.y = v.y * dist;
							v2D.y = v2D.y * dist;			
							gi.P8 = 1 / dist;			// Verhaeltnis der Halbachsenanteile
							gi.P5 = v.Length();
							gi.P6 = gi.P5 * gi.P8;
							gi.T1 = 0;							
						}
					}
					// T1 stays 1 when no ellipse fits, and the object becomes a line.
					if(gi.T1 == 0)
					{	
						gi.T1 = MathU.fmod (Math.Atan2(v.y, v.x) / Math.PI * 180, 360);
						dPhi2 = MathU.fmod (Math.Atan2 (v2D.y, v2D.x) / Math.PI * 180 - gi.T1, 360);// winkelwert
						// G8 runs clockwise, so its sweep is made negative. A sweep of zero means
						// a full turn.
						if(iG == 8) dPhi2 -= 360;
						if(Math.Abs(dPhi2) < g_fSMC_CNC_EPS) dPhi2 = 360;
						gi.T2 = dPhi2;
						gi.MOVTYP = (short)iG;
					}
					else 
					{
						gi.MOVTYP = 1;
					}

					gi.CalcLength();
					AddToQueue(gi);

					iSt = -1;	// this is to switch off Start-Splines if move is finished
					iMark = 0;
					break;


#endregion
#region return
				// A 92 object has zero length and starts at its destination.
				case 92:
					gi.MOVTYP = 100;		// Viereck und Satellit
					// von hier aus wird weitergefahren und im alten Takt dekodiert
					gi.START_POS = new PosInfo(gi.DEST_POS);
					gi.LENGTH = 0.0;			// Keine Bewegung
					gi.VEL = 1;					// gefordertes Teilstueck in elleps. Rueckfuehranordn.
					
					AddToQueue(gi);				// Ausgabe bis SMC_CV_Z_LEN_PRELOAD-2 getrennt, Rest als Farbbalken
					iSt = 0;
					iSpl = 0;
					iMark = 0;
					break;
#endregion return
					
#region circle g245
				case 4:
					break;
#endregion CIRC
#region satellite g 77 setsat man marke=49
				case 7:
					break;
#endregion Satellite
				}
				
				// All objects added for this line share the line's H-functions. Each object's
				// switch positions are expressed relative to its own share of the combined length.
				if(iAddedObjects > 0)
				{
					if(_queue.Count > 0)
					{
						gi2 = _queue[_queue.Count - 1];	// To look at its length. All objects together have the same length
											// Moreover also the commands out of the H-functions are stored in the queue within one structure)  
						if(gi2.MOVTYP == 102)
						{
							bOverwriteVel = true;
							bOverwriteAcc = true;
							bOverwriteDec = true;
							for(i = b3DMode ? 2 : 1; i <= 7; i++)
							{
								if(gi2.VELADDAX[i] > 0 || gi2.ACCADDAX[i] > 0 || gi2.DECADDAX[i] > 0)
								{
									switch(i)
									{
										case 1: d = Math.Abs(gi2.DEST_POS.Z - gi2.START_POS.Z); break;
										case 2: d = Math.Abs(gi2.DEST_POS.A1 - gi2.START_POS.A1); break;
										case 3: d = Math.Abs(gi2.DEST_POS.A2 - gi2.START_POS.A2); break;
										case 4: d = Math.Abs(gi2.DEST_POS.A3 - gi2.START_POS.A3); break;
										case 5: d = Math.Abs(gi2.DEST_POS.A4 - gi2.START_POS.A4); break;
										case 6: d = Math.Abs(gi2.DEST_POS.A5 - gi2.START_POS.A5); break;
										case 7: d = Math.Abs(gi2.DEST_POS.A6 - gi2.START_POS.A6); break;
									}
									if(d > g_fSMC_CNC_EPS)
									{
										dFactor = d / gi2.LENGTH;

										if(gi2.VELADDAX[i] > 0 && bOverwriteVel == true)
										{
											gi2.VEL = gi2.VELADDAX[i] / dFactor;
											if(gi2.VEL_END > 0)
											{
												gi2.VEL_END = gi2.VEL;
											}
											bOverwriteVel = false;
										}
										if(gi2.ACCADDAX[i] > 0 && bOverwriteAcc == true)
										{
											gi2.ACCEL = gi2.ACCADDAX[i] / dFactor;
											bOverwriteAcc = false;
										}
										if(gi2.DECADDAX[i] > 0 && bOverwriteDec == true)
										{
											gi2.DECEL = gi2.DECADDAX[i] / dFactor;
											bOverwriteDec = false;
										}
									}
								}
							}
						}
						dCompleteLength += gi2.LENGTH;

						// dPhi1 starts at 1 and walks backwards over the objects, so after
						// subtracting each object's length fraction it holds the fraction that
						// lies before that object. Example: objects of lengths 3 and 1 give dPhi1
						// = 0.25 for the last one and 0 for the first.
						dPhi1 = 1;
						for(j = 0; j < iAddedObjects; j++)
						{
							gi2 = _queue[_queue.Count - 1 - j];
							if(dCompleteLength > 0) dPhi2 = gi2.LENGTH / dCompleteLength;
							else dPhi2 = 1;

							dPhi1 -= dPhi2;	// Length of the remaining part of the object

							for(i = 0; i < MAX_IPOSWITCHES; i++)
							{
								if(iH[i] == 0)
								{
									gi2.HELPID[i] = 0;
								}
								else
								{
									gi2.HELPID[i] = (short)iH[i];
									// A set bit in dwOorL means the switch has an L word, which is
									// an absolute distance. A negative L counts back from the end.
									// Otherwise the O word is a fraction of the whole line.
									if((dwOorL & (ulong)(0x0001 << i)) > 0) // Look at L-Values first
									{
										// Treat L-value
										if(gi2.LENGTH > 0)
										{
											if(dL[i] >= 0)
											{
												// Example: L=5 on a 10-long line split into 4 + 6.
												// For the 6-long object (dPhi1 = 0.4) this gives (5
												// - 4) / 6, about 0.167.
												gi2.HELPPOS[i] = (dL[i] - dPhi1 * dCompleteLength) / gi2.LENGTH; 
																	// Look at the last object of a bunch of objects
											}
											else
											{
												gi2.HELPPOS[i] = (dCompleteLength + dL[i] - dPhi1 * dCompleteLength) / gi2.LENGTH;
											}
										}
										else	// If 0 Length : Division through 0
										{
											if(dL[i] >= 0)
											{
												gi2.HELPPOS[i] = dL[i] - dPhi1 * dCompleteLength; 
																	// Look at the last object of a bunch of objects
											}
											else
											{
												gi2.HELPPOS[i] = dCompleteLength + dL[i] - dPhi1 * dCompleteLength;
											}
										}
									}
									else
									{
										// Treat O-value
										if(dPhi2 > 0)
										{
											// Example: O=0.5, with this object covering 0.4..1.0
											// of the line (dPhi1 = 0.4, dPhi2 = 0.6), gives (0.5 -
											// 0.4) / 0.6, about 0.167.
											gi2.HELPPOS[i] = (dOo[i] - dPhi1) / dPhi2;
										}
										else // If 0 Length : Division through 0
										{
											gi2.HELPPOS[i] = dOo[i];
										}
									}
								}
							}

							// remove H-Values with pos < 0 and > 1
							for(i = 0; i < MAX_IPOSWITCHES; i++)
							{
								if(gi2.HELPID[i] != 0)
								{
									if(gi2.HELPPOS[i] < 0 || gi2.HELPPOS[i] > 1)
									{
										gi2.HELPID[i] = 0;
										gi2.HELPPOS[i] = 0;
										for(k = i + 1; k < MAX_IPOSWITCHES; k++)
										{
											gi2.HELPPOS[k-1] = gi2.HELPPOS[k];
											gi2.HELPID[k-1] = gi2.HELPID[k];
										}
										gi2.HELPID[MAX_IPOSWITCHES - 1] = 0;
										gi2.HELPPOS[MAX_IPOSWITCHES - 1] = 0;
										i--;
									}
								}
							}
						}
					}
					for(i = 0; i < MAX_IPOSWITCHES; i++)
					{
						iH[i] = 0;
					}
					dwOorL = 0;
					iHM = 0;
				}
				// When a non-spline move follows a spline run, the end tangent of the last queued
				// spline is turned to match the start tangent of the new object, so the transition
				// is tangential.
				if(iG != 5 && iG != 10 && iSt == -1) // before Arc Start-Splines must be completed
				{
					if(iSpl > 0) 
					{ // Case: SIRIUS_CNCDRW_START_SPLINES
						// Correct behaviour in huge circles and tangential transition of two segments
						i = 1;
						vT = gi.GetTangent(0);
						vT.Norm();
						gi2 = null;
						while(i < _queue.Count && (gi2 == null || 
						                           (gi2.MOVTYP != 5 && gi2.MOVTYP != 10)))
						{
							gi2 = _queue[_queue.Count - 1 - i];
							i++;
						}
						// No spline was found behind the current object although iSpl said one
						// exists, so decoding stops with an error.
						if(gi2 == null || (gi2.MOVTYP != 5 && gi2.MOVTYP != 10))
						{
							wErrorID = SMC_DEC_OUTQUEUE_RAN_EMPTY;
							return true;
						}
						gi2.TransfSplPH();
						vD.x = gi2.P4;
						vD.y = gi2.P8;
						if(gi2.MOVTYP == 10)
						{
							vD.z = gi2.P12;
						}
						else
						{
							vD.z = 0;
						}
						v3D = vT;
						if(gi2.MOVTYP == 5)
						{
							v3D.z = 0;
						}
						v3D.Norm();
						gi2.P4 = v3D.x * vD.Length();
						gi2.P8 = v3D.y * vD.Length();
						if(gi2.MOVTYP == 10)
						{
							gi2.P12 = v3D.z * vD.Length();
						}
						gi2.TransfSplHP ();
						gi2.CalcLength();
						gi2.CalcDestPoint();
					}
					iSpl = 0;
				}

				// vT always holds the end tangent of the last motion object in the queue. The next
				// spline run uses it as its start direction.
				if(iSt != 0)
				{
					b = true;
					i = 0;
					while(b && _queue.Count > i)
					{
						gi2 = _queue[_queue.Count - 1 - i];	// Search backwards!
						if(!gi2.IsAdministrative())
						{
							b = false;
							vT = gi2.GetTangent(1);
							vT.Norm();
						}
						i++;
					}
				}
			}
			if(iJumptoLine >= 0)
			{
				iLn = 0;
			}
			return false;
		}

		private bool SMC_SetAddAxAccDecValue(UInt32 byAddAxInArr, double fValue)
		{	// Additional axes
			// A positive value is an acceleration and a negative value is a deceleration. Both
			// must be at least 0.0001. A value of exactly 0 is stored as deceleration 0 and fails.
			if(fValue > 0)
			{
				adAcc[byAddAxInArr] = fValue;
				if(adAcc[byAddAxInArr] < g_fSMC_CNC_EPS_RELUCTANT)
				{
					return false;
				}
			}
			else
			{
				adDec[byAddAxInArr] = -fValue;
				if(adDec[byAddAxInArr] < g_fSMC_CNC_EPS_RELUCTANT)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Fills the reused gi from the current decoder state and clears its P parameters.
		/// </summary>
		private void SMC_NewObject()
		{
			iObjNo++;
			gi.OBJ_NR = iObjNo;
			// GetWord must be the line's start word here.
			gi.SOURCELINE_NR = GetWord._iSourceLine;
			gi.INTERN_MARK = (ushort)iMark;
			gi.START_POS.X = dXa;
			gi.DEST_POS.X = dX;	// --> zurueck von ELREVIA
			gi.START_POS.Y = dYa;
			gi.DEST_POS.Y = dY;	// --> zurueck von ELREVIA
			gi.START_POS.Z = dZa;
			gi.DEST_POS.Z = dZ;	// --> zurueck von ELREVIA
			gi.START_POS.AA = dAa;
			gi.DEST_POS.AA = dA;	// --> zurueck von ELREVIA
			gi.START_POS.BB = dBa;
			gi.DEST_POS.BB = dB;	// --> zurueck von ELREVIA
			gi.START_POS.CC = dCa;
			gi.DEST_POS.CC = dC;	// --> zurueck von ELREVIA
			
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

			gi.VEL_END = dF;
			gi.VEL = dF;
			gi.ACCEL = dAcc;
			gi.DECEL = dDec;

			adF.CopyTo(gi.VELADDAX, 0);
			adAcc.CopyTo(gi.ACCADDAX, 0);
			adDec.CopyTo(gi.DECADDAX, 0);

			gi.TOOLRADIUS = dD;
			gi.LENGTH = 0;

			for (int a = 0; a != gi.P.Length; ++a)
				gi.P[a] = 0.0;
			
			gi.MODE_3D = b3DMode;
			gi.vN = v3DN;
			gi.vX = v3DX;
			gi.vY = v3DY;
		}
		public DecoderState GetState ()
		{
			return new DecoderState(
			                        b3DMode,
			                        iAR == 0 ? GMode.ABSOLUTE : GMode.INCREMENTAL,
			                        iIJAR == 0 ? GMode.ABSOLUTE : GMode.INCREMENTAL,
			                        NewPosInfo( dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO,
			                                   7),	// X, Y and Z axes
			                        v3DX, v3DY, v3DN);
		}

		private static Vector3 V3(double x, double y, double z)
		{
			return new Vector3 (x, y, z);
		}
		
		private int GetIValue()
		{
			if(GetWord.Type == GVType.VAREXP)
			{
				return ToInt(LookupVar(GetWord.VarExp));
			}
			else
			{
				return GWord.GetIValue(GetWord);
			}
		}
		private double GetDValue()
		{
			if(GetWord.Type == GVType.VAREXP)
			{
				return LookupVar(GetWord.VarExp);
			}
			else
			{
				return GWord.GetDValue(GetWord);
			}
		}
		
		/// <summary>
		/// Names are matched upper-case. An unknown name throws an exception.
		/// </summary>
		private double LookupVar(string stVarExp)
		{
			// Look up the var
			string name = stVarExp.ToUpperInvariant();
			if(!_offlineVars.ContainsKey(name))
			{
				string message = string.Format(Strings.Dec_VarNotFound_1, name);
				throw new Exception(message);
			}
			
			// Get the value
			return _offlineVars[name];
		}

		/// <summary>
		/// Rounds to the nearest integer. A value outside the int range throws OverflowException.
		/// </summary>
		private static int ToInt(double d)
		{
			// this cast cuts off the decimal point, but the CO7 uses kaufmaennisches Runden
			double val = Math.Round(d);

			if(val < (double)int.MinValue || val > (double)int.MaxValue)
			{
				throw new OverflowException(Strings.Dec_IntOverflow);
			}

			return (int)val;
		}

#region members

		private enum ArcDir {CLW = 0, CCLW};
#endregion member

	}
}
