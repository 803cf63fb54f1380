/*
 * Exposes the safety checker's language queries and its application check behind ICheckerService.
 * The code-class queries pass their argument through MyTranslateExternalToFacade before delegating
 * to Language. The remaining queries delegate directly. CheckApplicationCode runs the yellow code
 * checks on the supplied application image and then the green project checks. It prints the
 * collected messages and a summary with combined counts, and hands out an execution key only when
 * both sets of checks pass. The positions object must be the concrete ApplicationPositions from
 * NewApplicationPositions, because its internal fields carry the project handle and application
 * GUID.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Declaration;
using PELTELOR.ElreVia.SafetyChecker.ScopeFolding;
using PELTELOR.ElreVia.SafetyChecker.MessageOutput;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.SafetyChecker
{
    [TypeGuidAttribute("{360129DD-EB39-4aca-BFF4-EF13014A2909}")]
	public class CheckerService : ICheckerService {
		public CheckerService() {
		}
		public bool SomeExternalDeclarationsAllowed(CodeClass codeClass) {
			// A code class outside the six handled cases surfaces here as ArgumentException before
			// Language is consulted, and the sibling queries below behave the same way.
			return Language.IsVarExternalAllowed(MyTranslateExternalToFacade(codeClass));
		}
		public string[] GetUserVarScopes(CodeClass codeClass) {
			return Language.GetUserVarScopes(MyTranslateExternalToFacade(codeClass));
		}
		public string[] GetUserVarTypes(CodeClass codeClass) {
			return Language.GetUserVarTypes(MyTranslateExternalToFacade(codeClass));
		}
		public string[] GetUserConversions(CodeClass codeClass) {
			return Language.GetUserConversions(MyTranslateExternalToFacade(codeClass));
		}
		public string[] GetUserOperators(CodeClass codeClass) {
			return Language.GetUserOperators(MyTranslateExternalToFacade(codeClass));
		}
		/// <summary>
		/// Maps the editor's code classes to the ones of the language rules; any other value throws
		/// ArgumentException instead of reaching the language rules.
		/// </summary>
		private static CodeChecker.CodeClass MyTranslateExternalToFacade(
            CodeChecker.CodeClass codeClass )
        {
			switch (codeClass) { 
				case CodeChecker.CodeClass.GVL:				return CodeChecker.CodeClass.GVL;
				case CodeChecker.CodeClass.FBBasic:			return CodeChecker.CodeClass.FBBasic;
                case CodeChecker.CodeClass.PRGBasic:			return CodeChecker.CodeClass.PRGBasic;
				case CodeChecker.CodeClass.FBExtended:		return CodeChecker.CodeClass.FBExtended;
				case CodeChecker.CodeClass.PRGExtended:		return CodeChecker.CodeClass.PRGExtended;
				case CodeChecker.CodeClass.FBExternal:		return CodeChecker.CodeClass.FBExternal;
				default: throw new ArgumentException("invalid enumeration value", "CodeClass");
			}
		}
		public bool DeclarationIsUserHidden(string stScope) {
			return CodeChecker.Language.DeclarationIsUserHidden(stScope);
		}
		public bool DeclarationAllowsInitialValue(string stScope, string stType) {
			return CodeChecker.Language.DeclarationAllowsInitialValue(stScope, stType);
		}
		public bool IsSafetyIdentifier(string st, bool bExtFbObjName) {
			return CodeChecker.Language.IsSafetyIdentifier(st, bExtFbObjName);
		}
		public string TypeOfNumber(long nRawvalue) {
			return CodeChecker.Language.TypeOfNumber(nRawvalue);
		}
		/// <summary>
		/// Callers fill the returned object through SetData and pass it back to
		/// CheckApplicationCode, which accepts only this concrete type.
		/// </summary>
		public CodeChecker.IApplicationPositions NewApplicationPositions() {
			return new CodeChecker.ApplicationPositions();
		}
		/// <summary>
		/// The returned objects go into the list given to ApplicationPositions.SetData, which
		/// rejects any other implementation.
		/// </summary>
		public ICodeObjectPositions NewCodeObjectPositions() {
			return new CodeObjectPositions();
		}
        public bool CheckApplicationCode( byte[] abyAppCode, uint uAppCrc,
            IApplicationPositions appPositions, out byte[] execkey)
        {
            // Assigned first so that both false returns below hand back a null key.
            execkey = null;
            if (abyAppCode == null) {
                throw new ArgumentNullException("abyAppCode");
            }
            if (appPositions == null) {
                throw new ArgumentNullException("appPositions");
            }
            // The method reads internal fields of ApplicationPositions, so other
            // IApplicationPositions implementations are rejected here.
            if (!(appPositions is ApplicationPositions)) {
                throw new ArgumentOutOfRangeException("appPositions");
            }
            ISafetyCrcCalculator crcCalculator = APEnvironment.CreateCrcCalculator();
            // ProgressCallback erst hier erzeugen, damit keine unnoetigen Messages generiert werden
            IProgressCallback pg = null;
            try {
                ApplicationPositions ap = (ApplicationPositions)appPositions;
                IMetaObjectStub app = APEnvironment.ObjectMgr.GetMetaObjectStub(
                    ap.ApplicationProject, ap.Application);
                BuildMessages.Clear();
                BuildMessages.Show(ServiceMessages.CheckStartedX, app.Name);
                pg = APEnvironment.Engine.StartLengthyOperation();
                // The user cannot abort the operation; the only abort path handled below is the
                // yellow report's Aborted flag.
                pg.Abortable = false;
                pg.TaskProgress(ServiceMessages.CheckingTask);
				long lDebug1 = DateTime.Now.Ticks;
				IReport reportYellowChecks = 
					CodeCheck.YellowChecks(abyAppCode, uAppCrc, ap, crcCalculator);
				long lDebug2 = DateTime.Now.Ticks;
				// Read before any verdict: the report itself yields null unless it is Ok; the key is
				// handed out only when the green checks pass as well.
				byte[] yellowKey = reportYellowChecks.GetExecutionKey();
				BuildMessages.ShowAll(reportYellowChecks.CollectedMessages);
				if (s_bDebugTime) {
					BuildMessages.Show("Zeit zum Checken: {0} ms", (lDebug2 - lDebug1) / 1000);
				}

				int nGreenNumErrors = 0;
				int nGreenNumWarnings = 0;
				long lDebug3 = DateTime.Now.Ticks;
                // Green checks run even when the yellow report already has errors, so both sets of
                // messages and counts reach the summary.
                bool bOkGreen = GreenChecks.GreenProjectChecks(
                    app, out nGreenNumWarnings, out nGreenNumErrors);
				long lDebug4 = DateTime.Now.Ticks;
				if (s_bDebugTime) {
					BuildMessages.Show("Dauer der grünen Checks: {0} ms", (lDebug4 - lDebug3) / 1000);
				}

                // Counts are only summed for the summary, e.g. 2 yellow errors plus 1 green error
                // report 3; the outcome is decided by the flags.
                int nTotalErrors = reportYellowChecks.NumErrors + nGreenNumErrors;
                int nTotalWarnings = reportYellowChecks.NumWarnings + nGreenNumWarnings;
                // Aborted is tested first, so an aborted yellow run is reported as aborted rather
                // than as failed, whatever the green result.
                if (reportYellowChecks.Aborted) {
                    BuildMessages.Show(ServiceMessages.CheckAbortedXY, nTotalErrors, nTotalWarnings);
                    return false;
                }
                else if (reportYellowChecks.Ok && bOkGreen) {
                    BuildMessages.Show(ServiceMessages.CheckCompleteOkXY, nTotalErrors, nTotalWarnings);
                    // Only this branch publishes the key read earlier; every other path leaves
                    // execkey null.
                    execkey = yellowKey;
                    return true;
                }
                else {
                    BuildMessages.Show(ServiceMessages.CheckCompleteErrorsXY, nTotalErrors, nTotalWarnings);
                    return false;
                }
            } finally {
                // pg stays null if an exception occurs before StartLengthyOperation returns, so
                // Finish runs only for an operation that was started, including when a check
                // throws.
                if (pg != null) {
                    pg.Finish();
                }
            }
		}
		/// <summary>
		/// When set, a timing message is shown after the yellow checks and another after the green
		/// checks.
		/// </summary>
		private static bool s_bDebugTime = false;
    }
}
