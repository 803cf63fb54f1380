using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.CNCEditor.Properties;

namespace PELTELOR.ElreVia.CNCEditor
{
  public class Decoder_355x : IDecoder
  {
    #region variables

    private int             iSentenceNumber;
    private int             i;
    private int             iL; //start word index
    private int             iLn; // stop word index
    private double          dX, dY, dZ, dA, dB, dC, dI, dJ, dR;
    private double[]          adF = new double[8];    //velocity for simple movements with additional axis
    private double[]          adAcc = new double[8];  //acceleration for simple movements with additional axis
    private double[]          adDec = new double[8];  //deceleration for simple movements with additional axis
    private double[]          adPeriodAddAx = new double[8]; //modulo period length for additional axis
    private double          dP, dQ, dU, dV, dW;
    private double          dK, dT;
    private double          dF, dD;             //dF=velocity: F-word, dD=tool-radius: D-word
    private double          dAcc, dDec;         //acceleration+deceleration: E-word
    private double          dXa, dYa, dZa, dXaa, dYaa, dZaa; //xyz-position at start of last block, xyz-position at start of last two blocks
    private double          dAa, dBa, dCa;                   //as above to axis ABC
    private double          dUa, dVa, dWa, dPa, dQa;         //as above to axis UVW, PQ
    private double          dDa;                             //as above to tool-radius
    private int             iG;                 //G-code: G-Word
    private int             iSt,iSpl;           //decode-mode: G-Code 0, 1, 2, 3, 5, 8,9,10 (=1), 6 (=5) und 4, 7 (=0)
    private int             iM;                 //message to plc
    private int             iAR;                //0=absolute dimensions(default), 1=relative dimensions
    private int             iIJAR;              //1=IJ relativ, 0=IJ absolut. IJ ist default relativ.
    private ushort          wAuxData;           //aux-flags, for defining additional axis
    private ushort          wSProfile;          //flags for additional axis using s profile
    private int             iMark;              //states at objects: CNCGO_WE_OFF, CNCGO_WE_LEFT, CNCGO_SP_ON...
    private ushort          wMark2;             //mark for axis reached position (for kinematic definition)
    private double          dXO, dYO, dZO, dAO,dBO,dCO; //displacements at cartesian and additional axises
    private double          dPO, dQO, dUO, dVO, dWO;
    private Vector3         vD;                 //directional vector
    private Vector3         vT;                 //tangential vector
    private Vector2         v,v2D;              //some vectors and positions
    private bool            bKeepGCode;         //at gcode/mcode-rows: write commands directly to current object. If they may write more than once to current object, set to false to force new object.
    private bool            bCircLine;          //the circle points are straight, no cirle could be calculated.
    private double          dPhi1, dPhi2;       //start phi, dest phi
    private double          dist;
    private int             iObjNo;             //number of current object
    private double[]        dOo = new double[MAX_IPOSWITCHES]; //positions for position switches OR M-codes
    private double[]        dL  = new double[MAX_IPOSWITCHES]; //distances for position switches OR M-codes
    private int[]           iH  = new int[MAX_IPOSWITCHES];    //IDs for position switches
    private bool            bA, bB, bC, bK, bT; //true, if word A, B, C, K or T appeared in current row
    private bool            bX, bY_, bZ, bU, bV, bW, bP, bQ; //true, if word X, Y, Z, U, V, W, P or Q appeared in current row
    private ulong           dwOorL;             //flag for motion switch mode: true = length value, false = position (length from 0)
    private int             iHM;                //current motion switch number
    private bool            b;                  //is set if spline mode 1 requires more info about adjacent objects.
    private bool            bFirstObject;       //true, if last section has been deleted, so that this object becomes the first object.
    private bool            bObjectFound;       //sometimes searching objects.
    private bool            bMLine;             //if mline, then use special mline dec mode for only one object per sentence
    private int             j,k;                //needed for increasing
    private double          d;                  //save value
    private int             iJumptoLine;        //"GOTO"-mode for sentence-jump
    private short           iImplVar;           //for G36/G37
    private int             iAddedObjects;      //number of added objects in current decoded sentence.
    private double          dCompleteLength;    //complete length of objects belonging to movement
    private bool            bOverwriteVel;      //flag that velocity always has to be overwritten in loop until no velocity value has to be overwritten.
    private bool            bOverwriteAcc;      //does what bOverwriteVel does, but for acceleration
    private bool            bOverwriteDec;      //does what bOverwriteVel does, but for deceleration
    private double          dFactor;            //factor for recalculating additional axis values
    private bool            b3DMode;            //defines, if coordinates are to be transformed into new system or not
    private Vector3         v3DX, v3DY, v3DN;   //new axis system: x-axis, y-axis, z-axis (=nenner in I J K section)
    private Vector3         v3D;                //positions in the new axis system
    private Vector3         v2;                 //just one more helper vector
    private double          dCircleAngle;       //circle angle from I J K or T (G2/G3/ Spline 5/10)
    private bool            bStepSuppress;      //sentences with negative number are skipped
    private bool            bLastObjectWasAdministrative; //last sentence only created an administrative object
    public static readonly ushort  CNCGO_WR_OFF =          0x0001; //Switch back to working setup (to be mentioned in sentences with movements)
    public static readonly ushort  CNCGO_WR_LEFT =         0x0002; //Switch to working setup left (clockwise ccw)
    public static readonly ushort  CNCGO_WR_RIGHT =        0x0004; //Switch to working setup right (counter-clockwise ccw)
    public static readonly ushort  CNCGO_SRP_OFF =         0x0008; //Switch back to search/return setup off (to be mentioned in sentences with movements)
    public static readonly ushort  CNCGO_SP_ON =           0x0010; //Switch to search setup and start search/return
    public static readonly ushort  CNCGO_RP_ON =           0x0020; //Switch to return setup and start return
    public static readonly ushort  CNCGO_AVL_OFF =         0x0040; //Switch back to standard travel velocity-overwrite
    public static readonly ushort  CNCGO_AVL_ON =          0x0080; //Switch to travel velocity-overwrite

    #endregion

    // Spline parameters
    public  static readonly double  KARD_SPL_LAMBDA = 1;
    private static readonly int     MAX_IPOSWITCHES = 3;

    public static readonly double g_fSMC_CNC_EPS_RELUCTANT = 0.0001;    //Epsilon, der von den Einschränkungen für MIN_MAX_TIMES erzwungen wird
    public static readonly double g_fSMC_CNC_EPS = 0.000001;

    //Error-codes, which can occur in CyclicAction
    public static readonly ushort SMC_DEC_ACC_TOO_LITTLE = 1200;    //Beschleunigungswert zu klein (< App.EPS_RELUCTANT)
    public static readonly ushort SMC_DEC_RET_TOO_LITTLE = 1201;    //Verzögerungswert zu klein (< App.EPS_RELUCTANT)
    public static readonly ushort SMC_DEC_OUTQUEUE_RAN_EMPTY = 1202;//Während eines Decodierdurchlaufs lief die Ausgabequeue leer
    public static readonly ushort SMC_DEC_JUMP_TO_UNKNOWN_LINE = 1203;//sprungziel unbekannt
    public static readonly ushort SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED = 1205;
    public static readonly ushort SMC_DEC_NEGATIVE_PERIOD = 1206;   //Negative Angabe einer Periodenlänge 
    public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_AU = 1207;   //Gleichzeitige Deklaration von hintransformierten und rücktransformierten Dimensionen
    public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_BV = 1208;   //sonst Endlosschleife im AL
    public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_CW = 1209;
    public static readonly ushort SMC_CV_ACC_DEC_VEL_NONPOSITIVE = 1100;


    // Constant to describe return directions.
    private enum ArcDir { CLW=0, CCLW=1 }

    #region in/out parameters and queue

    private GWord        GetWord;
    private IGeoInfo     gi, gi2;            // current CNC-object
    private ushort       wErrorID;
    private List<IGeoInfo> _queue;

    private static PosInfo NewPosInfo(double x, double y, double z, double a, double b, double c, double a1, double a2, double a3, double a4, double a5, ushort usAuxData)
    {
      return new PosInfo(x, y, z, a, b, c, a1, a2, a3, a4, a5, 0, usAuxData);
    }

    private List<GElem> _words;
    private List<GAttribute> _attribs;
    private Dictionary<string, double> _offlineVars;

    public Decoder_355x(List<IGeoInfo> queue, List<GAttribute> attribs, List<GElem> words, DecoderArgs args, bool bStepSuppression, 
      Dictionary<string, double> offlineVars)
    {
      _queue = queue;
      _words = words;
      _attribs = attribs;
      v3DX = V3(1, 0, 0);
      v3DY = V3(0, 1, 0);
      v3DN = V3(0, 0, 1);
      v3D = V3(0, 0, 0);
      v2 = V3(0, 0, 0);

      iSentenceNumber = 0;
      iL             = 0;          //sehr wichtig
      iLn            = 0;          //auch wichtig
      dF             = args.DefaultVel;
      dD             = 0;
      dAcc           = args.DefaultAcc;
      dDec           = args.DefaultDec;
      adF[0] = args.DefaultVelFF;
      adAcc[0] = args.DefaultAccFF;
      adDec[0] = args.DefaultDecFF;


      b3DMode        = args.Use3DMode;
      adPeriodAddAx[0] = 0;
      i = 1;
      while (i < 8) { adF[i] = adAcc[i] = adDec[i] = adPeriodAddAx[i] = 0; ++i; }
      dXa = dYa = dZa = dXaa = dYaa = 0;
      dAa = dBa = dCa = 0;
      dUa = dVa = dWa = dPa = dQa = dDa = 0;
      i = 0;
      while (i < MAX_IPOSWITCHES)
      {
        dOo[i] = 0;
        dL[i]  = 0;
        iH[i]  = 0;
        ++i;
      }

      iG             = -1;
      iSt            = 0;               // Startbeschleunigung: iSt=0
      iSpl           = 0;
      iM             = 0;
      iAR            = 0;               //0=absolute// Dimensions when Program starts     (G90)
      iIJAR          = 1;               // i,j,k sind default relativ: 1=Relativ, 0=Absolut
      wAuxData       = 0;
      wSProfile       = 0;
      vT             = V3(0, 0, 0);
      vD             = V3(0, 0, 0);
      v2D            = new Vector2(0, 0);
      v              = new Vector2(0, 0);
      bKeepGCode     = false;
      bCircLine      = false;
      dPhi1          = 0;
      dPhi2          = 0;
      dist           = 0;
      iObjNo         = 0;

      bK             = true;
      dwOorL         = 0;
      iHM            = -1;
      wMark2         = 0;
      
      b = false;
      bFirstObject = bObjectFound = bMLine = false;
      j=k=0;
      d = 0;
      iJumptoLine = -1;
      iImplVar = -1;

      iAddedObjects = 0;
      dCompleteLength = 0;
      bOverwriteVel = bOverwriteAcc = bOverwriteDec = false;
      dFactor = 0;

      gi             = new GeoInfo();
      gi2            = null; //2nd object for flushing buffer generation
      GetWord        = null; // Word read by Decoder
      wErrorID       = 0;   //no errors so far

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

      bStepSuppress = bStepSuppression;
      bLastObjectWasAdministrative = false;
      _offlineVars = offlineVars;
    }
    #endregion
    #region properties

    public ushort ErrorNumber
    {
      get { return wErrorID; }
    }

    public int CurrentLine
    {
      get { return GetWord != null ? GetWord._iSourceLine : -1; }
    }

    public int CurrentColumn
    {
      get { return GetWord != null ? GetWord._iColumnNumber : 0; }
    }

    public int CurrentWordLen
    {
      get { return GetWord != null ? GetWord._iLength : 0; }
    }

    #endregion

    #region structures
    /// <summary>
    /// This builds an arc from the start vA and the chord vD, using R or the centre (I,J), and
    /// queues it. A sweep T/K above 360° is split into one object per full turn plus a remainder.
    /// </summary>
    private void CreateCircle(Vector2 vA, Vector2 vD, double dP4, double dP5, ArcDir dir)
    {
      double a = (dir == ArcDir.CLW) ? -1 : 1;
      double length = vD.Length();
      Vector2 vM = new Vector2(0, 0);

      if (dR > 0)
      {
        // The half-angle at the centre comes from the chord and R. The value is clamped to 1 so a
        // chord slightly longer than 2R still gives a result.
        dPhi1 = Math.Acos(Math.Min(1.0, length / (2 * dR)));
        vM.x = vA.x + vD.x / 2 - a * vD.y * Math.Sin(dPhi1) * dR / length;
        vM.y = vA.y + vD.y / 2 + a * vD.x * Math.Sin(dPhi1) * dR / length;
      }
      else
      {
        // IJ current coords relative to vA
        Vector2 vI = new Vector2(dI, dJ);

        // auf welcher Länge liegt das gesuchte M denn? 
        Vector2 vMi = vA + 0.5 * vD;

        // das orthonormierte d
        Vector2 vNd = vD.Normalized();

        // l (vM)
        vM = vI + (vNd.ScalProd(vMi - vI)) * vNd;
      }

      dPhi1 = MathU.fmod(Math.Atan2(vA.y - vM.y, vA.x - vM.x) / Math.PI * 180.0, 360);
      dR = Math.Sqrt(Math.Pow(vA.y - vM.y, 2) + Math.Pow(vA.x - vM.x, 2));

      gi.MOVTYP   = (dir == ArcDir.CLW) ? (short)MoveType.CircleCLW : (short)MoveType.CircleCCLW;
      gi.P1 = vM.x;
      gi.P2 = vM.y;
      gi.P3 = dR;
      gi.P4 = dP4;
      gi.P5 = dP5;
      gi.T1 = dPhi1;

      // for more than one rotation: need to split up structure
      PosInfo cpOffset = null;
      if (dCircleAngle > 0) 
      {
        // This is the non-XY change for one full turn. Example: Z +30 over 720° gives +15 per
        // turn.
        cpOffset = (gi.DEST_POS - gi.START_POS)*(360.0/dCircleAngle);
        cpOffset.X = cpOffset.Y = 0;
      }
      PosInfo pStart = new PosInfo(gi.START_POS);
      PosInfo pDest = gi.DEST_POS;
      double circlelength = dR * dCircleAngle / 180 * Math.PI;
      d = gi.P5;
      int iRevolutions = (int)Math.Truncate(dCircleAngle / 360);
      for (i = 1; i <= iRevolutions; ++ i)
      {
          gi.P5 = d * 360 / dCircleAngle;
          gi.T2 = a * 360;
          gi.DEST_POS = gi.START_POS + cpOffset;
          gi.CalcLength();
          gi.CalcDestPoint();
          if (((pStart.AUXDATA | pDest.AUXDATA) & PosInfo.PosInfoAuxData.ADAXIS_A) != 0)
          {
            gi.START_POS.A3 = GeoHelpers.GetOrientationAxisVel((i-1)*360 / dCircleAngle, pStart.AA, pDest.AA, pStart.A3 * circlelength, pDest.A3 * circlelength) / circlelength;
            gi.DEST_POS.A3 = GeoHelpers.GetOrientationAxisVel(i * 360 / dCircleAngle, pStart.AA, pDest.AA, pStart.A3 * circlelength, pDest.A3 * circlelength) / circlelength;
          }
          if (((pStart.AUXDATA | pDest.AUXDATA) & PosInfo.PosInfoAuxData.ADAXIS_B) != 0)
          {
            gi.START_POS.A4 = GeoHelpers.GetOrientationAxisVel((i - 1) * 360 / dCircleAngle, pStart.BB, pDest.BB, pStart.A4 * circlelength, pDest.A4 * circlelength) / circlelength;
            gi.DEST_POS.A4 = GeoHelpers.GetOrientationAxisVel(i * 360 / dCircleAngle, pStart.BB, pDest.BB, pStart.A4 * circlelength, pDest.A4 * circlelength) / circlelength;
          }
          if (((pStart.AUXDATA | pDest.AUXDATA) & PosInfo.PosInfoAuxData.ADAXIS_C) != 0)
          {
            gi.START_POS.A5 = GeoHelpers.GetOrientationAxisVel((i - 1) * 360 / dCircleAngle, pStart.CC, pDest.CC, pStart.A5 * circlelength, pDest.A5 * circlelength) / circlelength;
            gi.DEST_POS.A5 = GeoHelpers.GetOrientationAxisVel(i * 360 / dCircleAngle, pStart.CC, pDest.CC, pStart.A5 * circlelength, pDest.A5 * circlelength) / circlelength;
          }

          AddToQueue(gi);
          dCompleteLength += gi.LENGTH;
          gi.P4 += gi.P5;
          gi.START_POS = gi.DEST_POS;
      }

      Vector2 vE = new Vector2(vA.x, vA.y);
      vE.Add(vD);

      if (dCircleAngle > 0) 
      {
        gi.DEST_POS = new PosInfo(gi.DEST_POS.X, gi.DEST_POS.Y, dZ, dA, dB, dC, dP, dQ, dU, dV, dW, gi.DEST_POS.A6, gi.DEST_POS.AUXDATA);
        // The remainder sweep after the full turns. Example: 450° gives 90°.
        dPhi2 = a * MathU.fmod(dCircleAngle, 360);
        gi.P5 = d * a * dPhi2 / dCircleAngle;
      }
      else
      {
        dPhi2 = MathU.fmod(Math.Atan2(vE.y - vM.y, vE.x - vM.x) / Math.PI * 180.0 - dPhi1, 360);
        if (dir == ArcDir.CLW)
          dPhi2 -= 360;
        // A start equal to the end gives a full circle, not a zero arc.
        if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS)
          dPhi2 = a * 360.0;
      }
      gi.T2 = dPhi2;
      if (dPhi2 != 0)
      {
        gi.CalcLength();
        if (dCircleAngle > 0) 
        {
          gi.CalcDestPoint();
          dCompleteLength += gi.LENGTH;
        }
        AddToQueue(gi);
      }

      if (dCircleAngle > 0) {
        dX = gi.DEST_POS.X;
        dY = gi.DEST_POS.Y;
        dZ = gi.DEST_POS.Z;
      }

      // gi is reset to a copy of the first object queued for this sentence, which is the one the
      // later checks read.
      gi = (_queue[_queue.Count - iAddedObjects]).Clone();
    }
    #endregion

    #region helper functions
    private void AddToQueue(IGeoInfo gi)
    {
      // A clone is queued, so changes to gi afterwards do not affect queued objects. The source
      // words of the sentence are kept with each object.
      _queue.Add(gi.Clone());
      List<GElem> gcs = new List<GElem>();
      for(int i = iL; i != iLn; ++i) {
        gcs.Add(_words[i]);
      }
      /* calculate and write part program coordinates */
      GAttribute attr = new GAttribute(gi.SOURCELINE_NR, iAR == 0 ? GMode.G90 : GMode.G91, iIJAR == 0 ? GMode.G90 : GMode.G91,  
        NewPosInfo(dXO,dYO,dZO, 0,0,0, dPO,dQO,dUO,dVO,dWO, (ushort)(PosInfo.PosInfoAuxData.PP | PosInfo.PosInfoAuxData.AXES)), 
        gcs);
      _attribs.Add(attr);
      iAddedObjects++;
    }

    static bool IsEndMarker(GElem gc)
    {
      GWord word = gc as GWord;
      return word != null && (word.Address == '*' || word.Address == 'N');
    }
    
    
    /// <summary>
    /// Bestimmt wieviel Bewegung sich durch den nächsten NC-Satz für eine Position der Zusatzachse ergibt, indem auf dem
    /// letzten Wert für die Position der neue G-Code-Wert aufgesetzt zurückgegeben wird.
    /// <br>D.h. vom letzten Wert der Position zum folgenden wird nur die kumulative Fahrstrecke der Zusatzachsen betrachtet.
    /// Walzenabweichungen, welche durch Änderungen der äquivalenten Geschwindigkeit entstehen, werden mit dieser Methode
    /// also nicht erfaßt.</br>
    /// </summary>
    /// <remarks>
    /// Wird eine Modulo-Länge angegeben, so wird entweder in der bisherigen Modulo-Domäne relativ weitergefahren oder
    /// es wird der Umweg gewählt, das durch den Modulobereich geschnitten wird. Im Absolutmodus sind damit auch negative Werte
    /// zulässig.
    /// Einschränkung für nicht ruckbegrenzten Fall: Es sollte eine G0-Zeile folgen, die den Überschwingsanteil ausgleicht.
    /// </remarks>
    /// <param name="dLastValue">Letzter Positionswert, d.h. beim G-Code-Decodieren berechneter Wert</param>
    /// <param name="dOffset">Offset, der bei AXS (G128) auf die Position aufgeschlagen wird</param>
    /// <param name="dModulo">Modulo-Länge der Zusatzachse</param>
    /// <returns>
    /// Mit den durch den aktuellen Satz angegebenen Werten berechneter Positionswert
    /// </returns>
    private double SMC_CalcSetPosAddAxis(double dLastValue, double dOffset, double dModulo)
    {
      // With iAR as 0 or 1 the formula picks one mode without branching. Absolute (0) gives value
      // + offset, and relative (1) gives last position + value. Example: last 10, word 5, offset 2
      // gives 7 absolute and 15 relative.
      double value = dLastValue * iAR + GetDValue() + dOffset * (1 - iAR);
      // Modulo wrapping applies only in absolute mode with a positive period. The move takes the
      // shorter way around the period.
      if (dModulo > 0 && iAR == 0)
      {
        // Example: period 360, last 350, target 10 gives diff fmod(-340, 360). That is 20 if fmod
        // maps into 0..360, so the result is 370, which keeps the axis moving forward rather than
        // going back 340.
        double diff = MathU.fmod(value - dLastValue, dModulo);
        // A difference above half a period is turned into the negative way round, so the step
        // always lies within one half period of the last value.
        if (diff > dModulo / 2)
          diff -= dModulo;
        return diff + dLastValue;
      }
      else
        return value;
    }


    public bool CyclicAction()
    {
      /* Remember last X,Y and Z. */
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

      dI = dJ = dR = dK = dT = 0;
      iHM = 0;
      dwOorL = 0;
      dCompleteLength = 0;

      bA = bB = bC = bK = bT = false;
      bX = bY_ = bZ = bP = bQ = bU = bV = bW = false;

      for(i=0;i<MAX_IPOSWITCHES;++i) iH[i] = 0;
      iAddedObjects = 0;
      
      bKeepGCode = false;
      bMLine = false;
      
      // The next sentence starts where the previous scan stopped. iLn is 0 after construction, or
      // after a G20 jump, so in those cases the search restarts from the first word.
      iL = iLn; // letzter Wert steht für Start des 


      string varNr = null;
      bool bOVarApp = false;

      GetWord = null;
      // A sentence begins at an 'N' word or at the end marker '*'. Anything before the first such
      // word is skipped.
      while (iL != _words.Count && !IsEndMarker(_words[iL]))
        ++iL;
      
      if (iL != _words.Count)
        GetWord = _words[iL] as GWord;
       
      // Reaching the end of the words or '*' ends decoding. Returning true signals that the caller
      // has to stop.
      if (iL == _words.Count || GetWord.Address == '*')
      {
        /* Wenn iJumptoLine > -1, wurde nicht gefunden. Fehler erzeugen. */
        if (iJumptoLine >= 0)
        {
          wErrorID = SMC_DEC_JUMP_TO_UNKNOWN_LINE;
          return true;
        }
        /* letztes Element der Syntax: stelle sicher dass wenigstens ein Element in der Queue ist */
        if (_queue.Count > 0)
        {
          gi2 = _queue[_queue.Count - 1];
          gi2.VEL_END = 0;
        }
        return true;
      }
      else
        iLn = iL + 1;

      // This collects the words of the sentence up to the next marker. An M word anywhere in the
      // sentence makes O words count as M-code data instead of switch positions.
      while (iLn != _words.Count && !IsEndMarker(_words[iLn]))
      {
        GWord word = _words[iLn] as GWord;
        if (word != null && word.Address == 'M')
          bOVarApp = true;
        iLn++;
      }


      // While a G20 jump is pending, every sentence is skipped until its number matches. Returning
      // false lets the caller continue with the next sentence.
      if (iJumptoLine >= 0)
      {
        if (GHelpers.ReadSentenceNumber(GetWord) != iJumptoLine)
          return false;
        iJumptoLine = -1; //gefunden.
      }

      // 2. Suppress Mode nachsehen ?
      if ((GetIValue() < 0) && bStepSuppress)
      {
        return false;
      }

      // Words of the sentence are scanned from last to first, so a word sees only what words to
      // its right have already set. For example, A sees bU from a U placed after it, and G54 to
      // G56 see the X..W flags and values of the same sentence.
      i = iLn;
      while (i > iL)
      {
        --i;
        GetWord = _words[i] as GWord;
        if (GetWord == null) continue;
        
        bool bSign;
        short tIntVar;

        switch (GetWord.Address)
        {

          case 'A' :	
            wAuxData |= PosInfo.PosInfoAuxData.ADAXIS_A;
            // A and U share one slot, so the A flag and the U flag exclude each other. The same
            // holds for B/V and C/W.
            wAuxData &= unchecked((ushort)~PosInfo.PosInfoAuxData.ADAXIS_U);
            dA = SMC_CalcSetPosAddAxis(dA, dAO, adPeriodAddAx[0]);
            bA = true;
            bKeepGCode = true;

            // Because of the reverse scan, U was already turned into a position. When A is also
            // present, that conversion is undone so that dU holds the raw word value, like the
            // U-after-A branch below.
            if (bU) dU = dU - dUa * iAR - dUO * (1 - iAR);
            break;

          case 'B' :
            wAuxData |= PosInfo.PosInfoAuxData.ADAXIS_B;
            wAuxData &= unchecked((ushort)~PosInfo.PosInfoAuxData.ADAXIS_V);
            dB = SMC_CalcSetPosAddAxis(dB, dBO, adPeriodAddAx[1]);
            bB = true;
            bKeepGCode = true;

            if (bV) dV = dV - dVa * iAR - dVO * (1 - iAR);
            break;

          case 'C' :
            wAuxData |= PosInfo.PosInfoAuxData.ADAXIS_C;
            wAuxData &= unchecked((ushort)~PosInfo.PosInfoAuxData.ADAXIS_W);
            dC = SMC_CalcSetPosAddAxis(dC, dCO, adPeriodAddAx[2]);
            bC = true;
            bKeepGCode = true;

            if (bW) dW = dW - dWa * iAR - dWO * (1 - iAR);
            break;


          case 'D' :   	//D-Word ist Werkzeugradius
            dD = GetDValue();
            break;

          case 'E' :   //E-Word ist Beschleunigungsanforderung. Go on like before.
            // The sign of E selects the value. Positive sets acceleration and negative sets
            // deceleration. Zero takes the else branch and fails the deceleration check.
            if(GetDValue() > 0)
            {
              dAcc=GetDValue();
              if(dAcc < g_fSMC_CNC_EPS_RELUCTANT)
              {
                wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                return(true);
              }
            }
            else
            {
              dDec=-GetDValue();
              if(dDec < g_fSMC_CNC_EPS_RELUCTANT)
              {
                wErrorID = SMC_DEC_RET_TOO_LITTLE;
                return(true);
              }
            }
            break;


          case 'F':	//F-Wort gibt Geschwindigkeit vor. Das wird im Moment nur noch in "Geschwindigkeitsdefinitiver Bewegung" (G01, G02, G03, G8, G9, G5, G10) gesetzt
            dF = GetDValue();
            break;

          case 'G' :   // G-Word
            switch (GetIValue())
            {
              // Pfadbefehle   
              case  0 : 
              case  1 : 
              case  2 : 
              case  3 :  
              case  5 :  
              case  6 :  
              case  8 :  
              case  9 :
              case 10 :
              case 75 :
              case 92 :   bKeepGCode = true;
                          break;

              // Ebene xy
              case 15 :   b3DMode = false;
                          v3DN.x = 0;
                          v3DN.y = 0;
                          v3DN.z = 1;
                          v3DX.x = 1;
                          v3DX.y = 0;
                          v3DX.z = 0;
                          v3DY.x = 0;
                          v3DY.y = 1;
                          v3DY.z = 0;
                          bKeepGCode = false;
                          break;

              // neue Ebene
              case 16 :   
                          b3DMode = true;
                          // I, J and K come from words to the right of G16 in the same sentence,
                          // because of the reverse scan. The normal is taken as given, without
                          // adding any offset.
                          v3DN.x = dI; // i,j,k: immer absolut
                          v3DN.y = dJ;
                          v3DN.z = dK;
                          v3DN = MathU.NormalizedA(v3DN);
                          Matrix3 arbaxis = MathU.ArbitraryAxis(v3DN);

                          v3DX = MathU.Col(arbaxis, 0);
                          v3DY = MathU.Col(arbaxis, 1);	
                          bKeepGCode = false;
                          break;

              // xy-Ebene
              case 17 :   
                          b3DMode = true;
                          v3DN.x = 0;
                          v3DN.y = 0;
                          v3DN.z = 1;
                          v3DX.x = 1;
                          v3DX.y = 0;
                          v3DX.z = 0;
                          v3DY.x = 0;
                          v3DY.y = 1;
                          v3DY.z = 0;
                          bKeepGCode = false;
                          break;
              
              // zx-Ebene
              case 18 :   
                          b3DMode = true;
                          v3DN.x = 0;
                          v3DN.y = 1;
                          v3DN.z = 0;
                          v3DX.x = 0;
                          v3DX.y = 0;
                          v3DX.z = 1;
                          v3DY.x = 1;
                          v3DY.y = 0;
                          v3DY.z = 0;
                          bKeepGCode = false;
                          break;
              
              // yz-Ebene
              case 19 :   
                          b3DMode = true;
                          v3DN.x = 1;
                          v3DN.y = 0;
                          v3DN.z = 0;
                          v3DX.x = 0;
                          v3DX.y = 1;
                          v3DX.z = 0;
                          v3DY.x = 0;
                          v3DY.y = 0;
                          v3DY.z = 1;
                          bKeepGCode = false;
                          break;
              
              // Goto
              case 20:
                          // G20 jumps only if the first switch slot holds an L value (bit 0 of
                          // dwOorL). The condition is K nonzero, or the G36/G37 variable when no K
                          // was given.
                          if (iHM==0 && ((dwOorL & 0x0001) == (ulong)1))
                          {
                            if((bK && dK != 0) ||  (!bK && iImplVar != 0))
                            {
                              // Resetting iLn at the end of the cycle makes the next call search
                              // again from the first word for the target sentence.
                              iJumptoLine =  (int)dL[iHM];
                            }
                          }
                          bKeepGCode = false;
                          break;


              // Variable setzen mit dem in D angegebenen Wert
              case 36 : 
              // G36 sets the implicit variable to round(D). G37 adds round(D) to it. Both restore
              // D to its value from the previous sentence, so D here does not change the tool
              // radius.
              case 37 :   bSign = (GetIValue() == 36) ? false : true; 
                          if (null == varNr)
                          {
                            tIntVar = (short)Math.Round(dD);
                            iImplVar =     (short) (bSign ? (iImplVar + tIntVar) : tIntVar);
                          }
                          else
                          {
                            throw new Exception(Strings.Dec_InvalidVariableG367);
                          }
                          dD = dDa;
                          break;

              // The switch-off mark goes onto the already queued last object, so the mode ends at
              // the end of that object. The new object no longer carries the flag.
              case 40 :   if (_queue.Count > 0)
                          {
                            gi2 = _queue[_queue.Count - 1];
                            gi2.INTERN_MARK |= CNCGO_WR_OFF;
                          }
                          iMark &= ~CNCGO_WR_LEFT;
                          iMark &= ~CNCGO_WR_RIGHT;
                          break;

              case 41 :   iMark |= CNCGO_WR_LEFT;
                          iMark &= ~CNCGO_WR_RIGHT;
                          break;
              
              case 42 :   iMark |= CNCGO_WR_RIGHT;
                          iMark &= ~CNCGO_WR_LEFT;
                          break;


              case 50 :   if (_queue.Count > 0)
                          {
                            gi2 = _queue[_queue.Count - 1];
                            gi2.INTERN_MARK |= CNCGO_SRP_OFF;
                          }
                          iMark &= ~CNCGO_SP_ON;
                          iMark &= ~CNCGO_RP_ON;
                          break;
              
              case 51 :   iMark |= CNCGO_SP_ON;
                          break;

              case 52 :   iMark |= CNCGO_RP_ON;
                          break;

              case 53 :   dXO = 0;
                          dYO = 0;
                          dZO = 0;
                          dAO = 0;
                          dBO = 0;
                          dCO = 0;
                          dPO = 0;
                          dQO = 0;
                          dUO = 0;
                          dVO = 0;
                          dWO = 0;
                          bKeepGCode = false;
                          break;

              // G54 with iAR 0: dX already includes the old offset, so the new offset is the word
              // value. With iAR 1 it becomes old offset + word. The axis itself stays at its
              // previous position.
              case 54 :   if (bX) {	dXO = dX + (dXO - dXa) * iAR - dXO;	dX = dXa; }
                          if (bY_) {dYO = dY + (dYO - dYa) * iAR - dYO;	dY = dYa; }
                          if (bZ) {	dZO = dZ + (dZO - dZa) * iAR - dZO;	dZ = dZa; }
                          if (bA) {dAO = dA + (dAO - dAa) * iAR - dAO;	dA = dAa; }
                          if (bB) {	dBO = dB + (dBO - dBa) * iAR - dBO;	dB = dBa; }
                          if (bC) {	dCO = dC + (dCO - dCa) * iAR - dCO;	dC = dCa; }
                          if (bP) {	dPO = dP + (dPO - dPa) * iAR - dPO;	dP = dPa; }
                          if (bQ) {	dQO = dQ + (dQO - dQa) * iAR - dQO;	dQ = dQa; }
                          if (bU) {	dUO = dU + (dUO - dUa) * iAR - dUO;	dU = dUa; }
                          if (bV) {	dVO = dV + (dVO - dVa) * iAR - dVO;	dV = dVa; }
                          if (bW) {	dWO = dW + (dWO - dWa) * iAR - dWO;	dW = dWa; }
                          bKeepGCode = false;
                          break;

              // G55 adds the word to the current offset in absolute mode. Example: offset 5 and X3
              // gives dX 8 and a new offset 8. The position does not move.
              case 55 :   if (bX) {	dXO = dX + (dXO - dXa) * iAR;	dX = dXa; }
                          if (bY_) {dYO = dY + (dYO - dYa) * iAR;	dY = dYa; }
                          if (bZ) {	dZO = dZ + (dZO - dZa) * iAR;	dZ = dZa; }
                          if (bA) {dAO = dA + (dAO - dAa) * iAR;	dA = dAa; }
                          if (bB) {	dBO = dB + (dBO - dBa) * iAR;	dB = dBa; }
                          if (bC) {	dCO = dC + (dCO - dCa) * iAR;	dC = dCa; }
                          if (bP) {	dPO = dP + (dPO - dPa) * iAR;	dP = dPa; }
                          if (bQ) {	dQO = dQ + (dQO - dQa) * iAR;	dQ = dQa; }
                          if (bU) {	dUO = dU + (dUO - dUa) * iAR;	dU = dUa; }
                          if (bV) {	dVO = dV + (dVO - dVa) * iAR;	dV = dVa; }
                          if (bW) {	dWO = dW + (dWO - dWa) * iAR;	dW = dWa; }
                          bKeepGCode = false;
                          break;

              // G56 in absolute mode sets the offset to last position - word. Example: last 10,
              // old offset 0, X4 gives an offset of 6. The position stays at 10.
              case 56 :   if (bX) {	dXO = dXa * (1+iAR) - dX + dXO * (1-iAR);	dX = dXa; }
                          if (bY_) {dYO = dYa * (1+iAR) - dY + dYO * (1-iAR);	dY = dYa; }
                          if (bZ) {dZO = dZa * (1+iAR) - dZ + dZO * (1-iAR); dZ = dZa; }
                          if (bA) {dAO = dAa * (1+iAR) - dA + dAO * (1-iAR); dA = dAa; }
                          if (bB) {dBO = dBa * (1+iAR) - dB + dBO * (1-iAR); dB = dBa; }
                          if (bC) {dCO = dCa * (1+iAR) - dC + dCO * (1-iAR); dC = dCa; }
                          if (bP) {dPO = dPa * (1+iAR) - dP + dPO * (1-iAR); dP = dPa; }
                          if (bQ) {dQO = dQa * (1+iAR) - dQ + dQO * (1-iAR); dQ = dQa; }
                          if (bU) {dUO = dUa * (1+iAR) - dU + dUO * (1-iAR); dU = dUa; }
                          if (bV) {dVO = dVa * (1+iAR) - dV + dVO * (1-iAR); dV = dVa; }
                          if (bW) {dWO = dWa * (1+iAR) - dW + dWO * (1-iAR); dW = dWa; }
                          bKeepGCode = false;
                          break;

              case 60 :   if (_queue.Count > 0) 
                          {
                            gi2 = _queue[_queue.Count-1];
                            gi2.INTERN_MARK |= CNCGO_AVL_OFF;
                          }
                          iMark &= ~CNCGO_AVL_ON;
                          break;
              
              case 61 :   iMark |= CNCGO_AVL_ON;
                          break;

              // L values from 4 to 12 select bits 0 to 8 of wMark2. G70 clears the selected bit
              // and G71 sets it. Values outside that range are ignored.
              case 70 :   if ((iHM < MAX_IPOSWITCHES) && (dL[iHM]>=0x04) && (dL[iHM]<=0x0C))
                          {
                            wMark2 &= (ushort)~(1 << ((int)dL[iHM] - 4));
                          }
                          break;
              case 71 :   if ((iHM < MAX_IPOSWITCHES) && (dL[iHM]>=0x04) && (dL[iHM]<=0x0C))
                          {
                            wMark2 |= (ushort)(1 << ((int)dL[iHM] - 4));
                          }
                          break;
              case 90:    iAR = 0;
                          break;
              case 91:    iAR = 1;
                          break;
              case 98:    iIJAR = 0;
                          break;
              case 99:    iIJAR = 1;
                          break;

              default :   // aber auf jeden Fall
                          break;
            } // switch
            // iG keeps its value across sentences, so a sentence with coordinates and no G word
            // repeats the last G code.
            iG = GetIValue();
            break;

          // Only the first three H and L words are stored, so each switch uses the same index iHM.
          case 'H' :   if (iHM < MAX_IPOSWITCHES) {iH[iHM] = GetIValue(); iHM++; bKeepGCode = true;}
                       break;

          case 'I' :   dI = GetDValue();
                       bKeepGCode = true;
                       break;

          case 'J' :   dJ = GetDValue();
                       bKeepGCode = true;
                       break;

          case 'K' :   dK = GetDValue();
                       bKeepGCode = true;
                       bK = true;
                       break;

          // A set bit marks the slot as a length (L). The O word clears it again so the slot is
          // taken as a position.
          case 'L' :   if (iHM < MAX_IPOSWITCHES) {dL[iHM] = GetDValue(); dwOorL |= (uint)(1 << iHM);} 
                       break;

          case 'M' :   iM = GetIValue();
                       bMLine = true;
                       bKeepGCode = false; 
                       break;

          case 'N' :   iSentenceNumber = GHelpers.ReadSentenceNumber(GetWord); break;

          case 'O' :  // Einschaltzustand
                       if (GetWord.Type == GVType.VAREXP)
                       {
                         varNr = GetWord.VarExp;
                       }

                       // In a sentence with an M word, O values are not stored as switch
                       // positions.
                       if (!bOVarApp  && iHM<MAX_IPOSWITCHES)
                       {
                         dOo[iHM] = GetDValue();
                         dwOorL &= (ulong)~(1 << iHM);
                       }
                       break;
           case 'P' :	wAuxData |= PosInfo.PosInfoAuxData.ADAXIS_P;
                        dP = SMC_CalcSetPosAddAxis(dP, dPO, adPeriodAddAx[3]);
                        bP = true;
                        bKeepGCode = true;
            break;


          case 'Q' :	wAuxData |= PosInfo.PosInfoAuxData.ADAXIS_Q;
                        dQ = SMC_CalcSetPosAddAxis(dQ, dQO, adPeriodAddAx[4]);
                        bQ = true;
                        bKeepGCode = true;
            break;

          case 'R' :  dR = GetDValue();
                      bKeepGCode = true;
                      break;

          case 'S':	int iProfileNo = GetIValue();
                    // S n > 0 sets profile bit n-1. S -n clears bit n-1. S0 clears all bits.
                    if (iProfileNo < 0) wSProfile &= (ushort)(~(1<<(-1*iProfileNo-1)));
                    else if (iProfileNo > 0) wSProfile |= (ushort) (1<<(iProfileNo-1));
                    else wSProfile = 0;
            break;

          case 'T' :  dT = GetDValue();
                      bT = true;
                      bKeepGCode = true;
                      break;


          // When A is also in the sentence, U is kept as a raw value and the U axis flag is not
          // set. See the note on A.
          case 'U':	if (!bA)
                    {
                      wAuxData |= PosInfo.PosInfoAuxData.ADAXIS_U;
                      wAuxData &= unchecked((ushort)~PosInfo.PosInfoAuxData.ADAXIS_A);
                      dU = SMC_CalcSetPosAddAxis(dU, dUO, adPeriodAddAx[5]);
                    }else{
                      dU       = GetDValue();
                    }
                    bU         = true;
                    bKeepGCode = true;
            break;

          case 'V':	if (!bB)
                    {
                      wAuxData |= PosInfo.PosInfoAuxData.ADAXIS_V;
                      wAuxData &= unchecked((ushort)~PosInfo.PosInfoAuxData.ADAXIS_B);
                      dV = SMC_CalcSetPosAddAxis(dV, dVO, adPeriodAddAx[6]);
                    }else{
                      dV       = GetDValue();
                    }
                    bV         = true;
                    bKeepGCode = true;
            break;

          case 'W':	if (!bC)
                    {
                      wAuxData |= PosInfo.PosInfoAuxData.ADAXIS_W;
                      wAuxData &= unchecked((ushort)~PosInfo.PosInfoAuxData.ADAXIS_C);
                      dW = SMC_CalcSetPosAddAxis(dW, dWO, adPeriodAddAx[7]);
                    }
                    else
                    {
                      dW       = GetDValue();
                    }
                    bW         = true;
                    bKeepGCode = true;
            break;


          case 'X' :   wAuxData |= PosInfo.PosInfoAuxData.AXIS_X;
                       dX = dX * iAR + GetDValue() + dXO * (1 - iAR);
                       bX = true;
                       bKeepGCode = true;
                       break;

          case 'Y' :   wAuxData |= PosInfo.PosInfoAuxData.AXIS_Y;
                       dY =  dY * iAR + GetDValue() + dYO * (1 - iAR);
                       bY_ = true;
                       bKeepGCode = true;
                       break;
                
          case 'Z' :   wAuxData |= PosInfo.PosInfoAuxData.AXIS_Z;
                       dZ = dZ * iAR + GetDValue() + dZO * (1 - iAR);
                       bZ = true;
                       bKeepGCode = true;
                       break;

          // Each of the three period pairs A/U, B/V and C/W may have only one nonzero period.
          // Setting both is rejected with an error.
          case '²' :	if (adPeriodAddAx[5] != 0)
                    {
                      wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_AU;
                      return true;
                    }
                    adPeriodAddAx[0] = GetDValue();
            break;

          case '³' :	if (adPeriodAddAx[6] != 0)
                    {
                      wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_BV;
                      return true;
                    }
                    adPeriodAddAx[1] = GetDValue();
            break;

          case '´' :	if (adPeriodAddAx[7] != 0)
                    {
                      wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_CW;
                      return true;
                    }
                    adPeriodAddAx[2] = GetDValue();
            break;

          case 'Á' :	adPeriodAddAx[3] = GetDValue();
            break;

          case 'Â' :	adPeriodAddAx[4] = GetDValue();
            break;

          case 'Æ' :	if (adPeriodAddAx[0] != 0)
                    {
                      wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_AU;
                      return true;
                    }
                    adPeriodAddAx[5] = GetDValue();
            break;

          case 'Ç' :	if (adPeriodAddAx[1] != 0)
                    {
                      wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_BV;
                      return true;
                    }
                    adPeriodAddAx[6] = GetDValue();
            break;

          case 'È' :	if (adPeriodAddAx[2] != 0)
                    {
                      wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_CW;
                      return true;
                    }
                    adPeriodAddAx[7] = GetDValue();
            break;

          case 'Ì' :	if (!SMC_SetAddAxAccDecValue(4, GetDValue()))
                    {
                      wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                      return true;
                    }
              break;

          case 'Í' :	if (!SMC_SetAddAxAccDecValue(5, GetDValue()))
                    {
                      wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                      return true;
                    }
              break;

          case 'Î' :	if (!SMC_SetAddAxAccDecValue(6, GetDValue()))
                    {
                      wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                      return true;
                    }
              break;

          case 'Ñ' :	if (!SMC_SetAddAxAccDecValue(0, GetDValue()))
                    {
                      wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                      return true;
                    }
              break;

          case 'Û' :	if (!SMC_SetAddAxAccDecValue(2, GetDValue()))
                    {
                      wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                      return true;
                    }
              break;

          case 'Ü' :	if (!SMC_SetAddAxAccDecValue(3, GetDValue()))
                    {
                      wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                      return true;
                    }
              break;

          case 'à' :	if (!SMC_SetAddAxAccDecValue(4, GetDValue()))
                    {
                      wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                      return true;
                    }
              break;

          case 'á' :	if (!SMC_SetAddAxAccDecValue(5, GetDValue()))
                    {
                      wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                      return true;
                    }
              break;

          case 'â' :	if (!SMC_SetAddAxAccDecValue(6, GetDValue()))
                    {
                      wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                      return true;
                    }
              break;

          case 'å' :	if (!SMC_SetAddAxAccDecValue(1, GetDValue()))
                    {
                      wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                      return true;
                    }
              break;

          case 'æ' :	adF[4] = GetDValue();
            break;

          case 'ç' :	adF[5] = GetDValue();
            break;

          case 'è' :	adF[6] = GetDValue();
            break;

          case 'ë' :	adF[0] = GetDValue();
            break;

          case 'õ' :	adF[2] = GetDValue();
            break;

          case 'ö' :	adF[3] = GetDValue();
            break;

          case 'ú' :	adF[4] = GetDValue(); 
            break;

          case 'û' :	adF[5] = GetDValue();
            break;

          case 'ü' :	adF[6] = GetDValue();
            break;

          case 'ÿ' :	adF[1] = GetDValue();
            break;
        } // switch positionsword
      }


      // Wenn Satz M- oder K-Wert enthaelt, ist es einfach
      if (bKeepGCode)
      {
        // With G4 any K or T turns the sentence into an M line. Its message is -1, and a T value
        // replaces K.
        if (bK || bT)
        {
          if (iG == 4)  //EA jeder Satz
          {
            bMLine = true;
            iM = -1;  // K=201 bei IPS wird als Message aufgefasst
            if (bT)
              dK = dT;
          }
        }
      }
      // With G75 the sentence also becomes an M line, with message -2.
      if ((bKeepGCode) && (iG == 75))    //EP jeder Satz
      {
        bMLine = true;
        iM = -2;  // K=200 bei IPS wird als Position aufgefasst
      }
      // Ende des decodierens der Parameterwerte

      bLastObjectWasAdministrative = false;

      // M lines queue one administrative object. Because of that, the next call does not shift the
      // previous positions.
      if (bMLine)
      {
        SMC_NewObject();
        gi.MOVTYP = (short)MoveType.MLine;
        gi.HELPID[0] = (short)iM;
        gi.T1 = dK;
        gi.T2 = dL[0];        //nur L[0] wird berücksichtigt
        AddToQueue(gi);
        bLastObjectWasAdministrative = true;
      }
      else if (bKeepGCode)   //arbeit an xyzstp u.a. ist ja sowieso getan. Es muß nur noch "gi" zur queue hinzugefügt werden.
      {
      if ((iG == 2) || (iG == 3))
      {
        if (b3DMode)
        {
          wAuxData |= PosInfo.PosInfoAuxData.PPINT;   // hier nur die Bahnkurven-Ebenen-Achsen setzen
        }
        else
        {
          wAuxData |= PosInfo.PosInfoAuxData.PPINTXY; // hier nur die Bahnkurven-Ebenen-Achsen setzen
        }
        bCircLine = false;
        // An R value takes precedence over I/J/K. The chord must lie between eps and 2R, otherwise
        // the arc becomes a straight line.
        if (dR > 0) //more general form of circle definition
        {
          //compute distance to comment below
          if (b3DMode)
          {
            v3D.x = dX - dXa;
            v3D.y = dY - dYa; // common part (xy)
            v3D.z = dZ - dZa;
            v.x = v3DX.ScalProd(v3D);
            v.y = v3DY.ScalProd(v3D);
          }
          else
          {
            v.x = dX - dXa;
            v.y = dY - dYa;
          }
          d = v.Length();
          // With R, any T or K angle is cleared so that CreateCircle treats the move as a single
          // arc.
          dCircleAngle = 0;  // T is not set by user, but should be ignored.
          dT = 0;
          if (d > 2 * dR + g_fSMC_CNC_EPS || d < g_fSMC_CNC_EPS) // distance to far or to short
            bCircLine = true;
        }
        else // R = 0, use I J K
        {
          // Change I J to relative positions, ignore Z value (only use IJ)
          if(iIJAR == 1) // I,J,K are relative
          {
            dI += dXa;
            dJ += dYa;

            if(b3DMode)
              dK += dZa;
          }
          else // I,J,K are absolute
          {
            dI += dXO;
            dJ += dYO;

            if(b3DMode)
              dK += dZO;
          }

          // K is abusing for T; use K if no T given
          // dCircleAngle = 0 means no T communicated. Use I,J,(K)
          if ((bK && !b3DMode) || bT)
          {
            if (bT)
            {
              dCircleAngle = dT;
            }
            else
            {
              dCircleAngle = dK;
            }

            // check if in proper range
            if (dCircleAngle < g_fSMC_CNC_EPS_RELUCTANT || dCircleAngle > 360*3)
                bCircLine = true;
          }
          else
          {
            dCircleAngle = 0;
            if (!b3DMode)
            {
              v.x = dXa - dI;
              v.y = dYa - dJ;				// common part (xy)
              dPhi1 = v.Length();

              v.x = dX - dI;
              v.y = dY - dJ;				// common part (xy)
              dPhi2 = v.Length();
            }
            else
            {
              v3D.x = dXa - dI;
              v3D.y = dYa - dJ;				// common part (xy)
              v3D.z = dZa - dK;				// common part (xy)
              v.x = v3DX.ScalProd(v3D);
              v.y = v3DY.ScalProd(v3D);
              dPhi1 = v.Length();

              v3D.x = dX - dI;
              v3D.y = dY - dJ;				// common part (xy)
              v3D.z = dZ - dK;
              v.x = v3DX.ScalProd(v3D);
              v.y = v3DY.ScalProd(v3D);
              dPhi2 = v.Length();
            }

            // Start and end radii that differ by more than 10% of the larger one give no arc.
            // Example: 10 and 8.5 differ by 1.5 > 1.0, so the move becomes a line.
            if (Math.Abs(dPhi1 - dPhi2) > 0.1 * Math.Max(dPhi1, dPhi2))
              bCircLine = true;
          }

          // transform 3D-I
          if (b3DMode)
          {
            v3D.x = dI;
            v3D.y = dJ;
            v3D.z = dK;
            Matrix3 trans = new Matrix3(v3DX, v3DY, v3DN);
            // The transposed basis maps the centre into plane coordinates, matching the transform
            // used for the positions in case 2/3.
            trans.Transpone();
            v2 = trans.Times(v3D);
            dI = v2.x;
            dJ = v2.y;
            dK = v2.z;
          }
        }
        // A failed arc falls back to G1, and iG keeps that value for the following sentences.
        if (bCircLine)
        {
            iG = 1;
        }
      }

      SMC_NewObject();

      if (gi.MODE_3D)
      {
        // Splines G5/G6 and ellipses G8/G9 are rejected while a working plane is active.
        if (iG == 5 || iG == 6 || iG == 8 || iG == 9)
        {
          wErrorID = SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED;
          return true;
        }
      }

      switch(iG)
      {
        case 0: gi.MOVTYP  = (short) MoveType.PTP; 
                  // G0 takes velocity, acceleration and deceleration from the first
                  // additional-axis slot when those are positive. The velocity is held to the end
                  // of the move.
                  if (gi.VELADDAX[0] > 0)
                  {
                    gi.VEL = gi.VELADDAX[0];
                    gi.VEL_END = gi.VEL;
                  }
                  if (gi.ACCADDAX[0] > 0)
                  {
                    gi.ACCEL = gi.ACCADDAX[0];
                  }
                  if (gi.DECADDAX[0] > 0)
                  {
                    gi.DECEL = gi.DECADDAX[0];
                  }
                  gi.CalcLength();
                  gi.CalcDestPoint();
                  AddToQueue(gi);
                  iSt=0;
                  iSpl=0;
                  iMark=0;
                  break;

        case 1: gi.MOVTYP = (short)MoveType.Line;
                // A line with no change in X and Y becomes a wait if Z is unchanged too, or a
                // retract if only Z moves outside 3D mode.
                if((dXa == dX)&&(dYa == dY)) // wird auch richtig behandelt.
                {
                  if(dZa == dZ)
                  {
                    gi.MOVTYP  = (short) MoveType.WaitPositionHold; 
                  }
                  else if(!b3DMode)
                  {
                    gi.MOVTYP  = (short) MoveType.Retract; 
                  }
                }
                gi.CalcLength();
                gi.CalcDestPoint();

                AddToQueue(gi);
                iSt=-1;
                iMark=0;
                break;

        case 2: // circle in clock direction
        case 3: // counter-clock
          ArcDir dir;
          dir = iG == 2 ? ArcDir.CLW : ArcDir.CCLW;
          
          if (b3DMode)
          {
            // Transformation back to original coordinates
            Matrix3 trans = (new Matrix3(v3DX, v3DY, v3DN)).Transpose();
            
            Vector3 posa = trans.Times(dXa,dYa,dZa);
            Vector3 posdest = trans.Times(dX-dXa,dY-dYa,dZ-dZa);

            CreateCircle(GeoHelpers.Proj2D(posa), GeoHelpers.Proj2D(posdest), posa.z, posdest.z, dir);
          }
          else
          {
            CreateCircle(new Vector2(dXa,dYa),new Vector2(dX-dXa,dY-dYa), dZa, dZ-dZa, dir);
          }
          iSt = -1;
          iMark = 0;
          break;

        case 6: gi.MOVTYP    = (short) MoveType.Spline;
                gi.P1        = 0;
                // These are the quadratic x and y coefficients through the start, the control
                // point (I,J) and the end, for t from 0 to 1. The y coefficients follow the same
                // pattern.
                gi.P2        = (2.0 * dXa + 2.0 * dX - 4.0 * dI);
                gi.P3        = (4.0 * dI - 3.0 * dXa - dX);
                gi.P4        = dXa;
                gi.P5        = 0;
                gi.P6        = (2.0 * dYa + 2.0 * dY - 4.0 * dJ);
                gi.P7        = (4.0 * dJ - 3.0 * dYa - dY);
                gi.P8        = dYa;
                gi.T1        = 0.0;		// t-bereich jetzt immer 0...1
                gi.T2        = 1.0;

                gi.CalcLength();
                gi.CalcDestPoint();
                AddToQueue(gi);
                
                iSt=-1;
                iMark=0;
                break;

        case 5:  // spl für cnc
        case 10: // 3D Spline
                  // A G5 with no XY movement, or a G10 with no XYZ movement, adds nothing and
                  // resets the spline state.
                  if((dXa == dX)&&(dYa == dY))
                  {
                    if(iG == 5 || dZa == dZ)
                    {
                      iSt = 0; iSpl = 0; 
                      break;	//nichts bewegt. return 0;	// 29.11.01 damit aus dem Programm sowas wie Spline G5              x (abs),y (abs)                                                                                                                                         
                    }
                  }
  	              b = true;
                  bFirstObject = true;		// beim ersten Objekt, das gefunden wird, darf eine Sektion nichtmehr stÃ¶ren, weil sie sich mit einer anderen verbindet.
                  i = 0;
                  gi.MOVTYP    = (short) MoveType.Spline;
                  gi.T1        = 0.0;		// t-bereich jetzt immer 0...1
                  gi.T2        = 1.0;  
                  gi.P1        = dXa;
                  gi.P5        = dYa;
                  gi.P2        = dX;
                  gi.P6        = dY;

                  if (iG == 10)
                  {
                    gi.MOVTYP = (short) MoveType.Spline3D;
                    gi.P9        = dZa;
                    gi.P10        = dZ;
                    gi.MODE_3D = true;
                  }


/* search previous objects to get start tangent information */

                    IGeoInfo cemo_obj = null;
                    // This finds the most recent motion object. If there is none, bFirstObject
                    // stays true and the spline starts without a predecessor.
                    while(b && i < _queue.Count)
                    {
                      cemo_obj = _queue[_queue.Count-1-i];
                      if(!cemo_obj.IsAdministrative())
                      {
                        bFirstObject = false;
                        b = false;
                      }
                      ++i;
                    }

                  /* get setup value for K, J, I */

                    Vector3 vAOld = V3(0, 0, 0);
                    Vector3 vA = V3(0, 0, 0);
                    // A new spline chain starts its tangent from the previous move's end tangent
                    // vT, or from its own chord when iSt is 0.
                    if((iSt <= 0)||(bFirstObject) || (iG != cemo_obj.MOVTYP))		// bei G5 ohne P2 und P3 oder wenn letzes Objekt nicht spline
                    {
                      iSpl = 0;		// damit es bei mehreren G5 hintereinander auch passt. Sonst wird die überzählige Leitlinie vernichtet
                      Vector3 vD = V3(dX - dXa, dY - dYa, iG == (short)MoveType.Spline3D ? dZ - dZa : 0);
                      vA = vD.Normalized();
                      if (iSt == 0)
                        vAOld = vA;
                      else
                      {
                        Vector3 vTs = V3(vT.x, vT.y, iG == (short)MoveType.Spline3D ? vT.z : 0);
                        vAOld = vTs.Normalized();
                      }

                      if (vAOld.Length() == 0)
                        vAOld = vA;
                      iSt   = 1;
                    }else{
                    // wenn G5GO und letztes Objekt ein letztes G5-Objekt ist, dann wird dessen Finalvektor genutzt
                    // gefunden worden ist durch break und i

                      Vector3 vC = V3(dX - dXaa, dY - dYaa, iG == (short)MoveType.Spline3D ? dZ - dZaa : 0);
                      vAOld = vC.Normalized();

                      Vector3 vD = V3(dX - dXa, dY - dYa, iG == (short)MoveType.Spline3D ? dZ - dZa : 0);
                      vA = vD.Normalized();

                      // Coefficients are changed to the handle form, edited there, and changed
                      // back before the length is recalculated.
                      cemo_obj.TransfSplPH(); //davor! wird ja diese Daten (das vorherige Objekt in der Queue addiert)
                      double scale = V3(cemo_obj.P4, cemo_obj.P8, iG == (short)MoveType.Spline3D ? cemo_obj.P12 : 0).Length();
                      cemo_obj.P4  = vAOld.x * scale;
                      cemo_obj.P8  = vAOld.y * scale;
                      cemo_obj.P12 = vAOld.z * scale;
                      cemo_obj.TransfSplHP();
                      cemo_obj.CalcLength();
                      cemo_obj.CalcDestPoint();
                    }
/* kardinal-spline values */

                  Vector3 vD1 = V3(
                                   gi.P1 - gi.P2,
                                   gi.P5 - gi.P6,
                                   iG == (short)MoveType.Spline3D? gi.P9 - gi.P10 : 0);


                  // Tangent handles are scaled to chord length × lambda / 3. Example: chord 6
                  // gives a handle length of 2.
                  double d = vD1.Length() * KARD_SPL_LAMBDA / 3;
                  vAOld *= d;
                  vA *= d;
                  gi.P3 = vAOld.x;
                  gi.P7 = vAOld.y;
                  gi.P11 = vAOld.z;
                  gi.P4 = vA.x;
                  gi.P8 = vA.y;
                  gi.P12 = vA.z;
                  gi.TransfSplHP();

                  gi.CalcLength();
                  gi.CalcDestPoint();
                  AddToQueue(gi);

                  iSpl++;

                  iMark = 0;
                  break;

        case 8:
        case 9: // ellipse-stuff
          gi.T1 = 1.0;
          if (iIJAR == 1)
          {
            dI = dXa + dI; 
            dJ = dYa + dJ;
          }
          else
          {
            dI = dXO + dI;
            dJ = dYO + dJ;
          }
          gi.P1 = dI;
          gi.P2 = dJ;
          gi.P7 = dK / 180 * Math.PI;
          gi.P3 = Math.Cos(gi.P7);
          gi.P4 = Math.Sin(gi.P7);

          // Korrigieren, wenn auf der Ellipse sich null mal bewegt wird
          v.x = gi.START_POS.X - gi.P1;
          v.y = gi.START_POS.Y - gi.P2;
          v2D.x = gi.DEST_POS.X - gi.P1;
          v2D.y = gi.DEST_POS.Y - gi.P2;
          v.Rotate(-gi.P7);
          v2D.Rotate(-gi.P7);

          // The start and end are compared in the ellipse's rotated frame. With equal |y|, R (0 <
          // R <= 1) gives the axis ratio directly. Otherwise the ratio is solved from both points.
          if ( Math.Abs(Math.Abs(v.y) - Math.Abs(v2D.y)) < g_fSMC_CNC_EPS)
          {
            if ((Math.Pow(v.x, 2) + Math.Pow(v.y, 2) > 0) &&
                (dR > 0) && (dR <= 1) &&
                (Math.Abs(Math.Abs(v.x) - Math.Abs(v2D.x)) < g_fSMC_CNC_EPS) )
            {
              v.y = v.y / dR;
              v2D.y = v2D.y / dR;
              gi.P8 = dR;
              gi.P5 = v.Length();
              gi.P6 = gi.P5 * gi.P8;
              gi.T1 = 0.0;
            }
          } else {
            // This scales y so that both points lie on one circle. The solution is accepted only
            // when the factor is at least 1, and the ratio P8 is 1/sqrt(dist).
            dist = (Math.Pow(v2D.x, 2) - Math.Pow(v.x, 2))/(Math.Pow(v.y, 2) - Math.Pow(v2D.y, 2));
            if (dist >= 1)
            {
              dist = Math.Sqrt(dist);
              v.y = v.y * dist;
              v2D.y = v2D.y * dist;
              gi.P8 = 1/dist;
              gi.P5 = v.Length();
              gi.P6 = gi.P5 * gi.P8;
              gi.T1 = 0.0;
            }
          }
          
          // einfach mit Linie zeichnen, wenn auf der Ellipse kein Radius ist, und diese deshalb nur noch eine Linie ist
          if (gi.T1 == 0.0)
          {
            gi.T1 = MathU.fmod(Math.Atan2(v.y, v.x) / Math.PI * 180.0, 360);
            dPhi2 = MathU.fmod(Math.Atan2(v2D.y, v2D.x) / Math.PI * 180.0 - gi.T1, 360);
            if (iG == 8)
              dPhi2 -= 360;
            if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS)
              dPhi2 = 360.0;
            gi.T2 = dPhi2;
            gi.MOVTYP = (short)iG;
          }
          else
              gi.MOVTYP = 1;

          gi.CalcLength();
          AddToQueue(gi);
          iSt = -1;
          iMark = 0;
          break;

        case 92: //reset actual posi in 128 environment
/* hier ist auch die Kompatibilität zu 124 gegeben, weil dann die letzte G128-Position noch gesetzt wird*/
                gi.MOVTYP     = (short) MoveType.PTP; 
                gi.START_POS  = new PosInfo(gi.DEST_POS);
                gi.LENGTH     = 0;
                gi.VEL        = 1;
                AddToQueue(gi);

                iSt           = 0;
                iSpl          = 0;
                iMark         = 0;
                break;
      }
                  
      if (iAddedObjects > 0)
      {
                    // jetzt der objektspezifische Defaultgeschwindigkeits-Override bzw. setzen von Gschw., Beschl, Verzö
          if (_queue.Count > 0)
          {
            gi2 = _queue[_queue.Count-1];
            if (gi2.MOVTYP == (short)MoveType.WaitPositionHold)  //bei Anfahren uneingeschränkt den Geschwindigkeitswert
            {                          // ergibt sich mit .INTERN_MARK & ~(1 << CNCGO_AVL_ON)
              // existiert additional axis, dann übernehme Geschwind-/Beschl-/Verzögerungswerte (proportional Länge/Bewegungsw der jew. Add-A)
              // auch wenn gleich im folgenden Objekt wieder überschrieben wird.
              bOverwriteVel = bOverwriteAcc = bOverwriteDec = true;
              for (i=(b3DMode ? 2 : 1);i<=7;i++) //ADD_AX=8
              {
                if ((gi2.VELADDAX[i] > 0) || (gi2.ACCADDAX[i] > 0) || (gi2.DECADDAX[i] > 0))
                {
                  switch(i) //see inc.pii for axes
                  {
                    case 1:  d = Math.Abs(gi2.DEST_POS.Z - gi2.START_POS.Z); break;
                    case 2:  d = Math.Abs(gi2.DEST_POS.A1 - gi2.START_POS.A1); break;
                    case 3:  d = Math.Abs(gi2.DEST_POS.A2 - gi2.START_POS.A2); break;
                    case 4: if ((gi2.DEST_POS.AUXDATA & PosInfo.PosInfoAuxData.ADAXIS_A) > 0)
                              d = Math.Abs(gi2.DEST_POS.AA - gi2.START_POS.AA);
                            else
                              d = Math.Abs(gi2.DEST_POS.A3 - gi2.START_POS.A3);
                            break;
                    case 5: if ((gi2.DEST_POS.AUXDATA & PosInfo.PosInfoAuxData.ADAXIS_B) > 0)
                              d = Math.Abs(gi2.DEST_POS.BB - gi2.START_POS.BB);
                            else
                              d = Math.Abs(gi2.DEST_POS.A4 - gi2.START_POS.A4);
                            break;
                    case 6: if ((gi2.DEST_POS.AUXDATA & PosInfo.PosInfoAuxData.ADAXIS_C) > 0)
                              d = Math.Abs(gi2.DEST_POS.CC - gi2.START_POS.CC);
                            else
                              d = Math.Abs(gi2.DEST_POS.A5 - gi2.START_POS.A5);
                            break;
                    case 7:  d = Math.Abs(gi2.DEST_POS.A6 - gi2.START_POS.A6); break;
                  }
                  if (d > g_fSMC_CNC_EPS)
                    dFactor = d / gi2.LENGTH;
                  else
                    continue;
                  if (gi2.VELADDAX[i] > 0 && bOverwriteVel)
                  {
                    // Example: the axis moves 5 over a length of 10, giving a factor of 0.5, so an
                    // axis velocity of 100 gives a path velocity of 200.
                    gi2.VEL = gi2.VELADDAX[i] / dFactor;
                    if (gi2.VEL_END > 0)
                    {
                      gi2.VEL_END = gi2.VEL;
                    }
                    bOverwriteVel = false;
                  }
                  if (gi2.ACCADDAX[i] > 0 && bOverwriteAcc)
                  {
                    gi2.ACCEL = gi2.ACCADDAX[i] / dFactor;
                    bOverwriteAcc = false;
                  }
                  if (gi2.DECADDAX[i] > 0 && bOverwriteDec)
                  {
                    gi2.DECEL = gi2.DECADDAX[i] / dFactor;
                    bOverwriteDec = false;
                  }

                }

              }
            }
            dPhi1 = 1.0;
            if (dCompleteLength == 0)
            {
              dCompleteLength = gi2.LENGTH;       //bei Anfahren existiert nur ein Objekt
            }
            // This walks the objects of the sentence backwards from the last one. dPhi1 becomes
            // the fraction of the total length that lies before the current object, and dPhi2 is
            // the object's own fraction.
            for (j = 0; j < iAddedObjects; ++j)  // Mind. 1x
            {
              gi2 = _queue[_queue.Count - 1 - j];
              if (dCompleteLength > 0)
              {
                dPhi2 = gi2.LENGTH / dCompleteLength;
              }
              else
              {
                dPhi2 = 1.0;
              }

              dPhi1 -= dPhi2;
              if (j == iAddedObjects - 1)
                dPhi1 = 0;  // Division durch 0 vermeiden
              //wHelpID & wHelpPos are valid for standardly generated objects (like a movement -> comes and goes)                      
              // Write Motion Switches to current object & korrigiere die Stellungen
              for (i = 0; i < MAX_IPOSWITCHES; ++i)
              {
                if (iH[i] == 0)
                {
                  gi2.HELPID[i] = 0;
                }
                else
                {
                  gi2.HELPID[i] = (short)iH[i];
                  if ((((ulong)(1 << i)) & dwOorL) > 0)
                  {
                    //Abstandswert durch die Gesamtlänge dCompleteLength=Länge des CNC-Decodierungsdurchlaufs
                    double InvLength = gi2.LENGTH > 0 ? 1 / gi2.LENGTH : 1;
                    if (dL[i] >= 0)
                    {
                      // An L length from the start of the sentence is turned into a fraction of
                      // this object. A negative L is counted back from the end of the total
                      // length.
                      gi2.HELPPOS[i] = (dL[i] - dPhi1 * dCompleteLength) * InvLength;
                    }
                    else
                    {
                      gi2.HELPPOS[i] = (dCompleteLength + dL[i] - dPhi1 * dCompleteLength) * InvLength;
                    }
                  }
                  else
                  {
                   //Positionswert dividiert durch die eigene Cirkumferenz des Segments
                    if (dPhi2 > 0)  // division by zero prevention.
                      gi2.HELPPOS[i] = (dOo[i] - dPhi1) / dPhi2;
                    else
                      gi2.HELPPOS[i] = dOo[i];
                  }
                }
              }

              // korrigiere die Switchwerte, die ausserhalb des Bereichs liegen und lÃ¶sche letzten wert
              for (i = 0; i < MAX_IPOSWITCHES; ++i)
              {
                if (gi2.HELPID[i] != 0)
                {
                  // Switches outside 0..1 belong to another object, so they are removed and the
                  // later slots move up. Stepping i back rechecks the slot that moved in.
                  if (gi2.HELPPOS[i] < 0 || gi2.HELPPOS[i] > 1f)	// wenn M-Eingabe ausserhalb dieses Teilstücks liegt
                  {
                    gi2.HELPID[i] = 0;
                    gi2.HELPPOS[i] = 0;

                    for (k = i + 1; k < MAX_IPOSWITCHES; ++k)         // dann die Elemente die dahinter liegen nach vorne schieben
                    {
                      gi2.HELPPOS[k - 1] = gi2.HELPPOS[k];
                      gi2.HELPID[k - 1] = gi2.HELPID[k];
                    }

                    gi2.HELPID[MAX_IPOSWITCHES-1] = 0;
                    gi2.HELPPOS[MAX_IPOSWITCHES-1] = 0;                 
                    i--;
                  }
                }
              }
            }
          }

          // nach erfolgter Berechnung von cimo_obj wird der M4-Push wieder auf 0 (kein M-Code) gesetzt.
          for (i = 0; i < MAX_IPOSWITCHES; ++i) iH[i] = 0;
          dwOorL = 0;
          iHM = 0;
      }

      // Objekt über Spline wird nicht im Segment- oder Satz-Dg gebildet, sondern im Durchlauf zum Programmende (wenn der G-Satz durch is)

          if ((iG != 5) && (iG != 10) && (iSt == -1))  //unterschiedliches Vorgehen jetzt
          {
            if (iSpl > 0)
            {
              i = 1;
              vT = gi.GetTangent(0.0);
              vT.Norm();
              gi2 = null;
              while(i < _queue.Count && (gi2 == null || (gi2.MOVTYP != (short) MoveType.Spline && gi2.MOVTYP != (short) MoveType.Spline3D)))
              {
                gi2 = _queue[_queue.Count - 1 - i];
                ++i;
              }
              
              if(gi2 == null || (gi2.MOVTYP != (short) MoveType.Spline && gi2.MOVTYP != (short) MoveType.Spline3D))	// Falls Kardinal ohne Sinn am Ende des ProgrammS
              {
                wErrorID = SMC_DEC_OUTQUEUE_RAN_EMPTY;
                return(true);
              }
              
              gi2.TransfSplPH();
              vD.x = gi2.P4;
              vD.y = gi2.P8;
              if (gi2.MOVTYP == (short)MoveType.Spline3D)
                vD.z = gi2.P12;
              else
                vD.z = 0;

              v3D = vT;
              if (gi2.MOVTYP == (short)MoveType.Spline)
                v3D.z = 0;
              v3D.Norm();
              gi2.P4 = v3D.x * vD.Length();
              gi2.P8 = v3D.y * vD.Length();
              if (gi2.MOVTYP == (short)MoveType.Spline3D)
                gi2.P12 = v3D.z * vD.Length();
                          
              gi2.TransfSplHP();

              gi2.CalcLength();
              gi2.CalcDestPoint();
            }
            
            iSpl = 0;
          }
      
      // The end tangent of the last motion object is stored for a spline that follows later.
      if (iSt != 0)
      {
        b = true;
        i = 0;
        while(b && _queue.Count > i)
        {
          gi2 = _queue[_queue.Count - 1 - i];
          if (!gi2.IsAdministrative())
          {
            b = false;
            vT = gi2.GetTangent(1.0);
            vT.Norm();
          }
          ++i;
        }
      }
      } // if (bKeepGCode)
      if (iJumptoLine >= 0) iLn = 0;
      return false;
    }
    
    private bool SMC_SetAddAxAccDecValue(uint byAddAxInArr, double fValue)
    {
      if(fValue > 0)
      {
        adAcc[byAddAxInArr] = fValue;
        // The value is stored before the threshold check, so a rejected tiny value still stays in
        // the array.
        if(fValue < g_fSMC_CNC_EPS_RELUCTANT)
        {
          return(false);
        }
      }
      else if(fValue < 0)
      {
        adDec[byAddAxInArr] = -fValue;
        if(-fValue < g_fSMC_CNC_EPS_RELUCTANT)
        {
          return(false);
        }
      }
      else
      {
        // Zero resets both acceleration and deceleration for this axis.
        adAcc[byAddAxInArr] = 0;
        adDec[byAddAxInArr] = 0;
      }
      return(true);
    }
    
    private void SMC_NewObject()
    {
      iObjNo++;
      gi.OBJ_NR      = iObjNo;
      gi.SOURCELINE_NR = GetWord._iSourceLine;
      gi.SENTENCE_NR = iSentenceNumber;
      gi.INTERN_MARK = (ushort) iMark;
      gi.INTERN_MARK2= wMark2;
      
      gi.START_POS.X         = dXa;
      gi.DEST_POS.X          = dX;
      gi.START_POS.Y         = dYa;
      gi.DEST_POS.Y          = dY;
      gi.START_POS.Z         = dZa;
      gi.DEST_POS.Z          = dZ;

      gi.START_POS.AA        = dAa;
      gi.DEST_POS.AA         = dA;
      gi.START_POS.BB        = dBa;
      gi.DEST_POS.BB         = dB;
      gi.START_POS.CC        = dCa;
      gi.DEST_POS.CC         = dC;

      gi.START_POS.A1        = dPa;
      gi.DEST_POS.A1         = dP;
      gi.START_POS.A2        = dQa;
      gi.DEST_POS.A2         = dQ;
      gi.START_POS.A3        = dUa;
      gi.DEST_POS.A3         = dU;
      gi.START_POS.A4        = dVa;
      gi.DEST_POS.A4         = dV;
      gi.START_POS.A5        = dWa;
      gi.DEST_POS.A5         = dW;

      gi.START_POS.AUXDATA   = wAuxData;
      gi.DEST_POS.AUXDATA    = wAuxData;
      gi.START_POS.SPROFILE  = wSProfile;
      gi.DEST_POS.SPROFILE   = wSProfile;
      
      gi.VEL_END       = dF;
      gi.VEL_END_SAFE  = 0;
      gi.VEL           = dF;
      gi.ACCEL         = dAcc;
      gi.DECEL         = dDec;
      // Arrays are copied, so later changes to adF and related arrays do not affect objects
      // already built.
      adF.CopyTo(gi.VELADDAX,0);
      adAcc.CopyTo(gi.ACCADDAX,0);
      adDec.CopyTo(gi.DECADDAX,0);
      
      gi.TOOLRADIUS  = dD;     // saving Toolradius for IPOLineCalcStruct // in case of G39-Korr with KS this is needed. Or somewhere in the queue...
      gi.LENGTH      = 0;
      
      // Spline and arc parameters are cleared because gi is reused from the previous object.
      for(int i=0; i != gi.P.Length;++i)
        gi.P[i] = 0;

      /* 3D mode invariant variables */
      gi.MODE_3D     = b3DMode;
      gi.vN          = v3DN;
      gi.vX          = v3DX;
      gi.vY          = v3DY;
    } // SMC_NewObject
    #endregion

    public DecoderState GetState()
    {
      return new DecoderState(b3DMode, 
        iAR == 0 ? GMode.G90 : GMode.G91, iIJAR == 0 ? GMode.G90 : GMode.G91,
        NewPosInfo(dXO,dYO,dZO, 0,0,0, dPO,dQO,dUO,dVO,dWO, (ushort)(PosInfo.PosInfoAuxData.PP | PosInfo.PosInfoAuxData.AXES)), v3DX, v3DY, v3DN);
    }

    #region helper functions

    private static Vector3 V3(double x, double y, double z)
    {
      return new Vector3(x, y, z);
    }

    private int GetIValue()
    {
      return GetWord.Type == GVType.VAREXP ? ToInt(LookupVar(GetWord.VarExp)) : GWord.GetIValue(GetWord);
    }

    private double GetDValue()
    {
      return GetWord.Type == GVType.VAREXP ? LookupVar(GetWord.VarExp) : GWord.GetDValue(GetWord);
    }

    private double LookupVar(string stVarExp)
    {
      // Variable names are matched in upper case. An unknown name throws an exception instead of
      // returning a default value.
      string uppercased = stVarExp.ToUpperInvariant();
      if (!_offlineVars.ContainsKey(uppercased))
      {
        string msg = string.Format(Strings.Dec_VarNotFound_1, uppercased);
        throw new Exception(msg);
      }

      return _offlineVars[uppercased];
    }

    private static int ToInt(double d)
    {
      double r = Math.Round(d);
      // Rounded values outside the int range throw an exception instead of wrapping.
      if (r < int.MinValue || r > int.MaxValue)
        throw new OverflowException(Strings.Dec_IntOverflow);
      return (int)r;
    }
    #endregion

  }



}
