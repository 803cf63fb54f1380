/*
 * Rewrites G-code programs, held as flat lists of GElem words separated by GCodeNL line breaks, by
 * shifting them by an offset, scaling them, rotating them, normalizing them to complete absolute
 * sentences, reversing their direction, and renumbering them. MoveProgram, ScaleProgram and
 * RotateProgram walk the flat list with an index and keep modal state across sentences and
 * per-sentence flags that are reset at each line break. They insert words in place and move the
 * index past what they inserted. NormalizeProgram and ReverseProgram parse the words into
 * GSentence lists and run Normalize before any further step, because CreateBlockStructure asserts
 * that G55, G90, G91 and G99 are gone. ReverseProgram then runs CreateBlockStructure and Reverse,
 * and both paths finish with Simplify. Every public transform ends in RenumberProgram, which
 * rewrites all N numbers and the L targets of G20 jumps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CNCEditor;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// Contains functions for program transformations.
    /// </summary>
    public static class Trafos
    {
        #region Public Methods

        /// <summary>
        /// Applies <em>pos</em> to the G-code program in <em>words</em>.
        /// </summary>
        /// <param name="words">The G-Code program.</param>
        /// <param name="pos">The offfset to apply to the G-Code program.</param>
        /// <param name="bUse3DMode">
        /// If <em>true</em>, the program will be decoded in 3D mode.
        /// </param>
        /// <param name="log">The log function, may be <em>null</em>.</param>
        public static void MoveProgram(List<GElem> words, PosInfo pos, bool bUse3DMode, LogF log)
        {
            // Only the list reference is checked; an empty list still works, because the
            // artificial line break added next gives the loop one element.
            Trace.Assert(words != null);

            // The extra line break lets the last sentence get the same end-of-line processing
            // (completion of a G0, G54/G55 offset completion, G56 follow-up) as every other
            // sentence; it is removed after the loop.
            words.Add(new GCodeNL()); // convenience in loop below

            // curMode follows G90/G91 and governs axis words; offsMode follows G98/G99 and governs
            // the I/J/K centre words. A program starts with absolute axes and relative centres.
            var curMode = GMode.ABSOLUTE;
            var offsMode = GMode.RELATIVE;

            bool b3DMode = bUse3DMode; // mode in effect
            bool bMCodeSeen = false;

            // Stays true until a G0 or the first geometric G code introduces the offset.
            // iInsertG55Idx holds the list index of the current sentence's N word, which is where
            // an initial G0 sentence gets inserted.
            bool usesInitialZero = true;
            int iInsertG55Idx = 0;

            // Set once a G54 or G55 sentence has been completed with the offset values; after
            // that, absolute coordinates are no longer shifted. G53 clears it again.
            bool bOffsetApplied = false;
            bool bNeedMissingCoords = false;
            bool bG16Seen = false;
            bool bAddG54 = false;
            bool bAddG55 = false;
            bool bAddG56 = false;

            // usedCoords holds the axis bits (GetAxisInfo indexes, X=0 to W=7) named in the G0
            // being completed. uZeroCoords holds the axes whose zero relative move was dropped.
            // uSetOffset2Coords and uSetOffset3Coords hold the axes named in the current G54 and
            // G55 sentence.
            uint usedCoords = 0;
            uint uZeroCoords = 0;
            uint uSetOffset2Coords = 0;
            uint uSetOffset3Coords = 0;

            // -1 means that no G word has been read yet in the current sentence; the value is
            // reset at every line break.
            int iCurCode = -1;

            // Holds the axes that have appeared in an absolute geometric sentence, so that G56
            // words can choose between zero and the offset value. G5xCoords keeps copies of the
            // G56 sentence's axis words for the negated G55 that follows it.
            uint uAlreadyWrittenCoords = 0;
            List<GWord> G5xCoords = new List<GWord>();

            // The bound is re-read on each pass because the list grows and shrinks; after each
            // insertion the index is moved past the new elements so that they are not processed
            // again.
            for (var i = 0; i != words.Count; i++)
            {
                if (words[i] is GCodeNL) // new line
                {
                    // A G0 that carries the offset gets every nonzero offset axis it did not name.
                    // Example: pos X=5 Y=0 Z=2 and "G0 X10": X is in usedCoords and Y is zero, so
                    // only Z2 is added.
                    if (bNeedMissingCoords)
                    {
                        var adjust = CreateMissingCoords(pos, usedCoords);
                        // Once an offset sentence has taken over the shift in absolute mode, the
                        // added axes are written as 0 instead of the offset values.
                        if (bOffsetApplied && curMode == GMode.ABSOLUTE)
                        {
                            foreach (GElem ge in adjust)
                            {
                                ((GWord)ge).IntValue = 0;
                            }
                        }
                        // The words go in before the line break at i; adding their count puts i
                        // back on that line break.
                        words.InsertRange(i, adjust);
                        i += adjust.Count;
                        // If nothing was added and every axis named was dropped as a zero relative
                        // move, the sentence has no motion left. It is removed backwards from its
                        // line break through its N word, and i ends on the element before it, so
                        // the loop's increment resumes after the removed span.
                        if (adjust.Count == 0 && usedCoords == uZeroCoords)
                        {
                            // sentence without coordinates: remove it
                            while (!(words[i] is GWord) || ((GWord)words[i]).Address != 'N')
                            {
                                words.RemoveAt(i--);
                            }
                            words.RemoveAt(i--);
                        }
                    }

                    // The first G54 sentence that introduces the offset is completed with offset
                    // values for the nonzero axes it did not name; later ones are left as they are
                    // because bOffsetApplied is set.
                    if (bAddG54 && !bOffsetApplied)
                    {
                        var adjust = CreateMissingCoords(pos, uSetOffset2Coords);
                        words.InsertRange(i, adjust);
                        i += adjust.Count;
                        bOffsetApplied = true;
                    }

                    // This is the same completion as for G54, using the axes recorded for the G55
                    // sentence.
                    if (bAddG55 && !bOffsetApplied)
                    {
                        var adjust = CreateMissingCoords(pos, uSetOffset3Coords);
                        words.InsertRange(i, adjust);
                        i += adjust.Count;
                        bOffsetApplied = true;
                    }

                    // After a G56 sentence, a new "N0 G55" sentence holding the negated G56 axis
                    // values is inserted at the line break. i moves only past the new leading line
                    // break, so the loop then processes the inserted N, G55 and axis words like
                    // any other sentence.
                    if (bAddG56)
                    {
                        var adjust = new List<GElem>();
                        adjust.Add(new GCodeNL());
                        adjust.Add(new GWord('N', 0));
                        adjust.Add(new GWord('G', 55));
                        foreach (GWord g5x in G5xCoords)
                        {
                            adjust.Add(new GWord(g5x.Address, -GWord.GetDValue(g5x)));
                        }
                        words.InsertRange(i, adjust);
                        i++;
                    }

                    // Only the per-sentence flags are reset here; curMode, offsMode and b3DMode
                    // are modal and carry over to the next sentence.
                    bMCodeSeen = false;
                    bNeedMissingCoords = false;
                    bG16Seen = false;
                    bAddG54 = false;
                    bAddG55 = false;
                    bAddG56 = false;
                    iCurCode = -1;
                }

                if (!(words[i] is GWord))
                    continue;

                GWord gw = words[i] as GWord;

                double dAdd = 0.0;

                switch (gw.Address)
                {
                    case 'G':
                        iCurCode = GWord.GetIValue(gw);
                        switch (iCurCode)
                        {
                            // Only the first G0 is marked for completion with the offset. Every G0
                            // clears usedCoords and uZeroCoords, so that only its own axes count.
                            case 0:
                                if (usesInitialZero)
                                {
                                    usesInitialZero = false;
                                    bNeedMissingCoords = true;
                                }
                                usedCoords = 0;
                                uZeroCoords = 0;
                                break;

                            // b3DMode decides whether K counts as a third centre coordinate that
                            // gets shifted. G15 clears it; G16 to G19 set it, and G16 also blocks
                            // the I/J/K shift for this sentence.
                            case 15:
                                b3DMode = false;
                                break;
                            case 16:
                                bG16Seen = true;
                                b3DMode = true;
                                break;
                            case 17: case 18: case 19:
                                b3DMode = true;
                                break;

                            // After G53, absolute coordinates are shifted again until another
                            // G54/G55 sentence applies the offset.
                            case 53:
                                bOffsetApplied = false;
                                break;
                            case 54:
                                bAddG54 = true;
                                uSetOffset2Coords = 0;
                                break;
                            case 55:
                                bAddG55 = true;
                                uSetOffset3Coords = 0;
                                break;
                            case 56:
                                bAddG56 = true;
                                G5xCoords.Clear();
                                break;
                            case 90:
                                curMode = GMode.ABSOLUTE;
                                break;
                            case 91:
                                curMode = GMode.RELATIVE;
                                break;
                            case 98:
                                offsMode = GMode.ABSOLUTE;
                                break;
                            case 99:
                                offsMode = GMode.RELATIVE;
                                break;
                        }
                        // If the first geometric code is not a G0 that absorbed the offset, a G0
                        // carrying the offset is inserted before the current sentence's N word.
                        // Adding g0.Count keeps i on this same G word. A G0 has already cleared
                        // usesInitialZero in case 0, so it never gets a sentence inserted here.
                        if (usesInitialZero && GHelpers.IsGeoElem(iCurCode))
                        {
                            // insert initial G0 sentence
                            var g0 = CreateInitialG0(pos, curMode);
                            words.InsertRange(iInsertG55Idx, g0);
                            i += g0.Count;
                            usesInitialZero = false;
                        }
                        break;

                    case 'M':
                        bMCodeSeen = true;
                        break;
                    // The start index of the current sentence, used by the initial G0 insertion
                    // above.
                    case 'N':
                        // save sentence number start
                        iInsertG55Idx = i;
                        break;

                    case 'P': case 'Q':
                    case 'U': case 'V':
                    case 'W':
                    case 'X': case 'Y': case 'Z':
                        // ai.first is the offset value for this axis and ai.second is its bit
                        // index; dAdd stays 0 unless one of the rules below selects a shift.
                        Pair<double,int> ai = GetAxisInfo(gw.Address, pos);
                        // Coordinates in a G54 sentence are always shifted, because they define
                        // the offset. Other absolute coordinates are shifted only until an offset
                        // sentence has applied the offset. G56 sentences are handled by their own
                        // branch below.
                        if (bAddG54 || (!bOffsetApplied && curMode == GMode.ABSOLUTE))
                        {
                            if (!bAddG56)
                                dAdd = ai.first;
                        }
                        // In the G0 being completed, the axis is recorded so it is not added
                        // again. In relative mode the offset is added to the move itself, so "G91
                        // G0 X1" with pos X=5 becomes X6.
                        if (bNeedMissingCoords)
                        {
                            usedCoords |= Bit(ai.second);
                            if (curMode == GMode.RELATIVE)
                                dAdd = ai.first;
                        }
                        else if (bAddG54)
                        {
                            uSetOffset2Coords |= Bit(ai.second);
                        }
                        else if (bAddG55)
                        {
                            uSetOffset3Coords |= Bit(ai.second);
                        }
                        else if (bAddG56)
                        {
                            G5xCoords.Add(new GWord(gw));
                            if (bOffsetApplied || (uAlreadyWrittenCoords & Bit(ai.second)) == 0)
                                gw.IntValue = 0;
                            else
                                gw.DoubleValue = ai.first;
                        }
                        // Only absolute geometric sentences count as having written an axis.
                        if (curMode == GMode.ABSOLUTE && GHelpers.IsGeoElem(iCurCode))
                            uAlreadyWrittenCoords |= Bit(ai.second);
                        break;

                    case 'I':
                        if (!bG16Seen && !bOffsetApplied && offsMode == GMode.ABSOLUTE)
                        {
                            dAdd = pos.X;
                        }
                        break;
                    case 'J':
                        if (!bG16Seen && !bOffsetApplied && offsMode == GMode.ABSOLUTE)
                        {
                            dAdd = pos.Y;
                        }
                        break;
                    // K is also shifted only when no M word appeared earlier in the sentence and
                    // 3D mode is in effect.
                    case 'K':
                        if (!bMCodeSeen && !bG16Seen && !bOffsetApplied)
                        {
                            if (b3DMode && offsMode == GMode.ABSOLUTE)
                            {
                                dAdd = pos.Z;
                            }
                        }
                        break;
                }
                // Words whose shift is zero are not rewritten.
                if (dAdd != 0.0)
                {
                    gw.DoubleValue = GWord.GetDValue(gw) + dAdd;
                }
                // While a G0 is being completed in relative mode, a coordinate that is still
                // within 1e-14 of zero after shifting is dropped. Its axis goes into uZeroCoords,
                // and i-- keeps the next word from being skipped.
                if (curMode == GMode.RELATIVE)
                {
                    if (bNeedMissingCoords && 
                        s_stCoordNames.IndexOf(gw.Address) != -1 &&
                        Math.Abs(GWord.GetDValue(gw)) <= 1e-14)
                    {
                        // drop relative zero movement
                        words.RemoveAt(i--);
                        // The empty PosInfo is passed only to get the axis bit index from
                        // GetAxisInfo.
                        int iAxis = GetAxisInfo(gw.Address, new PosInfo()).second;
                        uZeroCoords |= Bit(iAxis);
                    }
                }
            }
            // removes artificially added new line
            words.RemoveAt(words.Count - 1);

            // Each pass reports whether it changed something, so both simplifications repeat until
            // the list is stable; the G5x merging runs first.
            do {} while (SimplifyG5x(words));
            do {} while (SimplifyG90G91(words));

            RenumberProgram(words, log);
        }

        /// <summary>
        /// Applies the scale factor <em>dScale</em> to the movements of the 
        /// G-Code program in <em>words</em>.
        /// </summary>
        /// <param name="words">The G-Code program.</param>
        /// <param name="dScale">The scale factor.</param>
        /// <param name="axes">
        /// The axes that must be scalled. <b>X</b> = bit 0, <b>Y</b> = bit 1,
        /// <b>Z</b> = bit 2, <b>P</b> = bit 6, <b>Q</b> = bit 7, <b>U</b> = bit 8,
        /// <b>V</b> = bit 9, <b>W</b> = bit 10
        /// </param>
        /// <param name="bUse3DMode">
        /// If <em>true</em>, the program will be decoded in 3D mode.
        /// </param>
        /// <param name="log">The log function, may be <em>null</em>.</param>
        public static void ScaleProgram(List<GElem> words, double dScale, 
                                        uint axes, bool bUse3DMode, LogF log)
        {
            Trace.Assert(words != null);
            // The scale must be positive, and the axes mask may use bits 0 to 12, where bit 12
            // selects D.
            Trace.Assert(dScale > 0.0);
            Trace.Assert(axes < (1U << 13));

            words.Add(new GCodeNL()); // convenience in loop below

            // bScaleR becomes true after a G8/G9 word and stops R and K from scaling until the
            // next G word. bUsesArcs is set by G20, G36 or G37 in the current sentence and stops
            // D, L and K from scaling.
            bool bScaleR = false;
            bool bUsesArcs = false;

            bool b3DMode = bUse3DMode; // mode in effect

            bool bMCodeSeen = false;

            for (int i = 0; i != words.Count; i++)
            {
                if (words[i] is GCodeNL) // new line
                {
                    bMCodeSeen = false;
                    bUsesArcs = false;
                }

                if (!(words[i] is GWord))
                    continue;

                GWord gw = (words[i] as GWord)!;

                bool bScale = false;

                switch (gw.Address)
                {
                    case 'G':
                        bScaleR = false;
                        switch (GWord.GetIValue(gw))
                        {
                            // These codes change nothing here, but they still clear bScaleR like
                            // any G word.
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                            case 10:
                            case 11:
                            case 12:
                            case 13:
                            case 14:
                                break;
                            case 2: case 3:
                                // An arc whose plane axes are only partly selected is logged. The
                                // plane mask is 3 (X,Y) in 2D and 7 (X,Y,Z) in 3D; for example
                                // axes=1 in 2D gives 1, which is neither 0 nor 3, so a warning is
                                // written.
                                uint uiCI = b3DMode ? 7U : 3U;
                                uint uiLCoords = axes & uiCI;
                                if (uiLCoords != 0 && uiLCoords != uiCI)
                                {
                                    log?.Invoke(Strings.ScaleCircleWarning, 
                                        gw._iSourceLine, 
                                        gw._iColumnNumber,
                                        gw._iLength);
                                }
                                break;
                            case 8: case 9:
                                bScaleR = true;
                                break;
                            case 15:
                                b3DMode = false;
                                break;
                            case 16: case 17: case 18: case 19:
                                b3DMode = true;
                                break;
                            case 20: case 36: case 37:
                                bUsesArcs = true;
                                break;
                        }
                        break;
                    case 'M':
                        bMCodeSeen = true;
                        break;
                    case 'D':
                        // D is scaled only through bit 12 of the axes mask.
                        bScale = !bUsesArcs && IsBitSet(axes, 12);
                        break;
                    case 'L':
                        // L is scaled when any of X, Y or Z is selected, and a warning is logged
                        // when not all three are.
                        uint uiAxOnly = axes & 0x7;
                        bScale = !bUsesArcs && (uiAxOnly != 0);
                        if (bScale && uiAxOnly != 0x7)
                        {
                            log?.Invoke(Strings.ScaleLWarning, 
                                gw._iSourceLine, 
                                gw._iColumnNumber,
                                gw._iLength);
                        }
                        break;
                    case 'R':
                        // R is scaled without any axis check, except after G8/G9.
                        bScale = !bScaleR;
                        break;
                    case 'I': case 'X':
                        bScale = IsBitSet(axes, 0);
                        break;
                    case 'J': case 'Y':
                        bScale = IsBitSet(axes, 1);
                        break;
                    case 'Z':
                        bScale = IsBitSet(axes, 2);
                        break;
                    // K is scaled only as a Z-like value: Z is selected, 3D mode is in effect, and
                    // no arc code, G8/G9 or earlier M word appeared in the sentence.
                    case 'K':
                        bScale = (!bUsesArcs && 
                                  !bScaleR &&
                                  !bMCodeSeen &&
                                  b3DMode &&
                                  IsBitSet(axes, 2));
                        break;
                    case 'P':
                        bScale = IsBitSet(axes, 6);
                        break;
                    case 'Q':
                        bScale = IsBitSet(axes, 7);
                        break;
                    case 'U':
                        bScale = IsBitSet(axes, 8);
                        break;
                    case 'V':
                        bScale = IsBitSet(axes, 9);
                        break;
                    case 'W':
                        bScale = IsBitSet(axes, 10);
                        break;
                }
                if (bScale)
                {
                    // The scaled value replaces the word's value; it is read with GetDValue, so
                    // integer and double words are both handled.
                    gw.DoubleValue = GWord.GetDValue(gw) * dScale;
                }
            }
            // removes artificially added new line
            words.RemoveAt(words.Count - 1);

            RenumberProgram(words, log);
        }

        /// <summary>
        /// Applied the given rotation to all axes in the program.
        /// </summary>
        /// <param name="words">The G-code program to change.</param>
        /// <param name="dAngleDeg">The angle to rotate in degrees.</param>
        /// <param name="vAxis">The rot. axis, must be a unit vector.</param>
        /// <param name="vStartPos">The start position of the machine.</param>
        /// <param name="bUse3DMode">If <em>true</em>, decode in 3D mode.</param>
        /// <param name="log">The log function, may be <em>null</em>.</param>
        public static void RotateProgram(List<GElem> words, double dAngleDeg, 
                                         Vector3 vAxis, Vector3 vStartPos, 
                                         bool bUse3DMode, LogF log)
        {
            Trace.Assert(words != null);
            // The rotation axis must have unit length to within 1e-14.
            Trace.Assert(Math.Abs(vAxis.Length() - 1.0) < 1e-14);

            // prepare rotation
            Matrix3 rot = MathU.Rotation(vAxis, dAngleDeg * Math.PI / 180.0);

            bool bScaleR = false;
            // 3D mode always starts off here; when bUse3DMode is set, it is switched on by the G17
            // sentence inserted below, which the loop rewrites into G16.
            bool b3DMode = false; // mode in effect
            bool bMCodeSeen = false;

            // two bitfields XYZ. for collectiong word positions for XYZ 
            // and IJK.
            uint uiXYZ = 0;
            // Bits 0 to 2 mark which of X/Y/Z and I/J/K appeared in the current sentence, and the
            // index arrays record where they are, so values can be overwritten in place.
            uint uiIJK = 0;

            // the corresponding word indexes
            int[] xyzWordIndexes = new int[] { 0, 0, 0 };
            int[] ijkWordIndexes = new int[] { 0, 0, 0 };

            // the corresponding coordinates. iStartPos represents the 
            // start position in the current block.
            Vector3 iStartPos = new Vector3(0.0, 0.0, 0.0);
            // iOtherPos holds the position at the start of the sentence, so that a relative move
            // can be rotated as a difference; iArc collects the I/J/K vector of the current
            // sentence.
            Vector3 iOtherPos = new Vector3(0.0, 0.0, 0.0);
            Vector3 iArc = new Vector3(0.0, 0.0, 0.0);

            // if 'true', XYZ are relative coordinates
            bool bUse3DArcMove = false;

            // add setting of start pos, if not already at start pos
            if (vStartPos.Length() > 1e-07)
            {
                var fix = new List<GElem>();
                fix.Add(new GWord('N', 0));
                fix.Add(new GWord('G', 0));
                fix.Add(new GWord('X', vStartPos.x));
                fix.Add(new GWord('Y', vStartPos.y));
                fix.Add(new GWord('Z', vStartPos.z));
                fix.Add(new GCodeNL());
                words.InsertRange(0, fix);
            }

            if (bUse3DMode)
            {
                var fix = new List<GElem>();
                fix.Add(new GWord('N', 0));
                fix.Add(new GWord('G', 17));
                fix.Add(new GCodeNL());
                words.InsertRange(0, fix);
            }

            // main loop loop
            for (int i = 0; i != words.Count; i++)
            {
                if (words[i] is GCodeNL) // new line
                {
                    // At each line break the rotated vector is written back: existing words are
                    // overwritten, missing ones are inserted before the line break, and i moves
                    // past the inserted words. In G91 the move is the accumulated position minus
                    // iOtherPos; otherwise the absolute position is rotated, with axes not named
                    // keeping their values from earlier sentences.
                    if (uiXYZ != 0)
                    {
                        // found xyz coords

                        // convert to vector
                        Vector3 pos = new Vector3(0.0, 0.0, 0.0);
                        if (bUse3DArcMove)
                        {
                            pos = rot * (iStartPos - iOtherPos);
                        }
                        else
                        {
                            pos = rot * iStartPos;
                        }

                        int n = UpdateVec(words, pos, uiXYZ, xyzWordIndexes, 
                                          i, "XYZ", true);
                        i += n;
                    }
                    // I/J/K are rotated as a vector, but K is written only in 3D mode.
                    if (uiIJK != 0)
                    {
                        int n = UpdateVec(words, rot * iArc, uiIJK, ijkWordIndexes, 
                                          i, "IJK", b3DMode);
                        i += n;
                    }
                    uiXYZ = 0; uiIJK = 0;
                    iArc = new Vector3(0.0, 0.0, 0.0);
                    bMCodeSeen = false;
                    // This records the position at the end of the sentence as the start of the
                    // next one.
                    iOtherPos = iStartPos;
                }

                // Only X, Y, Z and I, J, K are rotated; other axes and words pass through
                // unchanged.
                GWord gw = words[i] as GWord;
                if (gw == null)
                    continue;

                switch (gw.Address)
                {
                    case 'G':
                        bScaleR = false;
                        int code = GWord.GetIValue(gw);
                        switch (code)
                        {
                            case 10: case 11: case 12: case 13: case 14:
                                break;
                            case 8: case 9:
                                bScaleR = true;
                                break;
                            case 15:
                                b3DMode = false;
                                break;
                            case 16:
                                b3DMode = true;
                                break;
                            case 17: case 18: case 19:
                                // G17/18/19 are rewritten into G16 with the plane normal written
                                // out as I, J, K words right after the G word. The loop then reads
                                // those words as arc words, so the plane normal is rotated with
                                // the rest of the program.
                                Vector3 arc = new Vector3(0.0, 0.0, 0.0);
                                if (code == 17)
                                    arc = new Vector3(0.0, 0.0, 1.0);
                                else if (code == 18)
                                    arc = new Vector3(0.0, 1.0, 0.0);
                                else if (code == 19)
                                    arc = new Vector3(1.0, 0.0, 0.0);

                                words.Insert(i+1, new GWord('I', arc.x));
                                words.Insert(i+2, new GWord('J', arc.y));
                                words.Insert(i+3, new GWord('K', arc.z));
                                gw.IntValue = 16;
                                b3DMode = true;
                                break;
                            case 90:
                                bUse3DArcMove = false;
                                break;
                            case 91:
                                bUse3DArcMove = true;
                                break;
                        }
                        break;
                    case 'M':
                        bMCodeSeen = true;
                        break;
                    case 'I':
                        uiIJK |= 1u;
                        ijkWordIndexes[0] = i;
                        iArc.x = GWord.GetDValue(gw);
                        break;
                    case 'J':
                        uiIJK |= 2u;
                        ijkWordIndexes[1] = i;
                        iArc.y = GWord.GetDValue(gw);
                        break;
                    case 'K':
                        // In a sentence whose G word was G8 or G9, K gets the rotation angle in
                        // degrees added to it instead of being rotated as a vector.
                        if (bScaleR)
                        {
                            gw.DoubleValue = GWord.GetDValue(gw) + dAngleDeg;
                        }
                        else if (b3DMode && !bMCodeSeen)
                        {
                            uiIJK |= 4u;
                            ijkWordIndexes[2] = i;
                            iArc.z = GWord.GetDValue(gw);
                        }
                        break;
                    case 'X':
                        uiXYZ |= 1u;
                        xyzWordIndexes[0] = i;
                        // In G91 the value is added to the running position, so iStartPos always
                        // holds an absolute position; in G90 it replaces the position.
                        iStartPos.x = (bUse3DArcMove ? iStartPos.x : 0.0) + GWord.GetDValue(gw);
                        break;
                    case 'Y':
                        uiXYZ |= 2u;
                        xyzWordIndexes[1] = i;
                        iStartPos.y = (bUse3DArcMove ? iStartPos.y : 0.0) + GWord.GetDValue(gw);
                        break;
                    case 'Z':
                        uiXYZ |= 4u;
                        xyzWordIndexes[2] = i;
                        iStartPos.z = (bUse3DArcMove ? iStartPos.z : 0.0) + GWord.GetDValue(gw);
                        break;
                }
            }

            RenumberProgram(words, log);
        }

        public static void NormalizeProgram(List<GElem> words, DecoderArgs args, LogF log)
        {
            // The same list is cleared and refilled at the end, so callers see the normalized,
            // simplified and renumbered program. Redundant G words are omitted, and values within
            // a relative tolerance of 1e-9 count as identical.
            List<GSentence> sentences = ToSentences(words); // copies
            Normalize(sentences, args);
            Simplify(sentences, args, true, 1e-9);
            RenumberProgram(sentences, log);

            words.Clear();
            words.AddRange(GHelpers.ToElems(sentences, true, true));
        }

        /// <summary>
        /// Changes the direction in which the values in the G-Code 
        /// program <em>prog</em> are processed.
        /// </summary>
        /// <param name="prog">The compyled G-Code program.</param>
        /// <param name="log">The log function, must not be <em>null</em>.</param>
        /// <returns>
        /// The G-Cod that starts at the last point of the 
        /// original program and ends at the first point.
        /// </returns>
        public static IEnumerable<GElem> ReverseProgram(
            GProgram prog, DecoderArgs args, LogF log)
        {
            // The program must not use IEC variables, and a log function is required because
            // Reverse and RenumberProgram call it directly.
            Trace.Assert((prog != null) && (log != null));
            Trace.Assert(prog.UsedIECVars.Count == 0);

            // Normalize works on the program's own sentence list, so prog is changed as well. The
            // result is a separate list of reversed sentences, which is then simplified and
            // renumbered.
            List<GSentence> sentences = prog.Sentences;

            Normalize(sentences, args);
            List<BlockStatus> bx = CreateBlockStructure(sentences);
            List<GSentence> nsentences = Reverse(sentences, bx, args, log);
            Simplify(nsentences, args, true, 1e-9);
            RenumberProgram(nsentences, log);

            return GHelpers.ToElems(nsentences, true, true);
        }

        /// <summary>
        /// Renumbers the G-Code program, i.e. removes all labels that are 
        /// not referenced as JUMP or CALL targets and inserts sentence 
        /// numbers into all sentence that requires them.
        /// </summary>
        /// <param name="words">The G-Code program.</param>
        /// <param name="log">The log function, must not be <em>null</em>.</param>
        public static void RenumberProgram(List<GElem> words, LogF log)
        {
            // The words are parsed into sentences, renumbered, and written back into the same
            // list.
            List<GSentence> sentences = ToSentences(words);
            RenumberProgram(sentences, log);

            words.Clear();
            words.AddRange(GHelpers.ToElems(sentences, true, true));
        }

        public static void RenumberProgram(List<GSentence> sentences, LogF log)
        {
            // The renumbering makes three passes. The first collects G20 jumps by their L target,
            // the second numbers sentences in steps of 10 from 0 and patches the L words to the
            // new number, and the third logs targets that were never found. Example, if both
            // sentences need numbers: "N5 G20 L30" and "N30 ..." become "N0 G20 L10" and "N10
            // ...".
            Dictionary<int,JumpTarget> dJumpTargets = new Dictionary<int, JumpTarget>();

            // find all valid jump targets
            for (int i = 0; i != sentences.Count; i++)
            {
                GSentence cur = sentences[i];
                if ((cur.Type == GSentence.Category.G) && 
                    (cur.Value == 20))
                {
                    // jump command
                    int n = GHelpers.FindFirstWord(cur.Elems, 'L');
                    GWord? gwj = (n == -1) ? null : (cur.Elems[n] as GWord);
                    // A G20 without an L word, or with a variable expression as its target, is
                    // only logged and is not patched.
                    if (gwj == null)
                    {
                        log(Strings.RenumberNoLWord, i, 0, 0);
                    }
                    else if (gwj.Type == GVType.VAREXP)
                    {
                        log(Strings.RenumberVarTarget, i, 
                            gwj._iColumnNumber, gwj._iLength);
                    }
                    else
                    {
                        int lnum = GWord.GetIValue(gwj);
                        // Several jumps to the same number share one JumpTarget, so all of them
                        // get patched together.
                        if (dJumpTargets.ContainsKey(lnum))
                        {
                            dJumpTargets[lnum].gcws.Add(gwj);
                        }
                        else
                        {
                            dJumpTargets.Add(lnum, new JumpTarget(gwj));
                        }
                    }
                }
            }

            // set new sentence numbers and new jump target numbers
            int lineCnt = 0;
            for (int i = 0; i != sentences.Count; i++)
            {
                GSentence cur = sentences[i];
                if (GHelpers.NeedsLineNumber(cur))
                {
                    Trace.Assert(cur.Elems.Count > 0);
                    GWord? gw = cur.Elems[0] as GWord;
                    if ((gw == null) || (gw.Address != 'N'))
                    {
                        // no sentence number there
                        cur.Elems.Insert(0, new GWord('N', lineCnt));
                    }
                    else
                    {
                        // The old number is read before it is overwritten, so it can be matched
                        // against the jump targets.
                        int num = GHelpers.ReadSentenceNumber(gw);

                        // A negative number marks a suppressed sentence; StepSuppressNumber builds
                        // the new number so the sentence stays suppressed.
                        if (GWord.GetIValue(gw) >= 0)
                        {
                            gw.IntValue = lineCnt;
                        }
                        else
                        {
                            // suppressed
                            gw.IntValue = GHelpers.StepSuppressNumber(lineCnt);
                        }

                        if (dJumpTargets.ContainsKey(num))
                        {
                            JumpTarget jt = dJumpTargets[num];
                            // Only the first sentence carrying a target number is used; any later
                            // sentence with the same old number is logged as ambiguous.
                            if (jt.iPatchedSourceLine != -1)
                            {
                                log(Strings.RenumberAmbigiousJT, i, 0, 0);
                            }
                            else
                            {
                                jt.iPatchedSourceLine = i;
                                foreach (GWord gws in jt.gcws)
                                {
                                    gws.IntValue = lineCnt;
                                }
                            }
                        }
                    }
                    // The counter advances only for sentences that need a number, so gaps stay at
                    // 10.
                    lineCnt += 10;
                }
            }

            // collect unused jump target
            foreach (JumpTarget jt in dJumpTargets.Values)
            {
                // Targets that no sentence carried are logged at the source line of each jump word
                // that referred to them.
                if (jt.iPatchedSourceLine == -1)
                {
                    foreach (GWord gws in jt.gcws)
                    {
                        log(Strings.RenumberMissingJT, gws._iSourceLine,
                            0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Groups every L word that jumps to one old sentence number. iPatchedSourceLine stays -1
        /// until a sentence with that number is found, and then holds that sentence's index.
        /// </summary>
        private class JumpTarget
        {
            public JumpTarget(GWord gcw)
            {
                gcws = new List<GWord>();
                gcws.Add(gcw);
                iPatchedSourceLine = -1;
            }

            public List<GWord> gcws;
            public int iPatchedSourceLine;
        }

        #endregion Public Methods

        /// <summary>
        /// Takes a vector and writes its component into 
        /// the words at the positions in 'idxs'. If this
        /// slot is empty in 'axes', a new word is inserted.
        /// </summary>
        /// <returns>The number of inserted words.</returns>
        static private int UpdateVec(List<GElem> words, Vector3 v, uint axes, 
                                     int[] idxs, int iInsertPos, 
                                     string axisNames, bool bUpdateZ)
        {
            // The components are handled in X, Y, Z order. iInsertPos grows by the count already
            // inserted, so new words come out in axis order. The recorded indexes must lie before
            // iInsertPos, so that insertions do not move them.
            Trace.Assert((axisNames.Length == idxs.Length) &&
                         (idxs.Length == 3));
            Trace.Assert((0U < axes) && (axes < 8U));

            int iIns = 0;
            iIns += UpdateCoord(words, v.x, 0, axes, idxs, iInsertPos + iIns, axisNames);
            iIns += UpdateCoord(words, v.y, 1, axes, idxs, iInsertPos + iIns, axisNames);
            if (bUpdateZ)
                iIns += UpdateCoord(words, v.z, 2, axes, idxs, iInsertPos + iIns, axisNames);

            return iIns;
        }

        /// <summary>
        /// Used inside 'UpdateVec'.
        /// </summary>
        static private int UpdateCoord(List<GElem> words, double d, int i, uint axes,
                                       int[] idxs, int iInsertPos, string axisNames)
        {
            // An axis the sentence already has is overwritten at its recorded index and counts 0.
            // A missing axis gets a new word, named from axisNames, at the insertion point and
            // counts 1.
            if (IsBitSet(axes, i))
            {
                ((GWord)words[idxs[i]]).DoubleValue = d;
                return 0;
            }

            words.Insert(iInsertPos, new GWord(axisNames[i], d));
            return 1;
        }

        /// <summary>
        /// Returns the offset value for an axis letter together with its bit index: X, Y, Z are 0
        /// to 2, and P, Q, U, V, W are 3 to 7. Any other letter fails the assertion and throws.
        /// </summary>
        static private Pair<double,int> GetAxisInfo(char cAxis, PosInfo pos)
        {
            switch (cAxis)
            {
            case 'X': return PairH.Create<double,int>(pos.X, 0);
            case 'Y': return PairH.Create<double,int>(pos.Y, 1);
            case 'Z': return PairH.Create<double,int>(pos.Z, 2);
            case 'P': return PairH.Create<double,int>(pos.A1, 3);
            case 'Q': return PairH.Create<double,int>(pos.A2, 4);
            case 'U': return PairH.Create<double,int>(pos.A3, 5);
            case 'V': return PairH.Create<double,int>(pos.A4, 6);
            case 'W': return PairH.Create<double,int>(pos.A5, 7);
            }

            Trace.Fail("Invalid axis");
            throw new Exception("Never reached");
        }

        /// <summary>
        /// Builds a G0 that moves by the offset on every nonzero axis. In absolute mode it is
        /// wrapped in G91 ... G90, so the move is relative and the absolute mode comes back
        /// afterwards. The N0 numbers are replaced by RenumberProgram.
        /// </summary>
        static private List<GElem> CreateInitialG0(PosInfo piOffset, GMode xyzMode)
        {
            var ws = new List<GElem>();

            if (xyzMode == GMode.ABSOLUTE)
            {
                ws.Add(new GWord('N', 0));
                ws.Add(new GWord('G', 91));
                ws.Add(new GCodeNL());
            }

            ws.Add(new GWord('N', 0));
            ws.Add(new GWord('G', 0));
            if (piOffset.X != 0)
            {
                ws.Add(new GWord('X', piOffset.X));
            }
            if (piOffset.Y != 0)
            {
                ws.Add(new GWord('Y', piOffset.Y));
            }
            if (piOffset.Z != 0)
            {
                ws.Add(new GWord('Z', piOffset.Z));
            }
            if (piOffset.A1 != 0)
            {
                ws.Add(new GWord('P', piOffset.A1));
            }
            if (piOffset.A2 != 0)
            {
                ws.Add(new GWord('Q', piOffset.A2));
            }
            if (piOffset.A3 != 0)
            {
                ws.Add(new GWord('U', piOffset.A3));
            }
            if (piOffset.A4 != 0)
            {
                ws.Add(new GWord('V', piOffset.A4));
            }
            if (piOffset.A5 != 0)
            {
                ws.Add(new GWord('W', piOffset.A5));
            }
            ws.Add(new GCodeNL());

            if (xyzMode == GMode.ABSOLUTE)
            {
                ws.Add(new GWord('N', 0));
                ws.Add(new GWord('G', 90));
                ws.Add(new GCodeNL());
            }

            return ws;
        }

        /// <summary>
        /// Returns words for the axes whose offset is nonzero and whose bit is not in axes, in X,
        /// Y, Z, P, Q, U, V, W order; with a zero offset the list is empty.
        /// </summary>
        static private List<GElem> CreateMissingCoords(PosInfo pos, uint axes)
        {
            List<GElem> ws = new List<GElem>();

            if (pos.X != 0 && !IsBitSet(axes, 0))
            {
                ws.Add(new GWord('X', pos.X));
            }
            if (pos.Y != 0 && !IsBitSet(axes, 1))
            {
                ws.Add(new GWord('Y', pos.Y));
            }
            if (pos.Z != 0 && !IsBitSet(axes, 2))
            {
                ws.Add(new GWord('Z', pos.Z));
            }
            if (pos.A1 != 0 && !IsBitSet(axes, 3))
            {
                ws.Add(new GWord('P', pos.A1));
            }
            if (pos.A2 != 0 && !IsBitSet(axes, 4))
            {
                ws.Add(new GWord('Q', pos.A2));
            }
            if (pos.A3 != 0 && !IsBitSet(axes, 5))
            {
                ws.Add(new GWord('U', pos.A3));
            }
            if (pos.A4 != 0 && !IsBitSet(axes, 6))
            {
                ws.Add(new GWord('V', pos.A4));
            }
            if (pos.A5 != 0 && !IsBitSet(axes, 7))
            {
                ws.Add(new GWord('W', pos.A5));
            }

            return ws;
        }

        static private bool SimplifyG5x(List<GElem> words)
        {
            // Rebuilds the program sentence by sentence while holding back one pending G55 or G56
            // sentence in cumCoords. EmitG5x writes the pending sentence out when anything that
            // cannot be merged follows.
            var gsp = new GSentenceParser(words);
            var newProg = new List<GElem>();

            bool bDidSomething = false;
            bool bAfterG55 = false;
            bool bAfterG56 = false;
            List<GWord> cumCoords = new List<GWord>();

            foreach (GSentence s in gsp)
            {
                // for non-G sentence, just copy
                if (s.Type != GSentence.Category.G)
                {
                    // Non-G sentences are copied ahead of a pending G5x sentence without flushing
                    // it.
                    newProg.AddRange(s.Elems);
                    continue;
                }
                switch (s.Value)
                {
                    case 55:
                        List<GWord> c = GetCoords(s);

                        // Axis words with zero value are dropped from the G55 sentence.
                        bDidSomething = RemoveZeroCoords(c) || bDidSomething;
                        // A G55 right after a pending G56, whose axes are all among the G56 axes,
                        // is folded in: its values are subtracted from the pending G56 coordinates
                        // and the G55 sentence is dropped.
                        if (bAfterG56 && IsSubsetOf(c, cumCoords))
                        {
                            SubCoords(cumCoords, c);
                            bDidSomething = true;
                            continue;
                        }
                        // Consecutive G55 sentences are summed per axis and zero sums are removed.
                        // Example: G55 X2 followed by G55 X-2 Y1 leaves a single pending G55 Y1.
                        if (bAfterG55)
                        {
                            AddCoords(cumCoords, c);
                            RemoveZeroCoords(cumCoords);
                            bDidSomething = true;
                            continue;
                        }
                        // This G55 starts a new run, so whatever was pending before it is written
                        // out first.
                        EmitG5x(newProg, ref bAfterG55, ref bAfterG56, ref cumCoords);
                        cumCoords = c;
                        bAfterG55 = true;
                        continue;

                    case 56:
                        EmitG5x(newProg, ref bAfterG55, ref bAfterG56, ref cumCoords);
                        cumCoords = GetCoords(s);
                        bAfterG56 = true;
                        continue;
                }

                // not a G5x; emit G5x sentence in any case
                EmitG5x(newProg, ref bAfterG55, ref bAfterG56, ref cumCoords);
                newProg.AddRange(s.Elems);
            }

            words.Clear();
            words.AddRange(newProg);

            // The caller repeats the pass until this returns false.
            return bDidSomething;
        }

        static private bool SimplifyG90G91(List<GElem> words)
        {
            // Drops plain G90/G91 sentences that do not change the mode in effect. A run of them
            // collapses to the last one, which is written only if it differs from bCurrIsG91, the
            // mode in effect; that mode starts as absolute. Example: G91, G90, G1 X1 at program
            // start becomes just G1 X1.
            var gsp = new GSentenceParser(words);
            var newProg = new List<GElem>();

            bool bDidSomething = false;
            bool bAfterG90 = false;
            bool bAfterG91 = false;
            bool bCurrIsG91 = false;

            foreach (GSentence s in gsp)
            {
                // Non-G sentences are copied without flushing the pending mode change.
                if (s.Type != GSentence.Category.G)
                {
                    newProg.AddRange(s.Elems);
                    continue;
                }
                switch (s.Value)
                {
                    case 90:
                        // A G90/G91 sentence with D, E or F words is kept as it is; it sets the
                        // mode in effect and drops any pending change.
                        if (!ContainsAttribs(s))
                        {
                            bDidSomething = bDidSomething || bAfterG90 || bAfterG91;
                            bAfterG90 = true;
                            bAfterG91 = false;
                        }
                        else
                        {
                            newProg.AddRange(s.Elems);   // copy
                            bAfterG90 = false;
                            bAfterG91 = false;
                            bCurrIsG91 = false;
                        }
                        continue;

                    case 91:
                        if (!ContainsAttribs(s))
                        {
                            bDidSomething = bDidSomething || bAfterG90 || bAfterG91;
                            bAfterG90 = false;
                            bAfterG91 = true;
                        }
                        else
                        {
                            newProg.AddRange(s.Elems);   // copy
                            bAfterG90 = false;
                            bAfterG91 = false;
                            bCurrIsG91 = true;
                        }
                        continue;
                }

                // flush
                if (bAfterG90)
                {
                    if (!bCurrIsG91)
                    {
                        bDidSomething = true;
                    }
                    else
                    {
                        newProg.Add(new GWord('N', 0));
                        newProg.Add(new GWord('G', 90));
                        newProg.Add(new GCodeNL());
                        bCurrIsG91 = false;
                    }
                    bAfterG90 = false;
                }
                else if (bAfterG91)
                {
                    if (bCurrIsG91)
                    {
                        bDidSomething = true;
                    }
                    else
                    {
                        newProg.Add(new GWord('N', 0));
                        newProg.Add(new GWord('G', 91));
                        newProg.Add(new GCodeNL());
                        bCurrIsG91 = true;
                    }
                    bAfterG91 = false;
                }

                newProg.AddRange(s.Elems);   // copy
            }

            words.Clear();
            words.AddRange(newProg);

            return bDidSomething;
        }

        static private bool ContainsAttribs(GSentence s)
        {
            // D, E and F are the attribute addresses that keep a G90/G91 sentence from being
            // dropped.
            string stAttrAddrs = "DEF";
            foreach (GElem ge in s.Elems)
            {
                if (ge is GWord gw && (stAttrAddrs.IndexOf(gw.Address) != -1))
                {
                    return true;
                }
            }
            return false;
        }

        static private void EmitG5x(
            List<GElem> ws, 
            ref bool bAfterG55, ref bool bAfterG56,
            ref List<GWord> coords)
        {
            // G55 wins when both flags are set. When nothing is pending, nothing is written and
            // coords stays as it is.
            if (bAfterG55 || bAfterG56)
            {
                int code;

                if (bAfterG55)
                {
                    code = 55;
                }
                else
                {
                    code = 56;
                }

                ws.Add(new GWord('N', 0));
                ws.Add(new GWord('G', code));
                ws.AddRange(Fun.Map(new Fun1<GWord,GElem>(gw => {return gw;}), coords));
                ws.Add(new GCodeNL());

                // The list passed in is cleared, which is why the callers assign a fresh list to
                // cumCoords afterwards.
                coords.Clear();
                bAfterG55 = false;
                bAfterG56 = false;
            }
        }

        /// <summary>
        /// Collects the axis words, in the letters of s_stCoordNames, sorted by address character,
        /// so that AddCoords and IsSubsetOf can merge two lists in one pass. The list holds the
        /// sentence's own word objects.
        /// </summary>
        static private List<GWord> GetCoords(GSentence s)
        {
            List<GWord> lCoords = new List<GWord>();
            foreach (GElem ge in s.Elems)
            {
                GWord? gw = ge as GWord;
                if (gw != null && s_stCoordNames.IndexOf(gw.Address) != -1)
                {
                    lCoords.Add(gw);
                }
            }
            lCoords.Sort(new Comparison<GWord>(CompareGWord));
            return lCoords;
        }

        static private int CompareGWord(GWord gw1, GWord gw2)
        {
            return gw1.Address.CompareTo(gw2.Address);
        }

        static private bool RemoveZeroCoords(List<GWord> cs)
        {
            bool bDidSomething = false;
            // The loop runs backwards so that a removal does not skip the next element.
            for (int i = cs.Count - 1; i >= 0; i--)
            {
                if (Math.Abs(GWord.GetDValue(cs[i])) <= 1e-14)
                {
                    cs.RemoveAt(i);
                    bDidSomething = true;
                }
            }
            return bDidSomething;
        }

        /// <summary>
        /// Merges two address-sorted lists into cs1. Equal addresses are summed into cs1's word,
        /// and addresses found only in cs2 are inserted in order. Example: [X1, Z2] + [Y3, Z1]
        /// gives [X1, Y3, Z3].
        /// </summary>
        static private void AddCoords(List<GWord> cs1, List<GWord> cs2)
        {
            int i1 = 0;
            int i2 = 0;
            while (i1 != cs1.Count && i2 != cs2.Count)
            {
                GWord gw1 = cs1[i1];
                GWord gw2 = cs2[i2];
                char addr1 = gw1.Address;
                char addr2 = gw2.Address;
                if (addr1 == addr2)
                {
                    gw1.DoubleValue = GWord.GetDValue(gw1) + GWord.GetDValue(gw2);
                    i1++;
                    i2++;
                }
                else if (addr1 < addr2) // jump in G54
                {
                    i1++; 
                }
                else // jump in G55
                {
                    cs1.Insert(i1, gw2);
                    i1++;
                    i2++;
                }
            }
            while (i2 != cs2.Count)
            {
                cs1.Add(cs2[i2]);   // jump in G55
                i2++;
            }
        }

        static private void SubCoords(List<GWord> cs1, List<GWord> cs2)
        {
            // Subtraction is done as addition of a negated copy, so cs2 itself is not changed.
            AddCoords(cs1, NegCoords(cs2));
        }

        static private List<GWord> NegCoords(List<GWord> cs)
        {
            List<GWord> lCoords = new List<GWord>();
            foreach (GWord gw in cs)
            {
                lCoords.Add(new GWord(gw.Address, -GWord.GetDValue(gw)));
            }
            return lCoords;
        }

        /// <summary>
        /// Both lists must be sorted by address; the result is true when every address of cs1 also
        /// occurs in cs2. Example: [Z] against [X, Y] skips X and Y and ends with i1=0, so the
        /// result is false.
        /// </summary>
        static private bool IsSubsetOf(List<GWord> cs1, List<GWord> cs2)
        {
            int i1 = 0;
            int i2 = 0;
            while (i1 != cs1.Count && i2 != cs2.Count)
            {
                char addr1 = cs1[i1].Address;
                char addr2 = cs2[i2].Address;
                if (addr2 < addr1) // cs1 can be longer
                {
                    i2++;
                }
                else if (addr1 == addr2)
                {
                    i1++;
                    i2++;
                }
                else  // found address in cs1 that is not in cs2
                {
                    return false;
                }
            }

            // returns true, if all addresses of cs1 were handled in the loop body
            return (i1 == cs1.Count);
        }

        #region Private Methods

        static private List<GSentence> ToSentences(List<GElem> words)
        {
            GSentenceParser gsp = new GSentenceParser(words);
            // The list is filled from the parser's enumeration of the words.
            return new List<GSentence>(gsp);
        }

        /// <summary>
        /// Normalizes a program, i.e. applies the pos. offset,
        /// adds missing commands, etc.
        /// </summary>
        static private void Normalize(List<GSentence> sentences, DecoderArgs args)
        {
            // current absolute program position
            var current = new PosInfo(args.StartPos);
            // current offset
            var offset = new PosInfo();

            // program position modes
            var xyzMode = GMode.ABSOLUTE;
            // After this pass every coordinate and centre is absolute and the G90/G91/G98/G99
            // sentences are gone. A G98 sentence is therefore inserted at the front so that
            // absolute centres are declared.
            var offsMode = GMode.RELATIVE;

            // current element attributes
            ElemAttribs attrs = new ElemAttribs(
                args.DefaultVel, args.DefaultAcc, args.DefaultDec,
                args.DefaultVelFF, args.DefaultAccFF, args.DefaultDecFF);

            // main loop
            for (int i = 0; i != sentences.Count; i++)
            {
                GSentence gs = sentences[i];
                // Attributes are read from every sentence, including non-G ones, before the
                // category check. The mask holds the attributes this sentence set itself.
                ulong uiAttribMask = UpdateAttribs(attrs, gs.Elems);

                if (gs.Type != GSentence.Category.G)
                {
                    continue;
                }

                // Plane, correction, path and loop codes carry no positions and are left
                // unchanged.
                switch (gs.Value)
                {
                    case 15: case 16: case 17: case 18: case 19:
                    case 40: case 41: case 42:
                    case 50: case 51: case 52:
                    case 60: case 61:
                        break;

                    // G53 clears the offset. G54 takes the offset from its axis words and fills in
                    // the axes it did not name from the retained offset. current is then moved by
                    // old minus new offset; for example, going from offset X0 to G54 X10 lowers
                    // current.X by 10.
                    case 53: case 54:
                        var tmp = new PosInfo(offset);
                        if (gs.Value == 53)
                        {
                            offset = new PosInfo();
                        }
                        else
                        {
                            uint offsetMask = UpdatePos(offset, gs.Elems);
                            AddMissingAxes(offset, gs.Elems, offsetMask);
                        }
                        current += tmp - offset; // undo modify of current
                        break;

                    // G55 is turned into an absolute G54 by adding the current offset to its axis
                    // words. Its G word is rewritten, and i-- runs the sentence again through the
                    // G54 case. Example: offset X10 and G55 X5 become G54 X15.
                    case 55:
                        MakeAxesAbsolute(offset, gs.Elems);
                        gs.Value = 54;
                        for (int j = 0; j != gs.Elems.Count; j++)
                        {
                            GWord? gw = gs.Elems[j] as GWord;
                            if (gw != null && gw.Address == 'G')
                            {
                                Trace.Assert(GWord.GetIValue(gw) == 55);
                                gw.IntValue = 54;
                            }
                        }
                        i--;
                        break;

                    case 90:
                        xyzMode = GMode.ABSOLUTE;
                        // Removing the sentence with i-- makes the next sentence land on the same
                        // index.
                        sentences.RemoveAt(i--);
                        break;
                    case 91:
                        xyzMode = GMode.RELATIVE;
                        sentences.RemoveAt(i--);
                        break;
                    case 98:
                        offsMode = GMode.ABSOLUTE;
                        sentences.RemoveAt(i--);
                        break;
                    case 99:
                        offsMode = GMode.RELATIVE;
                        sentences.RemoveAt(i--);
                        break;

                    default:
                        // relPos -> absPos for pos set up
                        if (xyzMode == GMode.RELATIVE)
                        {
                            MakeAxesAbsolute(current, gs.Elems);
                        }
                        // K counts as a centre coordinate only for G2/G3 in 3D mode.
                        bool bUpdateK = gs.Mode3D &&
                            ((gs.Value == 2)|| (gs.Value == 3));
                        if (offsMode == GMode.RELATIVE)
                        {
                            MakeIJKAbsolute(current, gs.Elems, bUpdateK);
                        }

                        // The position before the update is kept for filling in missing axes and
                        // centres.
                        PosInfo prev = new PosInfo(current);
                        uint axisMask = UpdatePos(current, gs.Elems);
                        AddMissingAxes(prev, gs.Elems, axisMask);
                        // Arc-type codes 2, 3, 8 and 9 get any missing I, J (and K) set to the
                        // previous position.
                        if (gs.Value == 2 || gs.Value == 3 || gs.Value == 8 || gs.Value == 9)
                        {
                            AddMissingIJK(prev, gs.Elems, axisMask, bUpdateK);
                        }
                        AddMissingAttribs(attrs, gs.Elems, uiAttribMask);
                        if (GHelpers.IsGeoElem(gs.Value))
                        {
                            // The G word is added only for geometric codes, which may carry their
                            // code as the sentence value without a G word.
                            AddGWordIfMissing(gs.Value, gs.Elems);
                        }
                        break;
                }
            }

            sentences.Insert(0, CreateGSentence(98));
        }

        static private void MakeAxesAbsolute(PosInfo current, List<GElem> elems)
        {
            for (int i = 0; i != elems.Count; i++)
            {
                GWord? gw = elems[i] as GWord;
                if (gw == null)
                {
                    continue;
                }
                switch (gw.Address)
                {
                    case 'X': case 'Y': case 'Z':
                    case 'P': case 'Q': case 'U':
                    case 'V': case 'W':
                        Pair<double,int> ai = GetAxisInfo(gw.Address, current);
                        // Each axis word gets the matching value from current added, which turns a
                        // relative move into an absolute position.
                        gw.DoubleValue = GWord.GetDValue(gw) + ai.first;
                        break;
                }
            }
        }

        static private void MakeIJKAbsolute(PosInfo current, List<GElem> elems, bool bUpdateK)
        {
            for (int i = 0; i != elems.Count; i++)
            {
                GWord? gw = elems[i] as GWord;
                if (gw == null)
                {
                    continue;
                }
                switch (gw.Address)
                {
                    case 'I':
                        gw.DoubleValue = GWord.GetDValue(gw) + current.X;
                        break;
                    case 'J':
                        gw.DoubleValue = GWord.GetDValue(gw) + current.Y;
                        break;
                    case 'K':
                        if (bUpdateK)
                        {
                            gw.DoubleValue = GWord.GetDValue(gw) + current.Z;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Updates <em>current</em> to be the next position
        /// in <em>elems</em>.
        /// </summary>
        /// <returns>A bitmask <em>BB</em>, where bit <em>xB</em>
        /// at index <em>x</em> means the axis <em>x</em> has been 
        /// updated. E.g. if bit 0 is set, ZYX has been updated.
        /// </returns>
        static private uint UpdatePos(PosInfo current, List<GElem> elems)
        {
            // The loop runs backwards, so if an address appears twice, the first occurrence in the
            // sentence is assigned last and wins. Axis bits are 0 to 7 in GetAxisInfo order, and
            // I, J, K set bits 10 to 12.
            uint uMask = 0;
            for (int i = elems.Count - 1; i >= 0; i--)
            {
                GWord? gw = elems[i] as GWord;
                if (gw == null)
                {
                    continue;
                }
                switch (gw.Address)
                {
                    case 'X':
                        current.X = GWord.GetDValue(gw);
                        uMask |= Bit(0);
                        break;
                    case 'Y':
                        current.Y = GWord.GetDValue(gw);
                        uMask |= Bit(1);
                        break;
                    case 'Z':
                        current.Z = GWord.GetDValue(gw);
                        uMask |= Bit(2);
                        break;
                    case 'P':
                        current.A1 = GWord.GetDValue(gw);
                        uMask |= Bit(3);
                        break;
                    case 'Q':
                        current.A2 = GWord.GetDValue(gw);
                        uMask |= Bit(4);
                        break;
                    case 'U':
                        current.A3 = GWord.GetDValue(gw);
                        uMask |= Bit(5);
                        break;
                    case 'V':
                        current.A4 = GWord.GetDValue(gw);
                        uMask |= Bit(6);
                        break;
                    case 'W':
                        current.A5 = GWord.GetDValue(gw);
                        uMask |= Bit(7);
                        break;
                    case 'I':
                        uMask |= Bit(10);
                        break;
                    case 'J':
                        uMask |= Bit(11);
                        break;
                    case 'K':
                        uMask |= Bit(12);
                        break;
                }
            }
            return uMask;
        }

        static private ulong UpdateAttribs(ElemAttribs current, List<GElem> elems)
        {
            // Scalar words set their value. Acc/dec words set the acceleration when positive, the
            // deceleration magnitude when negative, and both to 0 when zero. Example: "E-3" sets
            // the deceleration to 3 and sets bit 12, since 12 scalar bits come first.
            ulong uMask = 0;
            for (int i = elems.Count - 1; i >= 0; i--)
            {
                GWord? gw = elems[i] as GWord;
                if (gw == null)
                {
                    continue;
                }
                if (ElemAttribs.IsScalar(gw.Address))
                {
                    current.SetScalar(gw.Address, GWord.GetDValue(gw));
                    uMask |= BitL(ElemAttribs.ScalarAttrBit(gw.Address));
                }
                else if (ElemAttribs.IsAccDec(gw.Address))
                {
                    double val = GWord.GetDValue(gw);
                    ulong uAccB = BitL(ElemAttribs.AccAttrBit(gw.Address));
                    ulong uDecB = BitL(ElemAttribs.DecAttrBit(gw.Address));
                    if (val > 0)
                    {
                        current.SetAcc(gw.Address, val);
                        uMask |= uAccB;
                    }
                    else if (val < 0)
                    {
                        current.SetDec(gw.Address, -val);
                        uMask |= uDecB;
                    }
                    else
                    {
                        current.SetAcc(gw.Address, 0);
                        current.SetDec(gw.Address, 0);
                        uMask |= uAccB | uDecB;
                    }
                }
            }
            return uMask;
        }

        static private void RemoveGWord(List<GElem> elems)
        {
            // The sentence must contain a G word; the first one is removed.
            int iIdx = GHelpers.FindFirstWord(elems, 'G');
            Trace.Assert(iIdx != -1);
            elems.RemoveAt(iIdx);
        }

        static private void AddMissingAxes(
            PosInfo current, List<GElem> elems, uint axisMask)
        {
            Trace.Assert(elems.Count > 0);

            // New words go before a trailing line break, or at the end if there is none.
            int insertIdx = elems.Count - 1;
            if (!(elems[insertIdx] is GCodeNL))
            {
                insertIdx++;
            }

            // The words are inserted in reverse (W first, X last) at the same index, so the final
            // order is X Y Z P Q U V W.
            if (!IsBitSet(axisMask, 7))
            {
                elems.Insert(insertIdx, new GWord('W', current.A5));
            }
            if (!IsBitSet(axisMask, 6))
            {
                elems.Insert(insertIdx, new GWord('V', current.A4));
            }
            if (!IsBitSet(axisMask, 5))
            {
                elems.Insert(insertIdx, new GWord('U', current.A3));
            }
            if (!IsBitSet(axisMask, 4))
            {
                elems.Insert(insertIdx, new GWord('Q', current.A2));
            }
            if (!IsBitSet(axisMask, 3))
            {
                elems.Insert(insertIdx, new GWord('P', current.A1));
            }
            if (!IsBitSet(axisMask, 2))
            {
                elems.Insert(insertIdx, new GWord('Z', current.Z));
            }
            if (!IsBitSet(axisMask, 1))
            {
                elems.Insert(insertIdx, new GWord('Y', current.Y));
            }
            if (!IsBitSet(axisMask, 0))
            {
                elems.Insert(insertIdx, new GWord('X', current.X));
            }
        }

        static private void AddMissingIJK(
            PosInfo current, List<GElem> elems, 
            uint axisMask, bool bUpdateK)
        {
            Trace.Assert(elems.Count > 0);

            int insertIdx = elems.Count - 1;
            if (!(elems[insertIdx] is GCodeNL))
            {
                insertIdx++;
            }

            // The same reverse-insertion trick gives the order I J K; K is added only when
            // bUpdateK is set.
            if (bUpdateK && !IsBitSet(axisMask, 12))
            {
                elems.Insert(insertIdx, new GWord('K', current.Z));
            }
            if (!IsBitSet(axisMask, 11))
            {
                elems.Insert(insertIdx, new GWord('J', current.Y));
            }
            if (!IsBitSet(axisMask, 10))
            {
                elems.Insert(insertIdx, new GWord('I', current.X));
            }
        }

        static private void AddMissingAttribs(
            ElemAttribs current, List<GElem> elems, ulong attrMask)
        {
            Trace.Assert(elems.Count > 0);

            int insertIdx = elems.Count - 1;
            if (!(elems[insertIdx] is GCodeNL))
            {
                insertIdx++;
            }

            // Every attribute the sentence did not set itself is written out with its carried
            // value. Decelerations are written as negative values, matching how UpdateAttribs
            // reads them.
            foreach (char scalarAddr in ElemAttribs.ScalarAddrs)
            {
                if (!IsBitLSet(attrMask, ElemAttribs.ScalarAttrBit(scalarAddr)))
                {
                    elems.Insert(insertIdx, new GWord(scalarAddr, current.GetScalar(scalarAddr)));
                }
            }
            foreach (char accdecAddr in ElemAttribs.DecAccAddrs)
            {
                if (!IsBitLSet(attrMask, ElemAttribs.AccAttrBit(accdecAddr)))
                {
                    elems.Insert(insertIdx, new GWord(accdecAddr, current.GetAcc(accdecAddr)));
                }
                if (!IsBitLSet(attrMask, ElemAttribs.DecAttrBit(accdecAddr)))
                {
                    elems.Insert(insertIdx, new GWord(accdecAddr, -current.GetDec(accdecAddr)));
                }
            }
        }

        static private void AddGWordIfMissing(int iG, List<GElem> elems)
        {
            if (GHelpers.FindFirstWord(elems, 'G') == -1)
            {
                // add G word
                int iIns = 0;
                // The G word goes right after the N word, or at the front if there is none.
                int iNIdx = GHelpers.FindFirstWord(elems, 'N');
                if (iNIdx != -1)
                    iIns = iNIdx + 1;
                elems.Insert(iIns, new GWord('G', iG));
            }
        }

        static private List<BlockStatus> CreateBlockStructure(List<GSentence> sentences)
        {
            // Records the modal state in effect after each sentence, one entry per sentence. A
            // changed state is always a new BlockStatus built from the previous one, so earlier
            // entries keep their values; sentences that change nothing share the same object.
            List<BlockStatus> bx = new List<BlockStatus>();
            BlockStatus cur = new BlockStatus();
            for (int i = 0; i != sentences.Count; i++)
            {
                GSentence gs = sentences[i];

                // UpdateSProfile also removes the S words from the sentence, for non-G sentences
                // too.
                cur = UpdateSProfile(cur, gs.Elems);

                if (gs.Type != GSentence.Category.G)
                {
                    bx.Add(cur);
                    continue;
                }

                switch (gs.Value)
                {
                    case 15:
                        cur = new BlockStatus(cur);
                        cur.m_vN = null;
                        break;
                    case 16:
                        cur = new BlockStatus(cur);
                        // G16's normal comes from its I, J, K words, normalized to unit length.
                        cur.m_vN = ReadIJK(gs.Elems).Normalized();
                        break;
                    case 17:
                        cur = new BlockStatus(cur);
                        cur.m_vN = new Vector3(0.0, 0.0, 1.0);
                        break;
                    case 18:
                        cur = new BlockStatus(cur);
                        cur.m_vN = new Vector3(0.0, 1.0, 0.0);
                        break;
                    case 19:
                        cur = new BlockStatus(cur);
                        cur.m_vN = new Vector3(1.0, 0.0, 0.0);
                        break;

                    case 40:
                        cur = new BlockStatus(cur);
                        // G40 clears both tool correction bits; G41 and G42 each set their own bit
                        // and clear the other.
                        cur.m_PreProcs &= (~BlockStatus.TOOLCORR_L) & (~BlockStatus.TOOLCORR_R);
                        break;
                    case 41:
                        cur = new BlockStatus(cur);
                        cur.m_PreProcs |= BlockStatus.TOOLCORR_L;
                        cur.m_PreProcs &= (~BlockStatus.TOOLCORR_R);
                        break;
                    case 42:
                        cur = new BlockStatus(cur);
                        cur.m_PreProcs |= BlockStatus.TOOLCORR_R;
                        cur.m_PreProcs &= (~BlockStatus.TOOLCORR_L);
                        break;
                    case 50:
                        cur = new BlockStatus(cur);
                        cur.m_PreProcs &= 
                            (~BlockStatus.SMOOTHPATH) & 
                            (~BlockStatus.ROUNDPATH);
                        break;
                    case 51:
                        cur = new BlockStatus(cur);
                        cur.m_PreProcs |= BlockStatus.SMOOTHPATH;
                        break;
                    case 52:
                        cur = new BlockStatus(cur);
                        cur.m_PreProcs |= BlockStatus.ROUNDPATH;
                        break;
                    case 53:
                        cur = new BlockStatus(cur);
                        cur.m_CSShift = new PosInfo();
                        break;
                    case 54:
                        cur = new BlockStatus(cur);
                        cur.m_CSShift = ReadPos(gs.Elems);
                        break;
                    case 55:
                    case 90:
                    case 91:
                    case 99:
                        // These codes are removed by Normalize, so reaching them means the program
                        // was not normalized.
                        Trace.Fail("Program must be normalized");
                        break;
                    case 60:
                        cur = new BlockStatus(cur);
                        cur.m_PreProcs &= (~BlockStatus.AVOIDLOOP);
                        break;
                    case 61:
                        cur = new BlockStatus(cur);
                        cur.m_PreProcs |= BlockStatus.AVOIDLOOP;
                        break;
                    default:
                        break;
                }

                bx.Add(cur);
            }

            Trace.Assert(bx.Count == sentences.Count);
            return bx;
        }

        private class BlockStatus
        {
            /// <summary>
            /// Bit flags stored in m_PreProcs.
            /// </summary>
            public const uint TOOLCORR_L = 0x1;
            public const uint TOOLCORR_R = 0x2;
            public const uint SMOOTHPATH = 0x4;
            public const uint ROUNDPATH = 0x8;
            public const uint AVOIDLOOP = 0x10;

            /// <summary>
            /// m_CSShift is the coordinate offset from G53/G54, m_vN is the plane normal (null
            /// after G15), and m_uSProfileMask has bit n-1 set for each active S operation n.
            /// </summary>
            public PosInfo m_CSShift;
            public Vector3? m_vN;
            public uint m_PreProcs;
            public ushort m_uSProfileMask;

            public BlockStatus()
            {
                m_CSShift = new PosInfo();
                m_vN = null;
                m_PreProcs = 0;
                m_uSProfileMask = 0;
            }

            /// <summary>
            /// Copies every field; the callers then change one field on the copy.
            /// </summary>
            public BlockStatus(BlockStatus bs)
            {
                m_CSShift = bs.m_CSShift;
                m_vN = bs.m_vN;
                m_PreProcs = bs.m_PreProcs;
                m_uSProfileMask = bs.m_uSProfileMask;
            }
        }

        static private BlockStatus UpdateSProfile(BlockStatus bs, List<GElem> elems)
        {
            // S0 clears every bit, S n sets bit n-1, and S -n clears bit n-1; for example S3 sets
            // bit 2. A new BlockStatus is returned only when the mask changed.
            ushort uSMask = bs.m_uSProfileMask;
            for (int i = elems.Count - 1; i >= 0; i--)
            {
                GWord? gw = elems[i] as GWord;
                if (gw == null)
                    continue;
                if (gw.Address != 'S')
                    continue;
                int iOp = GWord.GetIValue(gw);
                if (iOp == 0)
                    uSMask = 0;
                else if (iOp > 0)
                    uSMask |= (ushort)Bit(iOp - 1);
                else
                    uSMask &= (ushort)(~(ushort)Bit((-iOp) - 1));
                elems.RemoveAt(i);
            }
            if (uSMask != bs.m_uSProfileMask)
            {
                return new BlockStatus(bs){m_uSProfileMask = uSMask};
            }
            return bs;
        }
        
        /// <summary>
        /// Interprets the I, J and K address in 
        /// <em>elems</em> and creates a vector.
        /// </summary>
        static private Vector3 ReadIJK(List<GElem> elems)
        {
            var vc = new Vector3(0.0, 0.0, 0.0);
            
            // Axes not named stay 0, and with the backward loop the first occurrence of a letter
            // wins.
            for (int i = elems.Count - 1; i >= 0; i--)
            {
                GWord? gw = elems[i] as GWord;
                if (gw == null)
                {
                    continue;
                }
                switch (gw.Address)
                {
                    case 'I':
                        vc.x = GWord.GetDValue(gw);
                        break;
                    case 'J':
                        vc.y = GWord.GetDValue(gw);
                        break;
                    case 'K':
                        vc.z = GWord.GetDValue(gw);
                        break;
                }
            }
            return vc;
        }

        /// <summary>
        /// Reads as many position changes as possible using 
        /// <em>elems</em> and creates a <em>PosInfo</em> with
        /// them.
        /// </summary>
        static private PosInfo ReadPos(List<GElem> elems)
        {
            // Axes that are not named keep the values of a fresh PosInfo, the same value G53 uses
            // as "no offset".
            var cur = new PosInfo();
            for (int i = elems.Count - 1; i >= 0; i--)
            {
                GWord? gw = elems[i] as GWord;
                if (gw == null)
                {
                    continue;
                }
                switch (gw.Address)
                {
                    case 'X':
                        cur.X = GWord.GetDValue(gw);
                        break;
                    case 'Y':
                        cur.Y = GWord.GetDValue(gw);
                        break;
                    case 'Z':
                        cur.Z = GWord.GetDValue(gw);
                        break;
                    case 'P':
                        cur.A1 = GWord.GetDValue(gw);
                        break;
                    case 'Q':
                        cur.A2 = GWord.GetDValue(gw);
                        break;
                    case 'U':
                        cur.A3 = GWord.GetDValue(gw);
                        break;
                    case 'V':
                        cur.A4 = GWord.GetDValue(gw);
                        break;
                    case 'W':
                        cur.A5 = GWord.GetDValue(gw);
                        break;
                }
            }
            return cur;
        }

        static private List<GSentence> Reverse(
            List<GSentence> sentences, List<BlockStatus> blockStatus, 
            DecoderArgs args, LogF log)
        {
            // The result starts with G98, because the positions in a normalized program are
            // absolute.
            List<GSentence> revSentences = new List<GSentence>();
            revSentences.Add(CreateGSentence(98));

            var cur = new BlockStatus();

            bool bStartReached;
            BlockStatus? nxt = null;
            // nxtPos is the position of the last motion, and nxt is the block state in effect
            // there.
            var nxtPos = GetDestPos(sentences, blockStatus, args.StartPos,
                                    sentences.Count, 
                                    ref nxt, out bStartReached);
            ProcessCSShift(revSentences, cur.m_CSShift, nxt.m_CSShift);

            // add move to start position at beginning with G G0 without rotation
            // if already not at start                    
            if (PosInfo.Norm(ReadPos(nxtPos) - args.StartPos) > 1e-05)
            {
                nxtPos.Insert(0, new GWord('N', 0));
                nxtPos.Insert(1, new GWord('G', 0));
                nxtPos.Add(new GCodeNL());
                revSentences.Add(new GSentence(GSentence.Category.G, 0, false, nxtPos));
            }

            ProcessNormal(revSentences, cur.m_vN, nxt.m_vN);
            ProcessPreprocessors(revSentences, cur.m_PreProcs, nxt.m_PreProcs);
            ProcessSProfile(revSentences, cur.m_uSProfileMask, nxt.m_uSProfileMask);
            cur = nxt;

            // iterate backwards
            for (int i = sentences.Count - 1; i >= 0; i--)
            {
                GSentence gs = sentences[i];
                if (gs.Type != GSentence.Category.G)
                {
                    // Non-G sentences are copied in reverse order among the reversed motions.
                    revSentences.Add(sentences[i]); // any other command can be taken in any case
                    continue;
                }
                bool bIgnore = false;
                switch (gs.Value)
                {
                    // Modal sentences are skipped; their effect is rebuilt from the BlockStatus
                    // differences by the Process* calls.
                    case 15: case 16: case 17: case 18: case 19: // N
                    case 40: case 41: case 42: // E, S
                    case 50: case 51: case 52: // S
                    case 53: case 54: // R
                    case 60: case 61: // E
                    case 98:
                        bIgnore = true;
                        break;
                    default:
                        bIgnore = false;
                        break;
                }
                if (bIgnore)
                {
                    continue; // handled in front or back
                }

                nxt = null;
                nxtPos = GetDestPos(
                    sentences, blockStatus, args.StartPos,
                    i, ref nxt, out bStartReached);
                var nxtAttrs = GetAttribElems(gs);
                // The coordinate shift is changed before the motion, because the target
                // coordinates belong to the destination's shift.
                ProcessCSShift(revSentences, cur.m_CSShift, nxt.m_CSShift);
                // Once the start is reached, an original G0 is not reproduced, and no modal
                // changes are emitted after the motion.
                bool bAddMotion = !bStartReached || gs.Value != 0;
                int iMotionSentenceIdx = -1;
                if (bAddMotion)
                {
                    iMotionSentenceIdx = revSentences.Count;
                    // The reversed motion keeps the original's attributes and direction-swapped G
                    // code, runs under the block state of the original motion, and targets the
                    // previous motion's position.
                    revSentences.Add(new GSentence(
                        GSentence.Category.G, ReverseGCode(gs.Value), 
                        gs.Mode3D, ComposeElems(nxtAttrs, nxtPos)));
                    if (!bStartReached)
                    {
                        ProcessNormal(revSentences, cur.m_vN, nxt.m_vN);
                        ProcessPreprocessors(revSentences, cur.m_PreProcs, nxt.m_PreProcs);
                        ProcessSProfile(revSentences, cur.m_uSProfileMask, nxt.m_uSProfileMask);
                    }
                }
                cur = nxt;

                // Arcs using aperture words are logged against the index of their reversed
                // sentence.
                if ((gs.Value == 2 || gs.Value == 3) && UsesAperture(gs))
                {
                    log(Strings.ReverseArcWarning, iMotionSentenceIdx, 0, 0);
                }
            }

            return revSentences;
        }

        static private bool UsesAperture(GSentence s)
        {
            Trace.Assert(s.Type == GSentence.Category.G);
            Trace.Assert(s.Value == 2 || s.Value == 3);
            // regard R3 as aperture
            string stApertureAddrs = s.Mode3D ? "T" : "TK";

            bool bContainsAp = false;
            foreach (GElem ge in s.Elems)
            {
                GWord? gw = ge as GWord;
                if (gw != null)
                {
                    if (stApertureAddrs.IndexOf(gw.Address) != -1)
                    {
                        bContainsAp = true;
                        break;
                    }
                }
            }
            return bContainsAp;
        }

        static private void ProcessCSShift(
            List<GSentence> rev, PosInfo piCur, PosInfo piNew)
        {
            // A sentence is emitted only when the shift changes by more than 1e-05. A return to
            // zero uses G53; otherwise a G54 names all eight axes.
            if (PosInfo.Norm(piNew - piCur) > 1e-05)
            {
                if (PosInfo.Norm(piNew) <= 1e-05) // can restore plain movements with G53
                {
                    rev.Add(CreateGSentence(53));
                }
                else
                {
                    var shift = new List<GElem>();
                    shift.Add(new GWord('N', 0));
                    shift.Add(new GWord('G', 54));
                    shift.Add(new GWord('X', piNew.X));
                    shift.Add(new GWord('Y', piNew.Y));
                    shift.Add(new GWord('Z', piNew.Z));
                    shift.Add(new GWord('P', piNew.A1));
                    shift.Add(new GWord('Q', piNew.A2));
                    shift.Add(new GWord('U', piNew.A3));
                    shift.Add(new GWord('V', piNew.A4));
                    shift.Add(new GWord('W', piNew.A5));
                    shift.Add(new GCodeNL());
                    rev.Add(new GSentence(GSentence.Category.G, 54, false, shift));
                }
            }
        }

        static private void ProcessNormal(
            List<GSentence> rev, Vector3? vCur, Vector3? vNew)
        {
            // A null value means there is no plane normal (G15). G16 is written whenever the
            // normal changes; Simplify later turns unit-axis normals back into G17/18/19.
            if (vCur == null && vNew == null)
            {
                return;
            }
            if (vNew == null)
            {
                rev.Add(CreateGSentence(15));
            }
            else if (vCur == null || ((vCur.Value - vNew.Value).Length() > 1e-05))
            {
                var elems = new List<GElem>();
                elems.Add(new GWord('N', 0));
                elems.Add(new GWord('G', 16));
                elems.Add(new GWord('I', vNew.Value.x));
                elems.Add(new GWord('J', vNew.Value.y));
                elems.Add(new GWord('K', vNew.Value.z));
                elems.Add(new GCodeNL());
                rev.Add(new GSentence(GSentence.Category.G, 16, false, elems));
            }
        }

        static private void ProcessPreprocessors(
            List<GSentence> rev, uint ppCur, uint ppNew)
        {
            // mutually exclusive, old value discarded
            uint xyMask = (BlockStatus.TOOLCORR_L | BlockStatus.TOOLCORR_R);
            // Because the reversed path runs the opposite way, left and right swap: a left
            // correction state is written as G42 and a right one as G41.
            if ((ppCur & xyMask) != (ppNew & xyMask))
            {
                if ((ppNew & xyMask) == 0)
                {
                    rev.Add(CreateGSentence(40));
                }
                else if ((ppNew & BlockStatus.TOOLCORR_L) != 0)
                {
                    Trace.Assert((ppNew & BlockStatus.TOOLCORR_R) == 0);
                    rev.Add(CreateGSentence(42));
                }
                else if ((ppNew & BlockStatus.TOOLCORR_R) != 0)
                {
                    Trace.Assert((ppNew & BlockStatus.TOOLCORR_L) == 0);
                    rev.Add(CreateGSentence(41));
                }
            }

            uint spMask = (BlockStatus.SMOOTHPATH | BlockStatus.ROUNDPATH);
            if ((ppCur & spMask) != (ppNew & spMask))
            {
                bool bOldSmooth = ((ppCur & BlockStatus.SMOOTHPATH) != 0);
                bool bOldRound = ((ppCur & BlockStatus.ROUNDPATH) != 0);
                bool bNewSmooth = ((ppNew & BlockStatus.SMOOTHPATH) != 0);
                bool bNewRound = ((ppNew & BlockStatus.ROUNDPATH) != 0);

                // If any path flag turns off, G50 clears both and the wanted ones are set again.
                // Example: smooth and round becoming round only gives G50 then G52. Otherwise only
                // the newly set flags are written.
                if ((bOldSmooth && !bNewSmooth) || (bOldRound && !bNewRound))
                {
                    rev.Add(CreateGSentence(50));
                    if (bNewSmooth)
                    {
                        rev.Add(CreateGSentence(51));
                    }
                    if (bNewRound)
                    {
                        rev.Add(CreateGSentence(52));
                    }
                }
                else
                {
                    if (bOldSmooth != bNewSmooth)
                    {
                        rev.Add(CreateGSentence(51));
                    }
                    if (bOldRound != bNewRound)
                    {
                        rev.Add(CreateGSentence(52));
                    }
                }
            }

            uint avoidMask = BlockStatus.AVOIDLOOP;
            if ((ppCur & avoidMask) != (ppNew & avoidMask))
            {
                if ((ppNew & avoidMask) == 0)
                {
                    rev.Add(CreateGSentence(60));
                }
                else
                {
                    rev.Add(CreateGSentence(61));
                }
            }
        }

        static private void ProcessSProfile(
            List<GSentence> rev, ushort uSCur, ushort uSNew)
        {
            if (uSCur != uSNew)
            {
                // sentence does not have to be normalized
                var iSOps = new int[] {3, 7, 8, 9, 10, 11};
                var ses = new List<GElem>();
                foreach (int op in iSOps)
                {
                    if (IsBitSet(uSCur, op - 1) && !IsBitSet(uSNew, op - 1))
                    {
                        ses.Add(new GWord('S', -op));
                    }
                    else if (!IsBitSet(uSCur, op - 1) && IsBitSet(uSNew, op - 1))
                    {
                        ses.Add(new GWord('S', op));
                    }
                }
                if (ses.Count > 0)
                {
                    ses.Insert(0, new GWord('N', 0));
                    ses.Add(new GCodeNL());
                    rev.Add(new GSentence(GSentence.Category.OTHER, -1, false, ses));
                }
            }
        }

        static private int ReverseGCode(int iG)
        {
            // 2 and 3 swap, and so do 8 and 9; all other codes keep their value.
            switch (iG)
            {
                case 2: return 3;
                case 3: return 2;
                case 8: return 9;
                case 9: return 8;
                default: return iG;
            }
        }

        /// <summary>
        /// Builds a sentence with just "N0 G&lt;code&gt;"; RenumberProgram assigns the real number
        /// later.
        /// </summary>
        static private GSentence CreateGSentence(int iGCode)
        {
            var cur = new List<GElem>();
            cur.Add(new GWord('N', 0));
            cur.Add(new GWord('G', iGCode));
            cur.Add(new GCodeNL());
            return new GSentence(GSentence.Category.G, iGCode, false, cur);
        }

        // For movements, the destination is of the program is the previous movement.
        // The destPos is the position of the previous movement, or, if there is no 
        // such movement, the start position.
        static private List<GElem> GetDestPos(
            List<GSentence> sentences, List<BlockStatus> bx, PosInfo piStartPos,
            int idx, ref BlockStatus bs, out bool bStartReached)
        {
            // When no earlier motion exists, the target is the start position on all eight axes,
            // with a default block state.
            int iDestSentence = GetDestSentence(sentences, idx);
            if (iDestSentence < 0)
            {
                // create G0 with start positions
                var l = new List<GElem>();
                l.Add(new GWord('X', piStartPos.X));
                l.Add(new GWord('Y', piStartPos.Y));
                l.Add(new GWord('Z', piStartPos.Z));
                l.Add(new GWord('P', piStartPos.A1));
                l.Add(new GWord('Q', piStartPos.A2));
                l.Add(new GWord('U', piStartPos.A3));
                l.Add(new GWord('V', piStartPos.A4));
                l.Add(new GWord('W', piStartPos.A5));
                bs = new BlockStatus();
                bStartReached = true;
                return l;
            }
            bs = bx[iDestSentence];
            bStartReached = false;
            return GetPosElems(sentences[iDestSentence]);
        }

        static private int GetDestSentence(List<GSentence> sentences, int idx)
        {
            // Searches backwards from idx-1 for the nearest geometric sentence.
            int dest = idx - 1;
            for (; dest >= 0; dest--)
            {
                if (GHelpers.IsGeoElem(sentences[dest]))
                    break;
            }
            return dest; // may still be -1
        }

        /// <summary>
        /// Returns the sentence's own axis word objects, so the reversed sentence shares them with
        /// the original.
        /// </summary>
        static private List<GElem> GetPosElems(GSentence s)
        {
            var elems = new List<GElem>();
            foreach (GElem ge in s.Elems)
            {
                GWord? gw = ge as GWord;
                if (gw != null)
                {
                    switch (gw.Address)
                    {
                        case 'X': case 'Y': case 'Z':
                        case 'P': case 'Q': case 'U':
                        case 'V': case 'W':
                            elems.Add(gw);
                            break;
                    }
                }
            }
            return elems;
        }

        /// <summary>
        /// Drops the axis words and changes the original word objects in place: the G code is
        /// reversed, L is negated, and O becomes 1-O (O0.25 becomes 0.75). N words and the line
        /// break are kept.
        /// </summary>
        static private List<GElem> GetAttribElems(GSentence s)
        {
            var elems = new List<GElem>();
            foreach (GElem ge in s.Elems)
            {
                bool bInclude = true;
                GWord? gw = ge as GWord;
                if (gw != null)
                {
                    switch (gw.Address)
                    {
                        case 'X': case 'Y': case 'Z':
                        case 'P': case 'Q': case 'U':
                        case 'V': case 'W':
                            bInclude = false;
                            break;
                        case 'G':
                            gw.IntValue = ReverseGCode(GWord.GetIValue(gw));
                            break;
                        case 'L':
                            gw.DoubleValue = -GWord.GetDValue(gw);
                            break;
                        case 'O':
                            gw.DoubleValue = 1.0 - GWord.GetDValue(gw);
                            break;
                    }
                }
                if (bInclude)
                {
                    elems.Add(ge);
                }
            }
            return elems;
        }

        static private List<GElem> ComposeElems(List<GElem> attribs, List<GElem> pos)
        {
            var elems = new List<GElem>();
            // include nl at end
            for (int i = 0; (i + 1) != attribs.Count; i++)
            {
                elems.Add(attribs[i]);
            }
            elems.AddRange(pos);
            elems.Add(attribs[attribs.Count - 1]); /* nl */
            return elems;
        }

        /// <summary>
        /// A word's index in this string is the axis bit used by Simplify and RemoveIdentical: X=0,
        /// Y=1, Z=2, A=3, B=4, C=5, P=6, Q=7, U=8, V=9, W=10.
        /// </summary>
        static private readonly string s_stCoordNames = "XYZABCPQUVW";

        #region Simplification

        public static void Simplify(List<GSentence> sentences, 
            DecoderArgs args, bool bOmitRedundantGWords, double epsRel)
        {
            Trace.Assert(epsRel >= 0);

            // If A, B or C appear anywhere in the program, their bits (3 to 5) and the U/V/W bits
            // (8 to 10) are marked fixed, so those words are never removed as identical.
            uint axisBits = 0;
            foreach (GSentence s in sentences)
            {
                foreach (GElem ge in s.Elems)
                {
                    GWord? gw = ge as GWord;
                    if (gw == null)
                    {
                        continue;
                    }
                    uint uiAxB;
                    switch (gw.Address)
                    {
                        case 'A':
                            uiAxB = Bit(3) | Bit(8);
                            break;
                        case 'B':
                            uiAxB = Bit(4) | Bit(9);
                            break;
                        case 'C':
                            uiAxB = Bit(5) | Bit(10);
                            break;
                        default:
                            uiAxB = 0;
                            break;
                    }
                    axisBits |= uiAxB;
                }
            }

            var current = new PosInfo(args.StartPos);

            var offset = new PosInfo();

            ElemAttribs attrs = new ElemAttribs(
                args.DefaultVel, args.DefaultAcc, args.DefaultDec,
                args.DefaultVelFF, args.DefaultAccFF, args.DefaultDecFF);

            int curElem = -1;
            for (int j = 0; j != sentences.Count; j++)
            {
                GSentence s = sentences[j];
                // Non-G sentences only update the attributes and break any run of repeated G
                // codes.
                if (s.Type != GSentence.Category.G)
                {
                    UpdateAttribs(attrs, s.Elems);
                    curElem = -1;
                    continue;
                }

                switch (s.Value)
                {
                    case 16: // \vec(n)
                        var vn = ReadIJK(s.Elems);
                        // A G16 whose normal lies within epsRel of a unit axis is replaced by a
                        // plain G17, G18 or G19.
                        if ((vn - new Vector3(0.0, 0.0, 1.0)).Length() <= epsRel)
                        {
                            sentences.RemoveAt(j);
                            sentences.Insert(j, CreateGSentence(17));
                        }
                        else if ((vn - new Vector3(0.0, 1.0, 0.0)).Length() <= epsRel)
                        {
                            sentences.RemoveAt(j);
                            sentences.Insert(j, CreateGSentence(18));
                        }
                        else if ((vn - new Vector3(1.0, 0.0, 0.0)).Length() <= epsRel)
                        {
                            sentences.RemoveAt(j);
                            sentences.Insert(j, CreateGSentence(19));
                        }
                        curElem = -1;
                        continue;

                    case 15: case 17: case 18: case 19: // N
                    case 40: case 41: case 42: // E, S
                    case 50: case 51: case 52: // S
                    case 60: // E
                    case 62: // I
                        curElem = -1;
                        continue;

                    case 53: case 54: case 55: case 56: // R
                        // Normalize turns G55 into G54, so only G53 and G54 can reach this point;
                        // the offset is tracked as in Normalize.
                        Trace.Assert(s.Value != 55 && s.Value != 56);
                        var tmp = new PosInfo(offset);
                        if (s.Value == 53)
                        {
                            offset = new PosInfo();
                        }
                        else
                        {
                            RemoveIdentical(offset, s.Elems, 0, epsRel);
                            UpdatePos(offset, s.Elems);
                        }
                        current += tmp - offset; // undo modify of current
                        curElem = -1;
                        continue;

                    // These codes fall through to the general handling below.
                    case 43: case 44: case 45: case 46: case 47: case 48: case 49:  // ignore because redundant
                    case 57: case 58: case 59: // legacy
                    case 61: // ignore because redundant
                        break;
                }

                // Words are compared before the state is updated, so a value is removed only when
                // it equals the position or attribute already in effect.
                RemoveIdentical(current, s.Elems, axisBits, epsRel);
                UpdatePos(current, s.Elems);

                RemoveIdentical(attrs, s.Elems, epsRel);
                UpdateAttribs(attrs, s.Elems);

                if (GHelpers.IsGeoElem(s.Value))
                {
                    // In a run of the same geometric code, the repeated G word is dropped when
                    // coordinates remain. Example: "G1 X1" then "G1 X2" leaves "X2" for the second
                    // sentence.
                    if (bOmitRedundantGWords && (curElem == s.Value) && ContainsCoordWord(s.Elems))
                    {
                        RemoveGWord(s.Elems);
                    }
                    curElem = s.Value;
                }
                else
                {
                    curElem = -1;
                }
            }
        }

        static private bool ContainsCoordWord(List<GElem> elems)
        {
            foreach (GElem ge in elems)
            {
                GWord? gw = ge as GWord;
                if (gw != null)
                {
                    if (s_stCoordNames.IndexOf(gw.Address) != -1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        static private void RemoveIdentical(PosInfo current, 
            List<GElem> elems, uint uiFixedAxes, double epsRel)
        {
            for (int i = 0; i != elems.Count; i++)
            {
                GWord gw = elems[i] as GWord;
                // Only the letters of s_stCoordNames are considered, and any whose index bit is in
                // uiFixedAxes is skipped.
                int iCoordIdx = gw != null ? s_stCoordNames.IndexOf(gw.Address) : -1;
                if ((iCoordIdx == -1) || IsBitSet(uiFixedAxes, iCoordIdx))
                {
                    continue;
                }
                Pair<double,int> ax = GetAxisInfo(gw.Address, current);
                if (MathU.RelClose(GWord.GetDValue(gw), ax.first, epsRel))
                {
                    elems.RemoveAt(i--);
                }
            }
        }

        static private void RemoveIdentical(ElemAttribs current,
            List<GElem> elems, double epsRel)
        {
            for (int i = 0; i != elems.Count; i++)
            {
                GWord gw = elems[i] as GWord;
                if (gw == null)
                {
                    continue;
                }
                bool bKill = false;
                if (ElemAttribs.IsScalar(gw.Address))
                {
                    if (MathU.RelClose(GWord.GetDValue(gw), current.GetScalar(gw.Address), epsRel))
                    {
                        bKill = true;
                    }
                }
                else if (ElemAttribs.IsAccDec(gw.Address))
                {
                    double val = GWord.GetDValue(gw);
                    double acc = current.GetAcc(gw.Address);
                    double dec = current.GetDec(gw.Address);
                    // Acc/dec words are compared by sign: positive against the acceleration,
                    // negative by magnitude against the deceleration. A zero word is removed only
                    // when both are already 0.
                    if ((val > 0 && MathU.RelClose(val, acc, epsRel)) ||
                        (val < 0 && MathU.RelClose(-val, dec, epsRel)) ||
                        (val == 0 && acc == 0 && dec == 0))
                    {
                        bKill = true;
                    }
                }
                if (bKill)
                {
                    elems.RemoveAt(i--);
                }
            }
        }

        #endregion Simplification

        #region Helpers

        static private bool IsBitSet(uint ui, int idx)
        {
            Trace.Assert(0 <= idx && idx < 32);
            return ((ui >> idx) & 1U) == 1U;
        }

        static private uint Bit(int idx)
        {
            Trace.Assert(0 <= idx && idx < 32);
            // Shifting a long means bit 31 is built without overflowing int.
            return (uint)(1L << idx);
        }

        static private bool IsBitLSet(ulong ul, int idx)
        {
            Trace.Assert(0 <= idx && idx < 64);
            return ((ul >> idx) & 1UL) == 1UL;
        }

        static private ulong BitL(int idx)
        {
            Trace.Assert(0 <= idx && idx < 64);
            return 1UL << idx;
        }

        #endregion Helpers

        /// <summary>
        /// Holds the carried attribute values keyed by address character; an address without a
        /// stored value reads as 0. The constructor seeds F and E with the defaults, plus the
        /// feed-forward defaults under the two other address characters used here.
        /// </summary>
        private class ElemAttribs
        {
            public ElemAttribs(double dVel, double dAcc, double dDec,
                               double dVelFF, double dAccFF, double dDecFF)
            {
                m_scalars = new Dictionary<char, double>();
                m_accs = new Dictionary<char, double>();
                m_decs = new Dictionary<char, double>();

                m_scalars.Add('F', dVel);
                m_accs.Add('E', dAcc);
                m_decs.Add('E', dDec);

                m_scalars.Add('ë', dVelFF);
                m_accs.Add('Ñ', dAccFF);
                m_decs.Add('Ñ', dDecFF);
            }

            public double GetScalar(char cAddr)
            {
                double ret;
                return m_scalars.TryGetValue(cAddr, out ret) ? ret : 0.0;
            }

            public void SetScalar(char cAddr, double d)
            {
                m_scalars[cAddr] = d;
            }

            public double GetDec(char cAddr)
            {
                double ret;
                return m_decs.TryGetValue(cAddr, out ret) ? ret : 0.0;
            }

            public void SetDec(char cAddr, double d)
            {
                m_decs[cAddr] = d;
            }

            public double GetAcc(char cAddr)
            {
                double ret;
                return m_accs.TryGetValue(cAddr, out ret) ? ret : 0.0;
            }

            public void SetAcc(char cAddr, double d)
            {
                m_accs[cAddr] = d;
            }

            static public int ScalarAttrBit(char cAddr)
            {
                // Scalar attributes use bits 0 to 11, in the order of s_scalars.
                int i = IndexOf(s_scalars, cAddr);
                return i;
            }

            static public int DecAttrBit(char cAddr)
            {
                int iIdx = IndexOf(s_accdecs, cAddr);
                // Acc/dec pairs start after the 12 scalar bits, with deceleration on the even bit
                // and acceleration on the odd bit: E uses 12 and 13, and the last entry uses 32
                // and 33, which is why the masks are ulong.
                int iRet = s_scalars.Length + 2 * iIdx;
                return iRet;
            }

            static public int AccAttrBit(char cAddr)
            {
                int iIdx = IndexOf(s_accdecs, cAddr);
                int iRet = s_scalars.Length + 2 * iIdx + 1;
                return iRet;
            }

            static public bool IsScalar(char cAddr)
            {
                return (IndexOf(s_scalars, cAddr) != -1);
            }

            static public bool IsAccDec(char cAddr)
            {
                return (IndexOf(s_accdecs, cAddr) != -1);
            }

            static public IEnumerable<char> ScalarAddrs
            {
                get { return s_scalars; }
            }

            static public IEnumerable<char> DecAccAddrs
            {
                get { return s_accdecs; }
            }

            /// <summary>
            /// A linear search that returns the position of t in e, or -1 if it is absent.
            /// </summary>
            static private int IndexOf<T>(IEnumerable<T> e, T t)
            {
                int ret = 0;
                foreach (T t2 in e)
                {
                    if (Object.Equals(t2, t))
                    {
                        return ret;
                    }
                    ret++;
                }
                return -1;
            }

            private Dictionary<char, double> m_scalars;
            private Dictionary<char, double> m_accs, m_decs;

            /// <summary>
            /// The scalar addresses are D, F and the characters GWord.AddrChar gives for ten
            /// two-letter addresses; their order sets the bit layout.
            /// </summary>
            static private readonly char[] s_scalars = new char [] {'D', 'F', 
                GWord.AddrChar("FA"), GWord.AddrChar("FB"), GWord.AddrChar("FC"), 
                GWord.AddrChar("FF"), GWord.AddrChar("FZ"), GWord.AddrChar("FP"), 
                GWord.AddrChar("FQ"), GWord.AddrChar("FU"), GWord.AddrChar("FV"), 
                GWord.AddrChar("FW")
            };

            static private readonly char[] s_accdecs = new char [] {'E', 
                GWord.AddrChar("EA"), GWord.AddrChar("EB"), GWord.AddrChar("EC"), 
                GWord.AddrChar("EF"), GWord.AddrChar("EZ"), GWord.AddrChar("EP"), 
                GWord.AddrChar("EQ"), GWord.AddrChar("EU"), GWord.AddrChar("EV"), 
                GWord.AddrChar("EW")};
        }

        #endregion Private Methods

        #region Delegates

        /// <summary>
        /// Callback function type for log access.
        /// </summary>
        public delegate void LogF(string stMsg, int iLine, int iCol, int iLength);

        #endregion Delegates
    }
}
