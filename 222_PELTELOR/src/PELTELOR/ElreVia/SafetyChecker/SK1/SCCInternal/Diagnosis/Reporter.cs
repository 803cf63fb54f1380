/*
 * Collects diagnostics as prepared messages of warning, error, fatal or text severity, passing
 * each to the inherited AddMesg. A warning is kept only if its category is enabled in
 * CheckerParams, and that outcome is stored in _bShowFollowingDetails: AddDetails lines after a
 * dropped warning are dropped too, while those after a kept warning, an error or a fatal are kept.
 * AddDetails therefore has to follow the message it explains.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis {
	[ConditionalActivateMessages("AP.Safety")]
	internal class Reporter : SCCOutputReport, IUserReporter {

		/// <summary>
		/// Starts true, so details before any warning or error are shown.
		/// </summary>
		bool _bShowFollowingDetails = true;

		internal Reporter() {
		}

		#region IUserReporter Members

		public void UserWarning(Warn warn, IPositionProvider pp, string stKey, params object[] astArgs) {
			if (CheckerParams == null) {
				throw new InternalLogicErrorException();
			}
			bool bWarn;
			switch (warn) {
				case Warn.NoComment:
					bWarn = CheckerParams.WarnMissingObjectComments;
					break;
				case Warn.Outcommented:
					bWarn = CheckerParams.WarnOutcommented;
					break;
				case Warn.UnusedVar:
				case Warn.UnusedLabel:
					bWarn = CheckerParams.WarnVarOrLabelUseage;
					break;
				case Warn.UnusedObject:
					bWarn = CheckerParams.WarnObjectUseage;
					break;
				// NoEffect and UserLimit warnings are never filtered.
				case Warn.NoEffect:
				case Warn.UserLimit:
					bWarn = true;
					break;
				// A Warn value not listed here throws instead of being shown or hidden.
				default:
					throw new InternalLogicErrorException();
			}
			if (bWarn) {
				SCCOutputPreparedMessage mesg = new SCCOutputPreparedMessage(Severity.Warning, pp, stKey, astArgs);
				AddMesg(mesg);
				_bShowFollowingDetails = true;
			}
			else {
				_bShowFollowingDetails = false;
			}
		}

		public void UserError(IPositionProvider pp, string stKey, params object[] astArgs) {
			SCCOutputPreparedMessage mesg = new SCCOutputPreparedMessage(Severity.Error, pp, stKey, astArgs);
			AddMesg(mesg);
			_bShowFollowingDetails = true;
		}

		internal void Fatal(IPositionProvider pp, string stKey, params object[] astArgs) {
			SCCOutputPreparedMessage mesg = new SCCOutputPreparedMessage(Severity.FatalError, pp, stKey, astArgs);
			AddMesg(mesg);
			_bShowFollowingDetails = true;
		}

		internal void AddDetails(IPositionProvider pp, string stKey, params object[] astArgs) {
			if (_bShowFollowingDetails) {
				SCCOutputPreparedMessage mesg = new SCCOutputPreparedMessage(Severity.Text, pp, stKey, astArgs);
				AddMesg(mesg);
			}
			else {
				// suppress details of something suppressed
			}
		}

		#endregion
	}
}
