/*
 * Checks application byte code by verifying its CRC, parsing it into code objects and running
 * every well-formed object's declarations and instruction sections through the checkers, which
 * write their findings into a Reporter. YellowChecks runs the CRC check before and after parsing.
 * Only on a successful parse does it build an object cursor, hand it to MyBinAppChecker and stamp
 * the report with an execution key. Exceptions raised inside the try become fatal entries on the
 * same report, which is then marked aborted. A failed parse instead ends in an
 * ArgumentOutOfRangeException naming appPositions.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using SK1 = PELTELOR.ElreVia.SafetyChecker.SK1;
using E = PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyChecker.MessageOutput;

namespace PELTELOR.ElreVia.SafetyChecker.CodeChecker
{
    /// <summary>API SafetyChecker for Yellow</summary>
    [SK1.SCCInternal.ConditionalActivateMessages("AP.Safety")]
    public static class CodeCheck
    {
        /// <summary>Check application byte code for safety compliance.</summary>
        public static IReport YellowChecks(byte[] abyAppCode, uint uiAppCrc, ApplicationPositions appPositions, E.ISafetyCrcCalculator crcCalculator)
        {
            // These argument checks sit outside the try, so their exceptions reach the caller
            // directly instead of being turned into report entries.
            if (abyAppCode == null) { throw new ArgumentNullException("abyAppCode"); }
            if (appPositions == null) { throw new ArgumentNullException("appPositions"); }
            if (crcCalculator == null) { throw new ArgumentNullException("crcCalculator"); }
            // A calculator that IsYellowCrcCalculator rejects is refused before any report exists.
            if (!ExternalObjectsHandling.IsYellowCrcCalculator(crcCalculator)) { throw new ArgumentOutOfRangeException("crcCalculator"); }

            Reporter bhReport = new Reporter();
            // This position has no output location, so fatal messages attributed to it point at
            // the application as a whole rather than at an object.
            PositionProvider thePosAppRef = new PositionProvider((SCCOutputPosition)null);

            try
            {
                // The same CrcHandling instance serves both CRC checks and is also given to the
                // parser.
                CrcHandling bc = new CrcHandling(crcCalculator);

                // Ursprüngliche CRC der App testen
                bc.CheckApplicationCrc(abyAppCode, uiAppCrc);

                // Applikation bauen und SCC_Check-Intern Testen
                bool bParseSuccess = false;
                // The parser writes its own findings into bhReport and reports success through the
                // out flag rather than by throwing.
                SK1.SCCInternal.Parser.ApplicationParser parser = new SK1.SCCInternal.Parser.ApplicationParser(bc, bhReport);
                List<ICodeObject> app = parser.BuildApplicationFromCode(abyAppCode, appPositions, out bParseSuccess);

                // Crc nochmal prüfen
                bc.CheckApplicationCrc(abyAppCode, uiAppCrc);

                if (bParseSuccess)
                {
                    // With no CheckerParams, 0 is passed as the field length, but
                    // MyBinAppChecker's constructor then throws because it requires CheckerParams.
                    int iMaxFieldLength = (null == bhReport.CheckerParams) ? 0 : bhReport.CheckerParams.MaxNumSignificantCharacters;
                    ObjectCursor theAppCursor = ObjectCursor.NewCursorAndAttributes(app, appPositions, iMaxFieldLength);

                    MyBinAppChecker theBinAppChecker = new MyBinAppChecker(theAppCursor, bhReport);
                    theBinAppChecker.Check(thePosAppRef);

                    // ExecutionKey setzen
                    var theExecutionKey = new SExecutionKey();
                    // The key records the CRC that was checked, the byte code length and the
                    // parsed object count, e.g. a 4096-byte app with 12 objects gives (uiAppCrc,
                    // 4096, 12).
                    theExecutionKey.SetData(uiAppCrc, abyAppCode.Length, app.Count); // CrcOfChecked, ByteCodeLength, NoOfApplicationObjects
                    bhReport.SetExecutionKey(theExecutionKey);
                }
                else
                {
                    // Nulling the report is the failure signal that is turned into an exception
                    // after the try.
                    bhReport = null;
                }
            }
            catch (ReportedAbortException)       // reported errors through report exceptions => move saved Report
            {
                // The fatal message was already written before this exception was thrown (see
                // Check), so only the aborted flag is set here.
                bhReport.SetAborted();
            }
            catch (AbstractMessageException ex)  // un-reportable exception occurred => use simple error message
            {
                // The message key and its arguments come from the exception itself.
                bhReport.Fatal(thePosAppRef, ex.Key, ex.GetArgs());
                bhReport.SetAborted();
            }
            catch (InternalLogicErrorException ex)  // bugs of any kind
            {
                // TargetSite can be null, and "?" then stands in as the method name.
                string stMethodName = (null != ex.TargetSite && null != ex.TargetSite.Name) ? ex.TargetSite.Name : "?";
                bhReport.Fatal(thePosAppRef, "PSERR0_InternalLogicalErrorXY", new object[] { stMethodName, ex.ErroneousCodesClass });
                bhReport.SetAborted();
            }
            catch (ArgumentException ex)
            {
                // This clause sits before the general one, so ArgumentNullException and
                // ArgumentOutOfRangeException raised inside the try land here and report ParamName
                // instead of a codes class.
                string stMethodName = (null != ex.TargetSite && null != ex.TargetSite.Name) ? ex.TargetSite.Name : "?";
                bhReport.Fatal(thePosAppRef, "PSERR0_InternalLogicalErrorXY", new object[] { stMethodName, ex.ParamName });
                bhReport.SetAborted();
            }
            catch (Exception ex)  // bugs of any kind
            {
                string stMethodName = (null != ex.TargetSite && null != ex.TargetSite.Name) ? ex.TargetSite.Name : "?";
                // The exception's type name fills the second argument of the same message key.
                string stExceptionName = ex.GetType().Name;
                bhReport.Fatal(thePosAppRef, "PSERR0_InternalLogicalErrorXY", new object[] { stMethodName, stExceptionName });
                bhReport.SetAborted();
            }

            // Thrown outside the try, so a parse failure reaches the caller as an exception and no
            // report is returned.
            if (bhReport == null) { throw new ArgumentOutOfRangeException("appPositions"); }

            return bhReport;
        }

 
        /// <summary>
        /// Walks every parsed object and, as IAppContextProvider, gives the checkers it passes
        /// itself to access to the other objects of the application.
        /// </summary>
        private class MyBinAppChecker : IAppContextProvider
        {
            private ObjectCursor _ocurTheApp;
            private Reporter _rep;
            private CheckerParams _chkparms;
            internal MyBinAppChecker(ObjectCursor ocurApp, Reporter rep)
            {
                _ocurTheApp = ocurApp;
                _rep = rep;
                _chkparms = rep.CheckerParams;
                // Missing parameters, a target version that cannot be checked and unknown warning
                // flags each abort in the constructor, before any object is checked.
                if (null == _chkparms) { throw new ReportAndAbortException("PSERR3_ProjStructXY", new object[] { 92, 0 }); }
                if (!VersionHandling.CanCheckAgainst(_chkparms.TgtExecVersion))
                {
                    throw new ReportAndAbortException("VER5_TgtverX_CheckNotSupported", new object[] { VersionHandling.DisplayTgtExecVersion(_chkparms.TgtExecVersion) });
                }
                if (_chkparms.HasUnknownWarningFlags)
                {
                    throw new ReportAndAbortException("VER3_IncompatFwdObjectFmtXUnknownElements", new object[] { _chkparms.ObjectCreatorVersion });
                }
            }

            public ObjectCursor AllObjects
            {
                get { ObjectCursor theRet = _ocurTheApp.GetNewAll(); return theRet; }
            }

            public AbstractObjectProvider FindFirstObjectExact(string stObj, bool bAlsoMalformatted)
            {
                ObjectCursor theRet = _ocurTheApp.GetNewAll();
                // Returns the cursor positioned on the first object matching stObj, or null when
                // none matches.
                return theRet.MoveToNextMatchingIec(stObj, bAlsoMalformatted) ? theRet : null;

            }

            //*************************************************

            internal bool Check(IPositionProvider ppEntireApp)
            {
                ObjectCursor theAppCursor = AllObjects;
                int iMalformatObjectsCnt = 0;
                int iChecketObjectCnt = 0;
                // The first MoveNext positions the cursor on the first object, and the loop ends
                // once Valid turns false.
                theAppCursor.MoveNext(true);
                while (theAppCursor.Valid)
                {
                    ICodeObject theObject = theAppCursor.PObject;
                    try
                    {
                        // Objects already reported as malformatted are only counted. Objects with
                        // incompatible forward codes are counted and get one fatal message. Only
                        // the rest are checked.
                        if (theObject.FormatReport.ReportedMalformat)
                        {
                            iMalformatObjectsCnt++;
                        }
                        else if (theObject.FormatReport.EncounteredIncompatFwdNewCodes)
                        {
                            iMalformatObjectsCnt++;
                            // select Position
                            IPositionProvider thePos;
                            // Unknown opcodes are attributed to the implementation part and
                            // unknown properties to the properties. Anything else goes to the
                            // declaration part.
                            if (theObject.FormatReport.EncounteredFwdNew(CodesClass.Opcodes)) { thePos = theAppCursor.PPosImplpart; }
                            else if (theObject.FormatReport.EncounteredFwdNew(CodesClass.ObjectProperties)) { thePos = theAppCursor.PPosProperties; }
                            else                                                                            { thePos = theAppCursor.PPosDeclpart; }
                            // attribute to correct place
                            _rep.Fatal(thePos, "VER3_IncompatFwdObjectFmtXUnknownElements", new object[] { theObject.ObjectMetaInfo.CreatorDisplay });
                        }
                        else
                        {
                            iChecketObjectCnt++;
                            // eigentliche Checks //
                            MyCheckObject(theAppCursor);
                        }

                    }
                    catch (ReportAndAbortException ex)
                    {
                        // unerwartet schlecht geformtes Objekt hat die Objektebene unterschritten
                        _rep.Fatal(theAppCursor.PPosObjectNoPosition, ex.Key, ex.GetArgs());
                        // One badly formed object aborts the whole walk. The message is already in
                        // the report, so YellowChecks only marks it aborted.
                        throw new ReportedAbortException();
                    }
                    catch (ObjectEncodingException ex)
                    {
                        // unerwartet schlecht geformtes Objekt hat die Objektebene unterschritten
                        _rep.Fatal(theAppCursor.PPosObjectNoPosition, ex.Key, ex.GetArgs());
                        throw new ReportedAbortException();
                    }

                    theAppCursor.MoveNext(true);
                }
                // The summary across objects and globals runs only when no object was skipped as
                // malformatted or incompatible.
                if (iMalformatObjectsCnt <= 0) 
                {
                    SK1.SCCInternal.Global.Checker.CheckObjectsAndGlobalsSummary(this, ppEntireApp, _rep);
                }
                return true;
            }


            /// <summary>
            /// Properties are checked first, then each declaration is checked and attributed, then
            /// the declaration part is summarized. Next come the Precode, Taskcode, Postcode and
            /// Callcode sections, which share the declaration cursor, and unused local declarations
            /// are checked last.
            /// </summary>
            private void MyCheckObject(ObjectCursor ocur)
            {
                ICodeObject theObject = ocur.PObject;
                SK1.SCCInternal.Global.Checker.CheckObjectPropertiesAndConflicts(ocur, ocur.GetLookback(), _rep);
                // Decl-ubersicht
                DeclarationCursor thecurDecl = new DeclarationCursor(ocur);
                SK1.SCCInternal.Declarations.DeclCorrectnessChecker thedecloverview = new SK1.SCCInternal.Declarations.DeclCorrectnessChecker(_rep, this);
                // Both counters are accumulated by ref over all declarations and then handed to
                // the declaration summary check.
                int iUninitializedNonMembersCnt = 0;
                int iActiveNonMembersCnt = 0;
                thecurDecl.MoveNext(true);
                while (thecurDecl.Valid)
                {
                    // Attributierung und lokale Fehlerprüfung
                    thedecloverview.CheckAndAttributeThis(ocur, thecurDecl, ref iUninitializedNonMembersCnt, ref iActiveNonMembersCnt);
                    thecurDecl.MoveNext(true);
                }
                // übergreifende Fehlerprüfung
                SK1.SCCInternal.Declarations.DeclSummaryChecker.CheckDeclarationPartSummary(ocur, iUninitializedNonMembersCnt, iActiveNonMembersCnt, _rep, _chkparms);
                // Instruktions-Prüfungen //

                if (null != theObject.Precode)
                {
                    // Each section gets its own InstructionChecker built from the same parameters,
                    // cursor and reporter.
                    SK1.SCCInternal.Instructions.InstructionChecker theinsChk = new SK1.SCCInternal.Instructions.InstructionChecker(_chkparms, ocur, _rep, this);
                    InstructionCursor curIns = new InstructionCursor(ocur, theObject.Precode, false);
                    curIns.MoveNext(true);
                    while (curIns.Valid)
                    {
                        theinsChk.CheckInstruction(curIns, thecurDecl);
                        curIns.MoveNext(true);
                    }
                }
                if (null != theObject.Taskcode)
                {
                    SK1.SCCInternal.Instructions.InstructionChecker theinsChk = new SK1.SCCInternal.Instructions.InstructionChecker(_chkparms, ocur, _rep, this);
                    InstructionCursor curIns = new InstructionCursor(ocur, theObject.Taskcode, false);
                    curIns.MoveNext(true);
                    while (curIns.Valid)
                    {
                        theinsChk.CheckInstruction(curIns, thecurDecl);
                        curIns.MoveNext(true);
                    }
                }
                if (null != theObject.Postcode)
                {
                    SK1.SCCInternal.Instructions.InstructionChecker theinsChk = new SK1.SCCInternal.Instructions.InstructionChecker(_chkparms, ocur, _rep, this);
                    InstructionCursor curIns = new InstructionCursor(ocur, theObject.Postcode, false);
                    curIns.MoveNext(true);
                    while (curIns.Valid)
                    {
                        theinsChk.CheckInstruction(curIns, thecurDecl);
                        curIns.MoveNext(true);
                    }
                }
                if (null != theObject.Callcode)
                {
                    SK1.SCCInternal.Instructions.InstructionChecker theinsChk = new SK1.SCCInternal.Instructions.InstructionChecker(_chkparms, ocur, _rep, this);
                    // Only the Callcode section creates its cursor with true as the third
                    // argument; the other three sections pass false.
                    InstructionCursor curIns = new InstructionCursor(ocur, theObject.Callcode, true);
                    curIns.MoveNext(true);
                    while (curIns.Valid)
                    {
                        theinsChk.CheckInstruction(curIns, thecurDecl);
                        curIns.MoveNext(true);
                    }
                }
                // noch ungenutzte Deklarationen feststellen
                SK1.SCCInternal.Instructions.InstructionChecker theinsChk2 = new SK1.SCCInternal.Instructions.InstructionChecker(_chkparms, ocur, _rep, this);
                // The loop above has left thecurDecl with Valid false, so the cursor returned by
                // GetNew is what gets passed on.
                SK1.SCCInternal.Declarations.DeclSummaryChecker.CheckUselessLocalDeclarations(thecurDecl.GetNew(), theinsChk2);
            }
          }
    }
}
