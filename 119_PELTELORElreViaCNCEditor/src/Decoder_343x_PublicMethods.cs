/*
 * Decodes one block of the word list per call and turns it into path objects in the shared queue,
 * each with an attribute record. CyclicAction finds the next block between end markers and reads
 * its words right to left into modal decoder state: positions, offsets, feeds, plane, marks and
 * switches. It then builds an administrative object for M and dwell lines, or a geometry object
 * loaded by SMC_NewObject into the reused working object gi. After queuing, it places auxiliary
 * switch positions on the new objects and aligns spline tangents with neighbouring objects. The
 * caller repeats while it returns false. A true result ends decoding, at the end marker or with
 * wErrorID set.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor
{
    public partial class Decoder_343x : IDecoder
    {
        /// <summary>
        /// Each call consumes one block, running from the word at iL (an 'N' word, or a '*' that
        /// ends decoding) up to the next 'N' or '*'. iLn carries the block end from one call to the
        /// next, so calls must run in order over an unchanged word list.
        /// </summary>
        public bool CyclicAction()
        {
            // Alte Start-Werte sichern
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

            // Akt. Kreisbahnparams löschen
            dI = 0;
            // I, J and R hold only this block's values; R left at 0 selects the center form in the
            // circle code below.
            dJ = 0;
            dR = 0;

            // Akt. Polynomparams, Hilfsschalterangaben löschen
            dK = 0;
            dT = 0;
            iHM = 0;        // iHM alter Hilfsschalter wird aber noch gebraucht
            dwOorL = 0;
            // dCompleteLength sums the path length of this block's objects for switch placement;
            // CreateCircle adds full turns to it.
            dCompleteLength = 0;

            // Löschen der Schreibzugriffsvariablen
            bA = bB = bC = bK = bT = bX = bY_ = bZ = bP = bQ = bU = bV = bW = false;

            // Löschen der Hilfsschalterdaten
            for (i = 0; i < MAX_IPOSWITCHES; i++)
                iH[i] = 0;

            iAddedObjects = 0;

            bKeepGCode = false;
            bMLine = false;

            // G20, G16 and the T1 of an M line see iImplVar unless a K word in the block overrides
            // it.
            dK = iImplVar; // Cross - PLC - Variable!!!

            // The search starts where the previous block ended and skips words until the next 'N'
            // or '*', so words ahead of the first marker are not decoded.
            iL = iLn;
            string varName = null;
            bool futureMFunc = false;
            GetWord = null;
            while (iL != _words.Count && !IsEndMarker(_words[iL]))
                ++iL;
            if (iL != _words.Count)
                GetWord = _words[iL] as GWord;
            // Reaching the list end or a '*' word ends decoding. A jump still pending here means
            // no block had the target number. Otherwise the last queued object is given an end
            // velocity of 0.
            if (iL == _words.Count || GetWord.Address == '*')
            {
                if (iJumptoLine >= 0)
                {
                    wErrorID = SMC_DEC_JUMP_TO_UNKNOWN_LINE;
                    return true;
                }

                if (_queue.Count > 0)
                {
                    gi2 = _queue[_queue.Count - 1];
                    gi2.VEL_END = 0;
                }
                return true; // Dekodierung beenden
            }

            // Finds this block's end and notes whether any M word follows its first word; in such
            // a block an O word is not stored as a switch coordinate.
            iLn = iL + 1;
            while (iLn != _words.Count && !IsEndMarker(_words[iLn]))
            {
                var gwTemp = _words[iLn] as GWord;
                if (gwTemp != null && gwTemp.Address == 'M')
                    futureMFunc = true;
                ++iLn;
            }

            // While a G20 jump is pending, each block whose number differs is skipped by returning
            // false; the matching block clears the jump and decodes normally.
            if (iJumptoLine >= 0)
            {
                if (GHelpers.ReadSentenceNumber(GetWord) != iJumptoLine) return false;
                iJumptoLine = -1;
            }

            // GetWord is still the block's N word here, so with step suppression a negative block
            // number skips the whole block.
            if (GetIValue() < 0 && bStepSuppress) return false;

            // Words are read from the block end back to its first word, so each word sees the
            // effects of words to its right but not to its left. This pairs each H word with the L
            // or O word after it in the text. For H5 L10 H6 L20, L20 goes to slot 0, H6 takes slot
            // 0 and moves iHM to 1, L10 goes to slot 1 and H5 takes slot 1. It also means G54 to
            // G56, G16 and G36/G37 see only the axis, I/J/K and D words written to their right.
            for (i = iLn - 1; i >= iL; --i) //zuerst SMC-Funktionen durchlaufen
            {
                GetWord = _words[i] as GWord;
                if (GetWord == null)
                    continue;
                switch (GetWord.Address) // Interpretationsschleife
                {
                    // A, B and C each set their own aux bit and clear the bit of their U, V or W
                    // partner, which shares one additional-axis slot. The override code later
                    // reads these bits to choose which of the pair to measure.
                    case 'A':
                        wAuxData |= 8;      // wenn A-Bit für Schr.zugr. zadis aktivier vor L.
                        wAuxData &= 0xfeff;
                        // Axis words give value plus offset under G90 (iAR 0) and previous value
                        // plus value under G91 (iAR 1). With offset 5, A10 gives 15 absolute; from
                        // 15, A10 gives 25 incremental, with no offset added. X, Y, Z, P, Q and an
                        // unpaired U, V or W follow the same rule.
                        dA = (dA) * iAR + GetDValue() + dAO * (1 - iAR);
                        bA = true;
                        bKeepGCode = true;
                        // If U was read already, the base term the U case adds is subtracted
                        // again: dUa under G91, dUO under G90. The U case stores the raw value
                        // directly when A came first, so with both words U is kept as a plain
                        // number.
                        if (bU)
                            dU -= dUa * iAR + dUO * (1 - iAR);
                        break;
                    case 'B':
                        wAuxData |= 16;     // wenn B-Bit für Schr.zugr. zadis aktivier vor L.
                        wAuxData &= 0xfdff;
                        dB = dB * iAR + GetDValue() + dBO * (1 - iAR);
                        bB = true;
                        bKeepGCode = true;
                        if (bV)
                            dV -= dVa * iAR + dVO * (1 - iAR);
                        break;
                    case 'C':
                        wAuxData |= 32;     // wenn C-Bit für Schr.zugr. zadis aktivier vor L.
                        wAuxData &= 0xfbff;
                        dC = dC * iAR + GetDValue() + dCO * (1 - iAR);
                        bC = true;
                        bKeepGCode = true;
                        if (bW)
                            dW -= dWa * iAR + dWO * (1 - iAR);
                        break;

                    case 'D': // Werkzeugkorrektur
                        // D sets the tool radius copied into each following object; G36/G37 also
                        // read it as their operand and then restore it.
                        dD = GetDValue();
                        break;
                    case 'E':
                        // E sets acceleration when positive and deceleration from its magnitude
                        // otherwise. A magnitude below 1e-4 stops decoding with an error; E0 takes
                        // the deceleration branch and fails this way.
                        if (GetDValue() > 0)    // Anlaufbefehl (Beschl. in 1/sec²)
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
                            dDec = -GetDValue(); // Rücklaufbefehl Verzög.(1/sec^2)
                            if (dDec < g_fSMC_CNC_EPS_RELUCTANT)
                            {
                                wErrorID = SMC_DEC_RET_TOO_LITTLE;
                                return true;
                            }
                        }
                        break;
                    case 'F': // Vorschubgeschwindigkeit V_p[Einheiten/min]
                        dF = GetDValue();
                        break;
                    case 'G':
                        // The interpolation and special numbers only set the modal iG, which the
                        // object switch after the loop acts on; bKeepGCode asks for an object to
                        // be built.
                        switch (GetIValue()) // Bei Interpolationsbefehlen willkommen
                        {
                            case 00:
                                // Di Dv Dj    Dw Drji  Dwk
                                iG = GetIValue();
                                bKeepGCode = true;
                                break;
                            case 01:
                                // Di Dv Dj    Dw Drji  Dwk
                                iG = GetIValue();
                                bKeepGCode = true;
                                break;
                            case 02:
                                // Di Dv Dj    Dw Drji  Dwk
                                iG = GetIValue();
                                bKeepGCode = true;
                                break;
                            case 03:
                                // Di Dv Dj    Dw Drji  Dwk
                                iG = GetIValue();
                                bKeepGCode = true;
                                break;
                            case 05:
                                // Di Dv Dj    Dw Drji  Dwk
                                iG = GetIValue();
                                bKeepGCode = true;
                                break;
                            case 06:
                                // Di Dv Dj    Dw Drji  Dwk
                                iG = GetIValue();
                                bKeepGCode = true;
                                break;
                            case 08:
                                iG = GetIValue();
                                bKeepGCode = true;
                                break;
                            case 09:
                                iG = GetIValue();
                                bKeepGCode = true;
                                break;
                            case 10:
                                iG = GetIValue();
                                bKeepGCode = true;
                                break;
                            case 75:
                            case 92:
                                iG = GetIValue();
                                bKeepGCode = true;
                                break;
                            // G15 and G17 both select the XY plane, but G15 turns 3D mode off and
                            // G17 turns it on. In 3D mode circles are projected onto the plane,
                            // and G5, G6, G8 and G9 objects are rejected.
                            case 15: // Ebenenumschaltung auf XY-Ebene
                                b3DMode = false;
                                v3DN.x = 0;
                                v3DN.y = 0;
                                v3DN.z = 1;

                                v3DX.x = 1;
                                v3DX.y = 0;
                                v3DX.z = 0;

                                v3DY.x = 0;
                                v3DY.y = 1;
                                v3DY.z = 0;

                                // Clearing bKeepGCode cancels the object request of words to the
                                // right. G17 X10 therefore queues nothing, unless a word further
                                // left, such as G1, requests an object again.
                                bKeepGCode = false;
                                break;
                            case 16: // Ebenenumschaltung auf benutzerdefin. Ebene
                                b3DMode = true;
                                v3DN.x = dI;
                                v3DN.y = dJ;
                                v3DN.z = dK;

                                v3DN = MathU.NormalizedA(v3DN);
                                Matrix3 m = MathU.ArbitraryAxis(v3DN);

                                v3DX = MathU.Col(m, 0);
                                v3DY = MathU.Col(m, 1);

                                bKeepGCode = false;
                                break;
                            case 17: // Ebenenumschaltung auf XY-Ebene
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
                            case 18: // Ebenenumschaltung auf ZX-Ebene
                                // G18 uses Z as the in-plane x axis and X as the in-plane y axis,
                                // with the normal along Y.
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
                            case 19: // Ebenenumschaltung auf YZ-Ebene
                                // G19 uses Y as the in-plane x axis and Z as the in-plane y axis,
                                // with the normal along X.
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

                            // Jumps only if slot 0 holds an L value, no H word to the right has
                            // been read, and dK is nonzero. Without K the implicit variable
                            // decides, so G36/G37 can bound a loop. The target is the block number
                            // L, truncated; iLn = 0 at the end of the cycle restarts the next
                            // search at the start of the word list.
                            case 20: // Labelsprung
                                if (iHM == 0 && (dwOorL & 1) == 1 && dK != 0)
                                {
                                    iJumptoLine = (int)dL[iHM];
                                }
                                bKeepGCode = false;
                                break;
                            case 36: // IPO plc_intivar bzw add plc_intivar
                            case 37:
                                // G36 sets and G37 adds to the implicit variable, using D rounded
                                // to a short. With iImplVar 3, G37 D-1 gives 2. An O word with a
                                // variable expression to the right makes it throw. D then goes
                                // back to the previous block's tool radius, so the operand does
                                // not change it.
                                bool absolute = GetIValue() == 36;
                         
                                if (varName != null)
                                    throw new Exception(Strings.Dec_InvalidVariableG367);
                                else
                                {
                                    short val = (short)Math.Round(dD);
                                    iImplVar = absolute ? val : (short)(iImplVar + val);
                                }

                                dD = dDa;
                                break;
                            case 40: // Bearbeitung fortsetzen Bewegung fortsetzen+Zw.halt
                                // G40, G50 and G60 end a mode: they flag the last queued object
                                // and clear the matching bits in iMark. G41, G42, G51, G52 and G61
                                // set bits instead. iMark goes into each new object's INTERN_MARK
                                // and is reset to 0 after every motion object, so set bits reach
                                // only the next motion object built.
                                if (_queue.Count > 0)
                                {
                                    gi2 = _queue[_queue.Count - 1];
                                    gi2.INTERN_MARK |= CNCGO_WR_OFF;
                                }
                                iMark &= ~CNCGO_WR_LEFT;
                                iMark &= ~CNCGO_WR_RIGHT;
                                break;
                            case 41: // SMC_CNCGO_WR_LEFT;
                                iMark |= CNCGO_WR_LEFT;
                                iMark &= ~CNCGO_WR_RIGHT;
                                break;
                            case 42: // SMC_CNCGO_WR_RIGHT;
                                iMark |= CNCGO_WR_RIGHT;
                                iMark &= ~CNCGO_WR_LEFT;
                                break;
                            case 50: // Beschleunigung und Fahrzeit erzwen
                                if (_queue.Count > 0)
                                {
                                    gi2 = _queue[_queue.Count - 1];
                                    gi2.INTERN_MARK |= CNCGO_SRP_OFF;
                                }
                                iMark &= ~CNCGO_SP_ON;
                                iMark &= ~CNCGO_RP_ON;
                                break;
                            case 51: // SMC_CNCGO_SP_ON
                                iMark |= CNCGO_SP_ON;
                                break;
                            case 52: // CNCGO_RP_ON
                                iMark |= CNCGO_RP_ON;
                                break;
                            case 53: // G53
                                // G53 drops every work offset, so later G90 coordinates get
                                // nothing added.
                                dXO = 0;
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
                                iG = 53;
                                break;
                            case 54: // G54 (für Anfahrt und Rückfahrt)
                                // G54 turns the axis words to its right into new offsets and puts
                                // the position back to the previous point, so those words cause no
                                // move. In both modes the formula reduces to offset = programmed
                                // value. With old offset 5, X20 under G90 gives dX = 25 and then
                                // dXO = 25 - 5 = 20.
                                if (bX)
                                {
                                    dXO = dX + (dXO - dXa) * iAR - dXO;
                                    dX = dXa;
                                }
                                if (bY_)
                                {
                                    dYO = dY + (dYO - dYa) * iAR - dYO;
                                    dY = dYa;
                                }
                                if (bZ)
                                {
                                    dZO = dZ + (dZO - dZa) * iAR - dZO;
                                    dZ = dZa;
                                }
                                if (bA)
                                {
                                    dAO = dA + (dAO - dAa) * iAR - dAO;
                                    dA = dAa;
                                }
                                if (bB)
                                {
                                    dBO = dB + (dBO - dBa) * iAR - dBO;
                                    dB = dBa;
                                }
                                if (bC)
                                {
                                    dCO = dC + (dCO - dCa) * iAR - dCO;
                                    dC = dCa;
                                }
                                if (bP)
                                {
                                    dPO = dP + (dPO - dPa) * iAR - dPO;
                                    dP = dPa;
                                }
                                if (bQ)
                                {
                                    dQO = dQ + (dQO - dQa) * iAR - dQO;
                                    dQ = dQa;
                                }
                                if (bU)
                                {
                                    dUO = dU + (dUO - dUa) * iAR - dUO;
                                    dU = dUa;
                                }
                                if (bV)
                                {
                                    dVO = dV + (dVO - dVa) * iAR - dVO;
                                    dV = dVa;
                                }
                                if (bW)
                                {
                                    dWO = dW + (dWO - dWa) * iAR - dWO;
                                    dW = dWa;
                                }
                                iG = 54;
                                bKeepGCode = false;
                                break;
                            case 55: // G55 (Anfahrt)
                                // G55 adds the programmed value to the existing offset and puts
                                // the position back. Under G90, old offset 5 and X20 give dX = 25,
                                // so dXO = 25. Under G91, dXO = dXa + 20 + 5 - dXa = 25 as well.
                                if (bX)
                                {
                                    dXO = dX + (dXO - dXa) * iAR;
                                    dX = dXa;
                                }
                                if (bY_)
                                {
                                    dYO = dY + (dYO - dYa) * iAR;
                                    dY = dYa;
                                }
                                if (bZ)
                                {
                                    dZO = dZ + (dZO - dZa) * iAR;
                                    dZ = dZa;
                                }
                                if (bA)
                                {
                                    dAO = dA + (dAO - dAa) * iAR;
                                    dA = dAa;
                                }
                                if (bB)
                                {
                                    dBO = dB + (dBO - dBa) * iAR;
                                    dB = dBa;
                                }
                                if (bC)
                                {
                                    dCO = dC + (dCO - dCa) * iAR;
                                    dC = dCa;
                                }
                                if (bP)
                                {
                                    dPO = dP + (dPO - dPa) * iAR;
                                    dP = dPa;
                                }
                                if (bQ)
                                {
                                    dQO = dQ + (dQO - dQa) * iAR;
                                    dQ = dQa;
                                }
                                if (bU)
                                {
                                    dUO = dU + (dUO - dUa) * iAR;
                                    dU = dUa;
                                }
                                if (bV)
                                {
                                    dVO = dV + (dVO - dVa) * iAR;
                                    dV = dVa;
                                }
                                if (bW)
                                {
                                    dWO = dW + (dWO - dWa) * iAR;
                                    dW = dWa;
                                }
                                iG = 55;
                                bKeepGCode = false;
                                break;
                            case 56: // G56 (für Rückfahrt)
                                // G56 sets each offset to the previous point minus the programmed
                                // value in both modes. From dXa = 100, X30 under G90 gives dXO =
                                // 100 - (30 + old offset) + old offset = 70.
                                if (bX)
                                {
                                    dXO = dXa * (1 + iAR) - dX + dXO * (1 - iAR);
                                    dX = dXa;
                                }
                                if (bY_)
                                {
                                    dYO = dYa * (1 + iAR) - dY + dYO * (1 - iAR);
                                    dY = dYa;
                                }
                                if (bZ)
                                {
                                    dZO = dZa * (1 + iAR) - dZ + dZO * (1 - iAR);
                                    dZ = dZa;
                                }
                                if (bA)
                                {
                                    dAO = dAa * (1 + iAR) - dA + dAO * (1 - iAR);
                                    dA = dAa;
                                }
                                if (bB)
                                {
                                    dBO = dBa * (1 + iAR) - dB + dBO * (1 - iAR);
                                    dB = dBa;
                                }
                                if (bC)
                                {
                                    dCO = dCa * (1 + iAR) - dC + dCO * (1 - iAR);
                                    dC = dCa;
                                }
                                if (bP)
                                {
                                    dPO = dPa * (1 + iAR) - dP + dPO * (1 - iAR);
                                    dP = dPa;
                                }
                                if (bQ)
                                {
                                    dQO = dQa * (1 + iAR) - dQ + dQO * (1 - iAR);
                                    dQ = dQa;
                                }
                                if (bU)
                                {
                                    dUO = dUa * (1 + iAR) - dU + dUO * (1 - iAR);
                                    dU = dUa;
                                }
                                if (bV)
                                {
                                    dVO = dVa * (1 + iAR) - dV + dVO * (1 - iAR);
                                    dV = dVa;
                                }
                                if (bW)
                                {
                                    dWO = dWa * (1 + iAR) - dW + dWO * (1 - iAR);
                                    dW = dWa;
                                }
                                iG = 56;
                                bKeepGCode = false;
                                break;
                            case 60: // Ausweichen über
                                if (_queue.Count > 0)
                                {
                                    gi2 = _queue[_queue.Count - 1];
                                    gi2.INTERN_MARK |= CNCGO_AVL_OFF;
                                }
                                iMark &= ~CNCGO_AVL_ON;
                                break;
                            case 61:
                                iMark |= CNCGO_AVL_ON;
                                break; // Ausweichoption
                            case 70: // Mark2 auf 0 für selektierte Hilfsschalter
                                // G70 and G71 clear or set one bit of wMark2, chosen by the L
                                // value of the current switch slot. The shift applies after the
                                // subtraction, so L6 selects bit 2. Only L values 4 to 12 (bits 0
                                // to 8) are used. wMark2 is not reset per block and goes into
                                // every object's INTERN_MARK2.
                                if (iHM < MAX_IPOSWITCHES && dL[iHM] >= 4 && dL[iHM] <= 12)
                                    wMark2 &= (ushort)(~(1 << (int)dL[iHM] - 4));
                                break;
                            case 71: // Mark2 auf 1 für selektierte Hilfsschalter
                                if (iHM < MAX_IPOSWITCHES && dL[iHM] >= 4 && dL[iHM] <= 12)
                                    wMark2 |= (ushort)(1 << (int)dL[iHM] - 4);
                                break;
                            case 90: // absolute Wegangabe
                                iAR = 0;
                                break;
                            case 91: // relative Wegangabe
                                iAR = 1;
                                break;
                            case 98: // absolute Angabe des Kreismittelpunktes
                                // G98 makes I/J relative to the work offset and G99 relative to
                                // the previous point when the center is made absolute below.
                                iIJAR = 0;
                                break;
                            case 99: // relative Angabe des Kreismittelpunktes
                                iIJAR = 1;
                                break;
                            default:
                                // Any other G number, such as G4 or G7, becomes the modal iG. G4
                                // becomes a dwell after the loop, and G7 queues nothing.
                                iG = GetIValue();//evtl. nur vorbeugen wegen break!!!
                                break; // ungueltige Angabe
                        }
                        break;
                    case 'H': // Hilfschalter Ha(α)
                        // H fills the next switch slot. iHM counts the H words read so far, and
                        // any L or O word read before it, to its right, went into the same slot.
                        // Once three H words are read, further H, L and O words are ignored.
                        if (iHM < MAX_IPOSWITCHES)
                        {
                            iH[iHM] = GetIValue();
                            iHM += 1;
                            bKeepGCode = true;
                        }
                        else
                        {
                            continue;
                        }
                        break;
                    case 'I': // x-Kreismittelpunkt
                        dI = GetDValue();
                        bKeepGCode = true;
                        break;
                    case 'J': // y-Kreismittelpunkt
                        dJ = GetDValue();
                        bKeepGCode = true;
                        break;
                    case 'K': // z-Kreismittelpunkt
                        // K serves as the normal's z for G16, the turn angle for 2D circles, the
                        // dwell time for G4, the rotation for G8/G9 and the condition for G20.
                        dK = GetDValue();
                        bKeepGCode = true;
                        bK = true;
                        break;
                    case 'L': // Hilfsschalterspezifische x-Koordinate bei wah1=0 oder spez.Wert (wah1)
                        // L stores a switch position for the current slot and sets that slot's bit
                        // in dwOorL, marking it as a path distance. An O word clears the bit,
                        // making the slot a fraction of the block.
                        if (iHM < MAX_IPOSWITCHES)
                        {
                            dL[iHM] = GetDValue();
                            dwOorL |= (uint)1 << iHM;
                        }
                        else
                        {
                            continue;
                        }
                        break;
                    case 'M': // M-Funktion
                        // An M word makes this block an administrative object; the M branch after
                        // the loop takes precedence over any geometry the block holds.
                        iM = GetIValue();
                        bMLine = true;
                        bKeepGCode = false;
                        break;
                    case 'N': // Bei N-Wort wird die Satznr ausgelesen
                        iLineNumberDecoded = GHelpers.ReadSentenceNumber(GetWord);
                        break;
                    case 'O': // Koordinatendifferenz der Z-Achse zum Hilfsfunktionspunkt bei wah0 = 0
                        // If one slot gets both L and O, the word further left wins because it is
                        // read last. In a block with an M word the O value is not stored, but its
                        // variable name still makes a G36/G37 to its left throw.
                        if (GetWord.Type == GVType.VAREXP)
                            varName = GetWord.VarExp;
                        if (!futureMFunc)
                        {
                            if (iHM < MAX_IPOSWITCHES)
                            {
                                dOo[iHM] = GetDValue();
                                dwOorL &= (ulong)~(1 << iHM);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        break;
                    case 'P': // aax-Koordinate Drehachse X(α)
                        wAuxData |= 64;     // wenn A1-Bit für Schr.zugr. zadis aktivier vor L.
                        dP = dP * iAR + GetDValue() + dPO * (1 - iAR);
                        bP = true;
                        bKeepGCode = true;
                        break;
                    case 'Q': // aay-Koordinate Drehachse Y(α)
                        wAuxData |= 128;    // wenn A2-Bit für Schr.zugr. zadis aktivier vor L.
                        dQ = dQ * iAR + GetDValue() + dQO * (1 - iAR);
                        bQ = true;
                        bKeepGCode = true;
                        break;
                    case 'R': // Kreisbahnradius
                        // R above 0 selects radius interpolation for G2/G3, and for G8/G9 a value
                        // up to 1 is the axis ratio of an ellipse whose ends have equal y
                        // distances.
                        dR = GetDValue();
                        bKeepGCode = true;
                        break;
                    case 'S': // S- Funktion
                        // S n sets bit n-1 of the profile word, S -n clears it and S0 clears all;
                        // S3 sets bit 2. The word persists between blocks and is written to both
                        // ends of every object.
                        int intS = GetIValue();
                        if (intS < 0) // Kontinuierlicher Block
                            wSProfile &= (ushort)~(1 << (-intS - 1));
                        else if (intS > 0)
                            wSProfile |= (ushort)(1 << (intS - 1));
                        else
                            wSProfile = 0;
                        break;
                    case 'T':
                        // T gives the dwell time for G4 and the swept angle for G2/G3 in either
                        // plane mode.
                        dT = GetDValue();
                        bT = true;
                        bKeepGCode = true;
                        break;
                    case 'U':
                        // Without A in the block, U is a position like X and takes over the slot's
                        // aux bit from A. If A was read already, to its right, U is stored as the
                        // raw number.
                        if (!bA) // wenn A-Bit für Schr.zugr. zadis aktivier vor U muss absolute Achspos.ang. erfolgen
                        {
                            wAuxData |= 256;
                            wAuxData &= 0xfff7;
                            dU = dU * iAR + GetDValue() + dUO * (1 - iAR);
                        }
                        else
                            dU = GetDValue();
                        bU = true;
                        bKeepGCode = true;
                        break;
                    case 'V':
                        if (!bB) // wenn A-Bit für Schr.zugr. zadis aktivier vor V muss absolute Achspos.ang. erfolgen
                        {
                            wAuxData |= 512;
                            wAuxData &= 0xffef;
                            dV = dV * iAR + GetDValue() + dVO * (1 - iAR);
                        }
                        else
                            dV = GetDValue();
                        bV = true;
                        bKeepGCode = true;
                        break;
                    case 'W':
                        if (!bC) // wenn A-Bit für Schr.zugr. zadis aktivier vor W muss absolute Achspos.ang. erfolgen
                        {
                            wAuxData |= 1024;
                            wAuxData &= 0xffdf;
                            dW = dW * iAR + GetDValue() + dWO * (1 - iAR);
                        }
                        else
                            dW = GetDValue();
                        bW = true;
                        bKeepGCode = true;
                        break;
                    case 'X':
                        wAuxData |= 1;      // wenn X-Bit für Schr.zugr. zadis aktivier vor X
                        dX = dX * iAR + GetDValue() + dXO * (1 - iAR);
                        bX = true;
                        bKeepGCode = true;
                        break;
                    case 'Y':
                        wAuxData |= 2;      // wenn Y-Bit für Schr.zugr. zadis aktivier vor Y
                        dY = dY * iAR + GetDValue() + dYO * (1 - iAR);
                        bY_ = true;
                        bKeepGCode = true;
                        break;
                    case 'Z':
                        wAuxData |= 4;      // wenn Z-Bit für Schr.zugr. zadis aktivier vor Z
                        dZ = dZ * iAR + GetDValue() + dZO * (1 - iAR);
                        bZ = true;
                        bKeepGCode = true;
                        break;
                    // Absolute Beschleunigungs- und Verzögerungswerte (in Einheiten/sec^2)
                    case 'Ì':
                        // Each of these addresses sets acceleration (positive value) or
                        // deceleration (negative value) for the additional-axis slot given as the
                        // first argument, and some slots can be reached through two addresses. A
                        // magnitude below 1e-4 ends decoding with SMC_DEC_ACC_TOO_LITTLE, for
                        // deceleration as well.
                        if (!SMC_SetAddAxAccDecValue(4, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'Í':
                        if (!SMC_SetAddAxAccDecValue(5, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'Î':
                        if (!SMC_SetAddAxAccDecValue(6, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'Ñ':
                        if (!SMC_SetAddAxAccDecValue(0, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'Û':
                        if (!SMC_SetAddAxAccDecValue(2, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'Ü':
                        if (!SMC_SetAddAxAccDecValue(3, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'à':
                        if (!SMC_SetAddAxAccDecValue(4, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'á':
                        if (!SMC_SetAddAxAccDecValue(5, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'â':
                        if (!SMC_SetAddAxAccDecValue(6, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'å':
                        if (!SMC_SetAddAxAccDecValue(1, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    // Absolute Vorschubwerte
                    case 'æ':
                        // These set the feed of one additional-axis slot. SMC_NewObject copies the
                        // array into each object's VELADDAX, where G0 uses slot 0 and the override
                        // after queuing uses slots 1 to 7.
                        adF[4] = GetDValue();
                        break;
                    case 'ç':
                        adF[5] = GetDValue();
                        break;
                    case 'è':
                        adF[6] = GetDValue();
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
                    // die Bestandteile können auch mit Leerzeichen getrennt sein,
                    // so dass diese Worte extra behandelt werden müssen
                    case ' ':
                    // Separator elements are skipped, as are unknown addresses in the default
                    // branch.
                    case '\t':
                    case '\r':
                    case '\n':
                    case '(':
                        break;
                    default:
                        continue;
                } // switch
            } // for

            // A modal G4 with a K or T word becomes an administrative object with M value -1 and
            // the time in dK, where T wins over K. A modal G75 becomes one with M value -2.
            // Because iG is modal, a later block with only K3 dwells again while iG stays 4.
            if (bKeepGCode)
                if ((bK || bT) && iG == 4)		// G-Funktion: Verweilzeit
                {
                    bMLine = true;
                    iM = -1;
                    if (bT) dK = dT;
                }
                else if (bKeepGCode && iG == 75)// Hilfsschalterpos statisch wahlweise
                {
                    bMLine = true;
                    iM = -2;
                }


            // This flag is set anew for every block reaching this point, so a block that queues
            // nothing counts as a motion for the next start point.
            bLastObjectWasAdministrative = false;// Jetzt zuerst SMC-Funktionen abarbeiten
            if (bMLine) // M-Funktion
            {
                // HELPID[0] takes the M number cast to short, T1 the K value or dwell time, and T2
                // the L value of switch slot 0. Switch positions are not placed on these objects.
                SMC_NewObject();
                gi.MOVTYP = 120;        // Administratives Objekt
                gi.HELPID[0] = (short)iM;   // 1 Byte M-Funktion => [-128,127]
                gi.T1 = dK;             // Verweilzeit (Wartezeit) in sec
                gi.T2 = dL[0];          // Restbahninformation
                AddToQueue(gi);
                bLastObjectWasAdministrative = true;
            }
            else if (bKeepGCode) // CNC-Funktion
            {
                // G2/G3 first check that the data describes a circle; if it does not, bCircLine
                // turns the block into a G1 line. The X and Y aux bits, plus Z in 3D, are set
                // because a circle moves those axes.
                if (iG == 2 || iG == 3)  // Kreisbogen = linear wenn: Zwei/Drei-D-Linie oder |P1-P2| <> |Sm-P1| <> |P2-Sm|
                {							// ohne Mittelp. & gleicher Ra. oder 3D-Bogen, der keine voll.Kr.bahn ist
                    if (b3DMode) wAuxData |= 7; else wAuxData |= 3;
                    bCircLine = false;
                    // In radius form the chord, projected onto the plane in 3D, must lie between
                    // eps and 2R; with R 5, a chord of 12 becomes a line. The swept angle is 0
                    // here, so CreateCircle derives the arc from the end point.
                    if (dR > 0)
                    {
                        if (b3DMode)
                        { // transponierte Matrix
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
                        d = v.Length(); // l
                        dCircleAngle = 0;
                        dT = 0;
                        if (d > 2 * dR + g_fSMC_CNC_EPS || d < g_fSMC_CNC_EPS) bCircLine = true;
                    }
                    else
                    {
                        // I/J become an absolute center, and in 3D K is treated the same way. For
                        // example, from previous point (10, 0), G99 I-10 J0 gives center (0, 0).
                        if (iIJAR == 1) // Kreisbogenwinkel in ° (~Laufzeit) ; beheben Nullwert, falls sinnvoll!
                        {
                            dI = dI + dXa;
                            dJ = dJ + dYa;	// AS-bezogen
                            if (b3DMode) dK = dK + dZa;
                        }
                        else
                        {
                            dI = dI + dXO;
                            dJ = dJ + dYO;	// WST-bezogen
                            if (b3DMode) dK = dK + dZO;
                        }
                        // A T word, or K in 2D, gives the total swept angle; values below 1e-4 or
                        // above 1080, which is three full turns, make a line. Without one, the
                        // start and end distances from the center must agree within 1e-4.
                        if ((bK && !b3DMode) || bT)
                        { // K nicht für 3DMode verwendbar!
                            // Kreisbogenwinkel bzw. Anzahl der Kreisumläufe gegeben
                            if (bT) dCircleAngle = dT; else dCircleAngle = dK;

                            if (dCircleAngle < g_fSMC_CNC_EPS_RELUCTANT || dCircleAngle > 3 * 360) bCircLine = true;
                        }
                        else
                        {
                            dCircleAngle = 0;
                            if (!b3DMode) // 2D-Modus
                            {
                                v.x = dXa - dI;
                                v.y = dYa - dJ;
                                dPhi1 = v.Length(); // l1
                                v.x = dX - dI;
                                v.y = dY - dJ;
                                dPhi2 = v.Length(); // l2
                            }
                            else
                            {
                                v3D.x = dXa - dI;
                                v3D.y = dYa - dJ;
                                v3D.z = dZa - dK;
                                v.x = v3DX.ScalProd(v3D);
                                v.y = v3DY.ScalProd(v3D);
                                dPhi1 = v.Length();     // l1
                                v3D.x = dX - dI;
                                v3D.y = dY - dJ;
                                v3D.z = dZ - dK;
                                v.x = v3DX.ScalProd(v3D);
                                v.y = v3DY.ScalProd(v3D);
                                dPhi2 = v.Length(); // l2
                            }
                            if (Math.Abs(dPhi1 - dPhi2) > g_fSMC_CNC_EPS_RELUCTANT) bCircLine = true;
                        }
                        // In 3D the center is turned into plane coordinates with the transposed
                        // plane matrix, matching the start point and chord that CreateCircle gets
                        // below.
                        if (b3DMode)
                        { // cp in 2D-Koordinatensys., I,J,K im 3D-Koordinatensys.
                            v3D.x = dI;
                            v3D.y = dJ;
                            v3D.z = dK;
                            Matrix3 mm = new Matrix3(v3DX, v3DY, v3DN);
                            mm.Transpone();
                            v2 = mm.Times(v3D);
                            dI = v2.x;
                            dJ = v2.y;
                            dK = v2.z;
                        }
                    }
                    if (bCircLine) iG = 1; // als lineare Interpolation behandeln
                }
                // SMC_NewObject runs for every geometry block, so object numbers advance even when
                // the switch below queues nothing.
                SMC_NewObject();
                if (gi.MODE_3D)
                    if (iG == 5 || iG == 6 || iG == 8 || iG == 9)
                    {
                        wErrorID = SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED;
                        return true;
                    }
                // iG is modal, so a block holding only coordinates repeats the last interpolation:
                // after G1, X20 alone queues another line.
                switch (iG) // CNC-Funktion (G)
                {
                    case 00: // Eilgangsbewegung
                        {
                            // Rapid moves use the feed, acceleration and deceleration of slot 0
                            // when these are positive, and end at full feed. iSt 0 makes the next
                            // spline start with its chord as start tangent.
                            gi.MOVTYP = 100;
                            // Geschwindigkeiten
                            if (gi.VELADDAX[0] > 0)
                            {
                                gi.VEL = gi.VELADDAX[0];            // Vorschubgeschwindigkeit ist addit.0-Achswert
                                gi.VEL_END = gi.VEL;        // Endgeschwindigkeit=Geschw.bez.auf0-Achse
                            }
                            // Max.Beschleunigungswerte := 0-Achsbeschl.
                            if (gi.ACCADDAX[0] > 0)
                                gi.ACCEL = gi.ACCADDAX[0];
                            if (gi.DECADDAX[0] > 0)
                                gi.DECEL = gi.DECADDAX[0];
                            // GeometrielängenParameter:= Punktdiff.im Kartkoord.sys.
                            gi.CalcLength();
                            // Berechnung des Zielpunktes	  (geklaut im Einschleifungsteil)
                            gi.CalcDestPoint();
                            AddToQueue(gi);
                            iSt = 0;
                            iSpl = 0;
                            iMark = 0;
                            break;
                        }
                    case 01: // Lineare Interpolation
                        {
                            // A G1 that keeps X and Y becomes administrative: type 102 when Z also
                            // stays, 101 when only Z moves in 2D mode, while in 3D a Z-only move
                            // stays a line. iSt -1 marks a non-spline object, whose tangent a
                            // following spline takes as its start tangent.
                            gi.MOVTYP = 1;
                            if (dXa == dX && dYa == dY)
                            {
                                if (dZa == dZ)
                                    gi.MOVTYP = 102;		// Administratives Objekt (Weg-Geschw.-Infozusatz)
                                else
                                    if (!b3DMode)
                                        gi.MOVTYP = 101;	// Administratives Objekt (Geschw.-Info)
                            }
                            // GeometrielängenParameter:= Punktdiff.im Kartkoord.sys.
                            gi.CalcLength();
                            // Berechnung des Zielpunktes	  (geklaut im Einschleifungsteil)
                            gi.CalcDestPoint();
                            AddToQueue(gi);
                            iSt = -1;
                            iMark = 0;
                            break;
                        }
                    case 02: // CLW-Kreisinterpolation
                    case 03: // CCLW-Kreisinterpolation
                        {
                            // In 3D the previous point and chord are turned into plane
                            // coordinates, and the third component gives the helix height: start
                            // in P4, rise in P5. In 2D, Z plays that role. CreateCircle queues one
                            // object per full turn plus the rest, and moves the current point for
                            // angle-given arcs.
                            ArcDir dir = iG == 02 ? ArcDir.CLW : ArcDir.CCLW;
                            if (b3DMode)
                            {
                                Matrix3 m = new Matrix3(v3DX, v3DY, v3DN).Transpose();
                                Vector3 vA = m.Times(dXa, dYa, dZa);
                                Vector3 vD = m.Times(dX - dXa, dY - dYa, dZ - dZa);

                                CreateCircle(GeoHelpers.Proj2D(vA), GeoHelpers.Proj2D(vD), vA.z, vD.z, dir);
                            }
                            else
                                CreateCircle(new Vector2(dXa, dYa), new Vector2(dX - dXa, dY - dYa), dZa, dZ - dZa, dir);
                            iSt = -1;
                            iMark = 0;
                            break;
                        }
                    case 06:
                        {
                            gi.MOVTYP = 5;
                            gi.P1 = 0;
                            gi.P2 = 2 * dXa + 2 * dX - 4 * dI;
                            gi.P3 = 4 * dI - 3 * dXa - dX;
                            gi.P4 = dXa;
                            gi.P5 = 0;
                            gi.P6 = 2 * dYa + 2 * dY - 4 * dJ;
                            gi.P7 = 4 * dJ - 3 * dYa - dY;
                            gi.P8 = dYa;
                            gi.T1 = 0;
                            gi.T2 = 1;

                            gi.CalcLength();
                            // Berechnung des Zielpunktes	  (geklaut im Einschleifungsteil)
                            gi.CalcDestPoint();
                            AddToQueue(gi);
                            iSt = -1;
                            iMark = 0;
                            break;
                        }
                    case 5:
                    case 10: // 3D-Spline
                        {
                            // G5 (planar) and G10 (spatial) segments are stored with start and end
                            // x in P1/P2, y in P5/P6 and z in P9/P10, and start and end tangents
                            // in P3/P7/P11 and P4/P8/P12 before TransfSplHP. A block that does not
                            // move X and Y, and Z for G10, ends the run and queues nothing.
                            if (dXa == dX && dYa == dY && (iG == 5 || dZa == dZ))
                            {
                                iSt = 0;
                                iSpl = 0;
                            }
                            else
                            {
                                b = true;
                                bFirstObject = true;
                                i = 0;
                                gi.MOVTYP = 5;
                                gi.T1 = 0;
                                gi.T2 = 1;
                                gi.P1 = dXa;
                                gi.P5 = dYa;
                                gi.P2 = dX;
                                gi.P6 = dY;
                                if (iG == 10)
                                {
                                    gi.MOVTYP = 10;
                                    gi.P9 = dZa;
                                    gi.P10 = dZ;
                                    gi.MODE_3D = true;
                                }

                                //In der Einschleifung wird P1 bis P8 benoetigt!!!
                                IGeoInfo temp = null;
                                // This looks for the newest non-administrative object. If the
                                // queue holds only administrative objects or is empty,
                                // bFirstObject stays true, which guards the temp.MOVTYP read in
                                // the next test.
                                while (b && i < _queue.Count)
                                {
                                    temp = _queue[_queue.Count - 1 - i];
                                    if (!temp.IsAdministrative())
                                    {
                                        bFirstObject = false;
                                        b = false;
                                    }
                                    i++;
                                }
                                Vector3 vTa = new Vector3(0, 0, 0), vT = new Vector3(0, 0, 0);
                                // A new run starts after a non-spline object, at the program
                                // start, or when the spline type changes; the end tangent is the
                                // chord direction. The start tangent is the chord after G0, G92 or
                                // a standstill (iSt 0), otherwise the stored vT of the last
                                // object, flattened for G5.
                                if ((iSt <= 0) || (bFirstObject) || iG != temp.MOVTYP)
                                {
                                    iSpl = 0;
                                    Vector3 vd = new Vector3(dX - dXa, dY - dYa, iG == 10 ? dZ - dZa : 0);
                                    vT = vd.Normalized();
                                    if (iSt == 0)
                                        vTa = vT;
                                    else
                                    {
                                        Vector3 v1 = new Vector3(this.vT.x, this.vT.y, iG == 10 ? this.vT.z : 0);
                                        vTa = v1.Normalized();
                                    }
                                    if (vTa.Length() == 0)
                                        vTa = vT;
                                    iSt = 1;
                                }
                                else
                                {
                                    // When the run continues, the tangent at the shared point runs
                                    // from the point two blocks back to the new end. For points
                                    // (0,0), (1,1) and (2,0), the direction at (1,1) is (1,0). The
                                    // previous segment's end tangent is turned to it with its
                                    // length kept, and that queued segment is recomputed in place.
                                    Vector3 va = new Vector3(dX - dXaa, dY - dYaa, iG == 10 ? dZ - dZaa : 0);
                                    vTa = va.Normalized();
                                    Vector3 v1 = new Vector3(dX - dXa, dY - dYa, iG == 10 ? dZ - dZa : 0);
                                    vT = v1.Normalized();
                                    //Nachbearbeitung des vorhergehenden Polynomsatzes
                                    temp.TransfSplPH();

                                    double l = new Vector3(temp.P4, temp.P8, iG == 10 ? temp.P12 : 0).Length();
                                    temp.P4 = vTa.x * l;
                                    temp.P8 = vTa.y * l;
                                    temp.P12 = vTa.z * l;

                                    temp.TransfSplHP();
                                    temp.CalcLength();
                                    temp.CalcDestPoint();
                                }
                                Vector3 v = new Vector3(gi.P1 - gi.P2, gi.P5 - gi.P6, iG == 10 ? gi.P9 - gi.P10 : 0);
                                // Both tangents are scaled to a third of the chord length times
                                // KARD_SPL_LAMBDA, so a chord of 6 gives tangents of length 2.
                                double fBroad = v.Length() * KARD_SPL_LAMBDA / 3.0;
                                vTa *= fBroad;
                                vT *= fBroad;
                                gi.P3 = vTa.x;
                                gi.P7 = vTa.y;
                                gi.P11 = vTa.z;
                                gi.P4 = vT.x;
                                gi.P8 = vT.y;
                                gi.P12 = vT.z;

                                gi.TransfSplHP();
                                gi.CalcLength();
                                gi.CalcDestPoint();
                                AddToQueue(gi);
                                // iSpl counts the segments of the current run; a following
                                // non-spline object uses it to go back and align the run's last
                                // tangent.
                                iSpl += 1;
                                iMark = 0;
                                break;
                            }
                            break;
                        }
                    case 08: // rechtsherumkarthesischer Kreisbogen (im Raum auf Ebene D(4),D(8),D(12)=0)
                    case 9: // linksherumkartesischer Kreisbogen (im Raum auf Ebene D(4),D(8),D(12)=0)
                        {
                            // T1 = 1 marks an object not yet fitted as an ellipse. Only the
                            // fitting branches below set it to 0; otherwise the block becomes a
                            // line.
                            gi.T1 = 1;		// "Kreishalbmesser"; auf 1, falls Radiuskoord der zusätzl abhängenden Achsen
                            if (iIJAR == 1)
                            {
                                dI = dI + dXa;
                                dJ = dJ + dYa;	// AS-bezogen
                            }
                            else
                            {
                                dI = dI + dXO;
                                dJ = dJ + dYO;	// WST-bezogen
                            }
                            gi.P1 = dI;		// Center X
                            gi.P2 = dJ;	// Center Y
                            // K gives the ellipse rotation in degrees; it is stored in radians in
                            // P7, with its cosine and sine in P3 and P4, while P1 and P2 hold the
                            // center.
                            gi.P7 = dK / 180f * Math.PI;	// Drehwinkel  (°)	 (~Laufzeit)
                            gi.P3 = Math.Cos(gi.P7);		// cos()	 (~Laufzeit)
                            gi.P4 = Math.Sin(gi.P7);		// sin()	 (~Laufzeit)

                            // Start and end are taken relative to the center and rotated by -P7,
                            // so the ellipse axes line up with x and y.
                            v.x = gi.START_POS.X - gi.P1;
                            v.y = gi.START_POS.Y - gi.P2;

                            v2D.x = gi.DEST_POS.X - gi.P1;
                            v2D.y = gi.DEST_POS.Y - gi.P2;

                            //Drehung um -gi.P7
                            v.Rotate(-gi.P7);
                            //Drehung um -gi.P7
                            v2D.Rotate(-gi.P7);

                            if (Math.Abs((Math.Abs(v.y) - Math.Abs(v2D.y))) < g_fSMC_CNC_EPS)
                            { // G.halbachsen a,b sind gleich  (~KreisLaufzeit?)
                                // When both ends have equal |y|, y is divided by R, taken as the
                                // axis ratio in (0, 1]. This needs |x| to match as well and the
                                // start not to lie at the center.
                                if (Math.Pow(v.x, 2) + Math.Pow(v.y, 2) > 0 && dR > 0 && dR <= 1 && Math.Abs(Math.Abs(v.x) - Math.Abs(v2D.x)) < g_fSMC_CNC_EPS)
                                {
                                    v.y = v.y / dR;
                                    v2D.y = v2D.y / dR;
                                    gi.P8 = dR;
                                    gi.P5 = v.Length();
                                    gi.P6 = gi.P5 * gi.P8;
                                    gi.T1 = 0;
                                }
                            }
                            else
                            {
                                // Otherwise the y scale s is chosen so that both ends lie on one
                                // circle: x1² + s²y1² = x2² + s²y2² gives s² = (x2² - x1²)/(y1² -
                                // y2²), and only s² ≥ 1 is accepted. For example, start (0, 2) and
                                // end (3, 1) give s² = 3, so P5 = √12 along x and P6 = P5/√3 = 2
                                // along y.
                                dist = (Math.Pow(v2D.x, 2) - Math.Pow(v.x, 2)) / (Math.Pow(v.y, 2) - Math.Pow(v2D.y, 2));
                                if (dist >= 1)
                                {
                                    dist = Math.Sqrt(dist);
                                    v.y = v.y * dist;
                                    v2D.y = v2D.y * dist;
                                    gi.P8 = 1 / dist;
                                    gi.P5 = v.Length();
                                    gi.P6 = gi.P5 * gi.P8;
                                    gi.T1 = 0;
                                }
                            }
                            if (gi.T1 == 0)
                            {					// echt kartesisch
                                // T1 is the start angle and T2 the sweep in the scaled frame, made
                                // negative for G8, and a sweep near 0 becomes 360. CalcDestPoint
                                // is not called here.
                                gi.T1 = MathU.fmod(Math.Atan2(v.y, v.x) / Math.PI * 180, 360);
                                dPhi2 = MathU.fmod((Math.Atan2(v2D.y, v2D.x) / Math.PI * 180 - gi.T1), 360);
                                if (iG == 8) dPhi2 -= 360;
                                if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS) dPhi2 = 360;

                                gi.T2 = dPhi2;	// Winkel der Teilbahn: Winkel des Endpunktes - Winkel des Startpunktes (Sm)
                                gi.MOVTYP = (short)iG;
                            }
                            else
                            {
                                gi.MOVTYP = 1;
                            }
                            gi.CalcLength();
                            AddToQueue(gi);
                            iSt = -1;
                            iMark = 0;
                            break;
                        }
                    case 92: // 0-Satz
                        {
                            // G92 queues a zero-length rapid object at the current point, with VEL
                            // 1, and resets spline and mark state.
                            gi.MOVTYP = 100;
                            gi.START_POS = new PosInfo(gi.DEST_POS);
                            gi.LENGTH = 0;
                            gi.VEL = 1;
                            AddToQueue(gi);
                            iSt = 0;
                            iSpl = 0;
                            iMark = 0;
                            break;
                        }
                    case 04: break; // Verweilzeit
                    case 07: break; // OK*1,OK*2,OK*3; bei Mar2 ab Satz immer auf 0?
                }
                // When this block queued objects, the newest one is adjusted first, then the
                // block's switch positions are placed on its objects.
                if (iAddedObjects > 0)
                {
                    if (_queue.Count > 0)
                    {
                        gi2 = _queue[_queue.Count - 1];
                        // For an object that moves none of X, Y or Z (type 102), path feed,
                        // acceleration and deceleration come from additional axes, each taken from
                        // the first slot that has a positive value and moves more than eps; slot 1
                        // (Z) is skipped in 3D mode. The axis value is divided by the
                        // travel-to-LENGTH ratio, so axis feed 600 with travel 20 over LENGTH 10
                        // gives VEL 300.
                        if (gi2.MOVTYP == 102)
                        {
                            bOverwriteVel = bOverwriteAcc = bOverwriteDec = true;
                            for (i = b3DMode ? 2 : 1; i <= 7; i++)
                            {
                                if (gi2.VELADDAX[i] > 0 || gi2.ACCADDAX[i] > 0 || gi2.DECADDAX[i] > 0)
                                {
                                    switch (i)
                                    {
                                        case 1:
                                            d = Math.Abs(gi2.DEST_POS.Z - gi2.START_POS.Z);
                                            break;
                                        case 2:
                                            d = Math.Abs(gi2.DEST_POS.A1 - gi2.START_POS.A1);
                                            break;
                                        case 3:
                                            d = Math.Abs(gi2.DEST_POS.A2 - gi2.START_POS.A2);
                                            break;
                                        case 4:
                                            // Slots 4 to 6 measure A, B or C when their aux bit
                                            // (8, 16, 32) is set and U, V or W otherwise,
                                            // following the bit choice made while reading the
                                            // words.
                                            if ((gi2.DEST_POS.AUXDATA & 8) > 0) d = Math.Abs(gi2.DEST_POS.AA - gi2.START_POS.AA);
                                            else d = Math.Abs(gi2.DEST_POS.A3 - gi2.START_POS.A3);
                                            break;
                                        case 5:
                                            if ((gi2.DEST_POS.AUXDATA & 16) > 0) d = Math.Abs(gi2.DEST_POS.BB - gi2.START_POS.BB);
                                            else d = Math.Abs(gi2.DEST_POS.A4 - gi2.START_POS.A4);
                                            break;
                                        case 6:
                                            if ((gi2.DEST_POS.AUXDATA & 32) > 0) d = Math.Abs(gi2.DEST_POS.CC - gi2.START_POS.CC);
                                            else d = Math.Abs(gi2.DEST_POS.A5 - gi2.START_POS.A5);
                                            break;
                                        case 7:
                                            d = Math.Abs(gi2.DEST_POS.A6 - gi2.START_POS.A6);
                                            break;
                                    }
                                    if (d > g_fSMC_CNC_EPS)
                                    {
                                        dFactor = d / gi2.LENGTH;
                                        if (gi2.VELADDAX[i] > 0 && bOverwriteVel)
                                        {
                                            gi2.VEL = gi2.VELADDAX[i] / dFactor;
                                            if (gi2.VEL_END > 0)
                                                gi2.VEL_END = gi2.VEL;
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
                        }
                        // dCompleteLength now holds the whole path of the block: the newest
                        // object's length plus any full turns that CreateCircle added.
                        dCompleteLength += gi2.LENGTH;
                        // The block's objects are visited newest first. dPhi1 starts at 1 and
                        // loses each object's share, so it becomes the fraction of the block
                        // before that object. dPhi2 is the object's own share, or 1 when the block
                        // has no length.
                        dPhi1 = 1;
                        for (j = 0; j < iAddedObjects; j++)
                        {
                            gi2 = _queue[_queue.Count - 1 - j];
                            if (dCompleteLength > 0)
                            {
                                dPhi2 = gi2.LENGTH / dCompleteLength;
                            }
                            else
                            {
                                dPhi2 = 1;
                            }
                            dPhi1 -= dPhi2;
                            for (i = 0; i < MAX_IPOSWITCHES; i++)
                            {
                                if (iH[i] == 0)
                                    gi2.HELPID[i] = 0;
                                else
                                {
                                    gi2.HELPID[i] = (short)iH[i];
                                    // An L slot holds a path distance from the block start, or
                                    // from its end when negative, and is turned into a fraction of
                                    // this object. With objects of 30 and 10 (total 40) and L35,
                                    // the 10-long object starts at 30 and gets 0.5. The 30-long
                                    // one gets 35/30 and is dropped below. Zero-length objects
                                    // keep the raw distance.
                                    if (((long)dwOorL & ((long)1 << i)) > 0)
                                    { // L
                                        if (gi2.LENGTH > 0)
                                        {
                                            if (dL[i] >= 0)
                                                gi2.HELPPOS[i] = ((dL[i]) - dPhi1 * dCompleteLength) / gi2.LENGTH;
                                            else
                                                gi2.HELPPOS[i] = ((dCompleteLength + dL[i]) - dPhi1 * dCompleteLength) / gi2.LENGTH;
                                        }
                                        else
                                        {
                                            if (dL[i] >= 0)
                                                gi2.HELPPOS[i] = ((dL[i]) - dPhi1 * dCompleteLength);
                                            else
                                                gi2.HELPPOS[i] = ((dCompleteLength + dL[i]) - dPhi1 * dCompleteLength);
                                        }
                                    }
                                    else
                                    {	// O
                                        // An O slot is a fraction of the whole block, rescaled to
                                        // this object. With the objects above, O 0.9 falls at (0.9
                                        // - 0.75)/0.25 = 0.6 on the 10-long object.
                                        if (dPhi2 > 0)
                                            gi2.HELPPOS[i] = (dOo[i] - dPhi1) / dPhi2;
                                        else
                                            gi2.HELPPOS[i] = dOo[i];
                                    }
                                }
                            }
                            // Switches placed outside 0 to 1 are removed by shifting the later
                            // slots down, and i steps back to recheck the slot that moved in, so
                            // each object keeps only the switches lying on it.
                            for (i = 0; i < MAX_IPOSWITCHES; i++)
                                if (gi2.HELPID[i] != 0 && (gi2.HELPPOS[i] < 0 || gi2.HELPPOS[i] > 1))
                                {
                                    //fehlerhafte pos. von hilfschalter, also aus menge entfernen
                                    gi2.HELPID[i] = 0;
                                    gi2.HELPPOS[i] = 0;
                                    for (k = i + 1; k < MAX_IPOSWITCHES; k++)
                                    {
                                        gi2.HELPPOS[k - 1] = gi2.HELPPOS[k];
                                        gi2.HELPID[k - 1] = gi2.HELPID[k];
                                    }
                                    gi2.HELPID[MAX_IPOSWITCHES - 1] = 0;
                                    gi2.HELPPOS[MAX_IPOSWITCHES - 1] = 0;
                                    i--; // eins mehr ausführen wegen der schiebung
                                }
                        }
                    }
                    // Switch data is used up once objects exist; if nothing was queued, the next
                    // block start clears the same data.
                    for (i = 0; i < MAX_IPOSWITCHES; i++)
                        iH[i] = 0;
                    dwOorL = 0;
                    iHM = 0;
                }

                // After a G1, circle, G6 or G8/G9 (iSt -1) ends a spline run, the last spline
                // segment's end tangent is turned to gi's GetTangent(0) direction, keeping its
                // length. The search skips the newest queued object, the one just built, and fails
                // with SMC_DEC_OUTQUEUE_RAN_EMPTY if no spline segment is found.
                if (iG != 5 && iG != 10 && iSt == -1)
                {
                    if (iSpl > 0)
                    {
                        i = 1;
                        // Tangente im letzten Punkt
                        vT = gi.GetTangent(0);
                        vT.Norm();

                        gi2 = null;

                        while (i < _queue.Count && (gi2 == null || (gi2.MOVTYP != 5 && gi2.MOVTYP != 10)))
                        {
                            gi2 = _queue[_queue.Count - 1 - i];
                            i++;
                        }
                        if (gi2 == null || (gi2.MOVTYP != 5 && gi2.MOVTYP != 10))
                        {
                            wErrorID = SMC_DEC_OUTQUEUE_RAN_EMPTY;
                            return true;
                        }

                        // Between TransfSplPH and TransfSplHP, P4, P8 and P12 hold the segment's
                        // end tangent, as when it was built; G5 segments keep z at 0.
                        gi2.TransfSplPH();
                        vD.x = gi2.P4;
                        vD.y = gi2.P8;
                        if (gi2.MOVTYP == 10)
                            vD.z = gi2.P12;
                        else
                            vD.z = 0;
                        v3D = vT;
                        if (gi2.MOVTYP == 5)
                            v3D.z = 0;
                        v3D.Norm();
                        gi2.P4 = v3D.x * vD.Length();
                        gi2.P8 = v3D.y * vD.Length();
                        if (gi2.MOVTYP == 10)
                            gi2.P12 = v3D.z * vD.Length();
                        gi2.TransfSplHP();
                        gi2.CalcLength();
                        gi2.CalcDestPoint();
                    }
                    iSpl = 0;
                }

                // After any object except G0, G92 or a spline standstill, vT keeps the
                // GetTangent(1) tangent of the newest non-administrative object. A spline that
                // starts a new run with iSt not 0 uses it as its start tangent.
                if (iSt != 0)
                {
                    b = true;
                    i = 0;
                    while (b && _queue.Count > i)
                    {
                        gi2 = _queue[_queue.Count - 1 - i];
                        if (!gi2.IsAdministrative())
                        {
                            b = false;
                            // Tangente im Startpunkt
                            vT = gi2.GetTangent(1);
                            vT.Norm();
                        }
                        i++;
                    }
                }
            }
            // Because the search restarts from the top, the first block in the list with the
            // target number is taken, whether it lies before or after the G20.
            if (iJumptoLine >= 0)
                iLn = 0;
            return false; //Dekodierung fortsetzen
        }
        /// <summary>
        /// Positive values set the slot's acceleration, negative ones its deceleration from the
        /// magnitude, and 0 clears both. The value is stored before the 1e-4 check, and a false
        /// result makes the caller stop decoding.
        /// </summary>
        private bool SMC_SetAddAxAccDecValue(uint byAddAxInArr, double fValue)
        {
            if (fValue > 0)
            {
                adAcc[byAddAxInArr] = fValue;
                if (fValue < g_fSMC_CNC_EPS_RELUCTANT)
                    return false;
            }
            else if (fValue < 0)
            {
                adDec[byAddAxInArr] = -fValue;
                if (-fValue < g_fSMC_CNC_EPS_RELUCTANT)
                    return false;
            }
            else
            {
                adAcc[byAddAxInArr] = 0;
                adDec[byAddAxInArr] = 0;
            }

            return true;
        }
        /// <summary>
        /// Loads the reused working object gi with the next object number, the current marks, every
        /// axis from the previous point (start) to the current point (destination), feeds, tool
        /// radius and plane. It clears LENGTH and P. Other fields, such as MOVTYP, T1, T2 and
        /// HELPID, keep their values from the previous object until a builder sets them, and
        /// AddToQueue queues a clone.
        /// </summary>
        private void SMC_NewObject()
        {
            iObjNo++;
            gi.OBJ_NR = iObjNo;
            // After the reverse loop, GetWord is the block's first word, its N word, so this is
            // the line that word came from.
            gi.SOURCELINE_NR = GetWord._iSourceLine;
            gi.INTERN_MARK = (ushort)iMark;
            gi.INTERN_MARK2 = (ushort)wMark2;
            gi.START_POS.X = dXa; gi.DEST_POS.X = dX;
            gi.START_POS.Y = dYa; gi.DEST_POS.Y = dY;
            gi.START_POS.Z = dZa; gi.DEST_POS.Z = dZ;
            gi.START_POS.AA = dAa; gi.DEST_POS.AA = dA;
            gi.START_POS.BB = dBa; gi.DEST_POS.BB = dB;
            gi.START_POS.CC = dCa; gi.DEST_POS.CC = dC;
            gi.START_POS.A1 = dPa; gi.DEST_POS.A1 = dP;
            gi.START_POS.A2 = dQa; gi.DEST_POS.A2 = dQ;
            gi.START_POS.A3 = dUa; gi.DEST_POS.A3 = dU;
            gi.START_POS.A4 = dVa; gi.DEST_POS.A4 = dV;
            gi.START_POS.A5 = dWa; gi.DEST_POS.A5 = dW;
            gi.START_POS.AUXDATA = wAuxData; gi.DEST_POS.AUXDATA = wAuxData;
            gi.START_POS.SPROFILE = wSProfile; gi.DEST_POS.SPROFILE = wSProfile;

            // Every object starts with VEL_END equal to VEL; the last queued object gets 0 when
            // the end marker is reached.
            gi.VEL_END = dF;
            gi.VEL = dF;
            gi.ACCEL = dAcc;
            gi.DECEL = dDec;

            adF.CopyTo(gi.VELADDAX, 0);
            adAcc.CopyTo(gi.ACCADDAX, 0);
            adDec.CopyTo(gi.DECADDAX, 0);

            gi.TOOLRADIUS = dD;
            gi.LENGTH = 0;
            for (int ii = 0; ii != gi.P.Length; ++ii)
            {
                gi.P[ii] = 0;
            }

            gi.MODE_3D = b3DMode;
            gi.vN = v3DN;
            gi.vX = v3DX;
            gi.vY = v3DY;
        }

        /// <summary>
        /// Reports the plane mode, the G90/G91 and G98/G99 modes, the work offsets of X, Y, Z and P
        /// to W (rotations given as 0, aux data 7) and the plane axes.
        /// </summary>
        public DecoderState GetState()
        {
            return new DecoderState(b3DMode, iAR == 0 ? GMode.MD_ABS : GMode.MD_INC, iIJAR == 0 ? GMode.MD_ABS : GMode.MD_INC, NewPosInfo(dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO, 7), v3DX, v3DY, v3DN);
        }
    }
}
