/*
 * Builds a decoder over lists the caller owns: it keeps references to the queue and attribute
 * lists, which later CyclicAction calls fill, and to the word list, which they read. It resets all
 * block state to defaults, takes feeds from args, and puts the current point at args.StartPos.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor
{
    public partial class Decoder_343x : IDecoder
    {
        public Decoder_343x(List<IGeoInfo> queue, List<GAttribute> attribs, List<GElem> words, DecoderArgs args, bool bStepSuppression, Dictionary<string, double> offlineVars)
        {
            _queue = queue;
            _words = words;
            _attribs = attribs;

            v3DX = V3(1, 0, 0);
            v3DY = V3(0, 1, 0);
            v3DN = V3(0, 0, 1);
            v3D = V3(0, 0, 0);
            v2 = V3(0, 0, 0);

            #region Initialize
            iLineNumberDecoded = 0;
            iL = 0;
            iLn = 0;
            dF = args.DefaultVel;
            dD = 0;
            dAcc = args.DefaultAcc;
            dDec = args.DefaultDec;

            // Slot 0 of the per-axis arrays takes the FF defaults from args and slots 1 to 7 start
            // at 0. SMC_NewObject copies these arrays into every object, and the rapid and
            // override code ignores values that are not positive.
            adF[0] = args.DefaultVelFF;
            adAcc[0] = args.DefaultAccFF;
            adDec[0] = args.DefaultDecFF;
            for (i = 1; i < 8; i++)
            { // andere Achsen (Beschl./Vorsch.) initialisieren
                adF[i] = 0;
                adAcc[i] = 0;
                adDec[i] = 0;
            }
            dXa = dYa = dZa = dXaa = dYaa = dZaa = 0;
            dAa = dBa = dCa = 0;
            dUa = dVa = dWa = dPa = dQa = dDa = 0;
            for (i = 0; i < MAX_IPOSWITCHES; i++)
            {
                dOo[i] = 0;
                dL[i] = 0;
                iH[i] = 0;
            }

            // An iG of -1 matches no object case, so blocks queue no motion object until a G word
            // sets an interpolation.
            iG = -1;
            iSt = 0;
            iSpl = 0;
            iM = 0;
            iAR = 0; // absolute Wegangabe
            iIJAR = 1; // relative Angabe des Kreismittelpunktes
            wAuxData = 0;
            wSProfile = 0;
            vT = V3(0, 0, 0);
            vD = V3(0, 0, 0);
            v2D = new Vector2(0, 0);
            v = new Vector2(0, 0);
            bKeepGCode = false;
            bCircLine = false;
            dPhi1 = 0;
            dPhi2 = 0;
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
            // CyclicAction copies iImplVar into dK at every block, so G20 without a K word jumps
            // while this stays nonzero.
            iImplVar = 1;
            iAddedObjects = 0;
            dCompleteLength = 0;
            bOverwriteVel = false;
            bOverwriteAcc = false;
            bOverwriteDec = false;
            dFactor = 0;
            gi = new GeoInfo();
            gi2 = null;

            GetWord = null;
            wErrorID = 0;
            #endregion

            v3DN.x = 0;
            v3DN.y = 0;
            v3DN.z = 1;
            b3DMode = false;
            // Only the current point starts at the start position. The previous-point fields stay
            // 0 until the first CyclicAction copies dX and the others into them.
            dX = args.StartPos.X;
            dY = args.StartPos.Y;
            dZ = args.StartPos.Z;
            dA = args.StartPos.AA;
            dB = args.StartPos.BB;
            dC = args.StartPos.CC; // last axis position
            dI = 0; // x-component  of  circle  center-point coordinate (IJK)absolut
            dJ = 0; // y-component  of  circle  center-point coordinate (IJK)absolut 
            dK = 0; // z-component  of  circle  center-point coordinate (IJK)absolut 
            dR = 0; // radius
            dP = args.StartPos.A1;
            dQ = args.StartPos.A2;
            dU = args.StartPos.A3;
            dV = args.StartPos.A4;
            dW = args.StartPos.A5; // last axis positions of the additional axes
            // With step suppression on, blocks whose N number is negative are skipped.
            bStepSuppress = bStepSuppression;
            bLastObjectWasAdministrative = false;
            _offlineVars = offlineVars;
        }
    }
}
