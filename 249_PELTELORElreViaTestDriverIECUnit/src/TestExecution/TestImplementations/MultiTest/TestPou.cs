/*
 * Runs unit tests inside a controller application by reading and writing one test block's
 * variables through online watches. The constructor builds the block's expression path and creates
 * a watch for each handshake and result variable. Every operation follows the same handshake:
 * StartExecute writes the info flag, test-case index and xExecute together; WaitForStateVariables
 * waits for the busy, done, error and aborted outputs; results are read; and ResetExecute clears
 * xExecute and waits for all four flags to drop. Optional watches are created suspended and are
 * resumed only while they are being read. Each wait pumps the Windows message loop until a fresh
 * monitored sample arrives or a deadline passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.PInvoke;

using PELTELOR.ElreVia.TestManager.Execution;
using System.Text;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.TestImplementations.MultiTest
{
	/// <summary>
	/// Holds every watch it creates in _onlineVarRefs, so Dispose can release them all, including
	/// optional watches that are not stored in a named field.
	/// </summary>
	internal class TestPou : IDisposable
	{
		#region private members

		/// <summary>
		/// Supplies IsFunctionBlock and NameForCall for the expression path, TestCaseCount as a
		/// preset count, and PouName for error messages.
		/// </summary>
		private readonly TestPouInformation _pouInfo = null;

		/// <summary>
		/// Limit in milliseconds for single reads, WaitForVariables, ResetExecute and the abort
		/// that follows a timeout.
		/// </summary>
		private readonly int _deviceReadTimeout = 5000;
		/// <summary>
		/// Limit in milliseconds for the state wait during count and test-case-info queries. Test
		/// execution uses the caller's timeout instead.
		/// </summary>
		private readonly int _getInfoTimeout = 5000;

		private readonly IOnlineApplication _onlineApp = null;

		/// <summary>
		/// Prefix for every watch expression. For an application "App" and a function block called
		/// "FB_T" it is "App.PLC_PRG.FB_T"; for anything else it is "App.FB_T".
		/// </summary>
		private readonly string _stPouExpression = null;

		/// <summary>
		/// Handshake inputs that this class writes.
		/// </summary>
		private IOnlineVarRef _ovrExecute = null;
		private IOnlineVarRef _ovrAbort = null;
		private IOnlineVarRef _ovrGetTestInfo = null;
		private IOnlineVarRef _ovrTestCaseIndex = null;
		/// <summary>
		/// The four state outputs. They are created by GetOnlineVarRef and therefore stay
		/// monitored.
		/// </summary>
		private IOnlineVarRef _ovrBusy = null;
		private IOnlineVarRef _ovrDone = null;
		private IOnlineVarRef _ovrError = null;
		private IOnlineVarRef _ovrAborted = null;
		/// <summary>
		/// Fields from here down may stay null when the block lacks the variable; each one is
		/// created suspended.
		/// </summary>
		private IOnlineVarRef _ovrInfo = null;
		private IOnlineVarRef _ovrErrorEnum = null;
		private IOnlineVarRef _ovrTestCaseName = null;
		private IOnlineVarRef _ovrTestCaseCategories = null;
		private IOnlineVarRef _ovrTestCaseTimeout = null;
		private IOnlineVarRef _ovrTestCaseCount = null;
		private IOnlineVarRef _ovrErrorString = null;
		private IOnlineVarRef _ovrWarning = null;
		private IOnlineVarRef _ovrFailureMode = null;

		/// <summary>
		/// Starts true because the optional test-case watches are created suspended;
		/// FetchTestCaseInformation refuses to run while it is true.
		/// </summary>
		private bool _suspendedTestCaseInfo = true;

		private List<IOnlineVarRef> _onlineVarRefs = null;
		/// <summary>
		/// Fixed order busy, done, error, aborted; CheckStateOfVariables inspects them in this
		/// order after each state wait.
		/// </summary>
		private IOnlineVarRef[] _ovrStateVars = null;

		#endregion

		#region constructor and destructor

		/// <summary>
		/// Resolves the application, builds the expression prefix and creates all watches at once.
		/// It throws TestFailedException when a required variable cannot be found or watched, so
		/// the application has to be compiled and online first.
		/// </summary>
		public TestPou(TestPouInformation pouInfo, Guid guidApplication)
		{
			_pouInfo = pouInfo;

			_onlineApp = APEnvironment.OnlineMgr.GetApplication(guidApplication);

			String stAppName = APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(guidApplication);

			if (_pouInfo.IsFunctionBlock)
				_stPouExpression = stAppName + ".PLC_PRG." + _pouInfo.NameForCall;
			else
				_stPouExpression = stAppName + "." + _pouInfo.NameForCall;
			// Must run after _stPouExpression is set, because every expression is built from it.
			GetAllOnlineVarRefs();
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the disposing path does any work. The list is cleared after releasing, so a second
		/// Dispose call releases nothing.
		/// </summary>
		protected virtual void Dispose(Boolean disposing)
		{
			if (disposing)
			{
				foreach (IOnlineVarRef item in _onlineVarRefs)
				{
					if (item != null)
						item.Release();
				}
				_onlineVarRefs.Clear();
				_ovrStateVars = null;
			}
		}

		#endregion

		#endregion

		#region OVR Stuff

		/// <summary>
		/// Required members go through GetOnlineVarRef, which throws. Optional members go through
		/// GetOptionalOnlineVarRef, which returns null. For text outputs the "s" name is tried
		/// first and the "ws" name only when the first is missing, so at most one of the pair is
		/// watched.
		/// </summary>
		private void GetAllOnlineVarRefs()
		{
			// Initial capacity matches the seventeen watch fields; the list grows if more are
			// added.
			_onlineVarRefs = new List<IOnlineVarRef>(17);

			_ovrExecute = GetOnlineVarRef(_stPouExpression + ".xExecute");
			_ovrAbort = GetOnlineVarRef(_stPouExpression + ".xAbort");
			_ovrGetTestInfo = GetOnlineVarRef(_stPouExpression + ".xGetTestInfo");
			_ovrTestCaseIndex = GetOnlineVarRef(_stPouExpression + ".diTestCaseIndex");
			_ovrBusy = GetOnlineVarRef(_stPouExpression + ".xBusy");
			_ovrDone = GetOnlineVarRef(_stPouExpression + ".xDone");
			_ovrError = GetOnlineVarRef(_stPouExpression + ".xError");
			_ovrAborted = GetOnlineVarRef(_stPouExpression + ".xAborted");

			//_ovrInfo is not necessary (here either sInfo or wsInfo is different from null)
			_ovrInfo = GetOptionalOnlineVarRef(_stPouExpression + ".sInfo");
			if (_ovrInfo == null)
				_ovrInfo = GetOptionalOnlineVarRef(_stPouExpression + ".wsInfo");

			//_ovrErrorEnum is not necessary
			_ovrErrorEnum = GetOptionalOnlineVarRef(_stPouExpression + ".eError");

			//_ovrTestCaseName is not necessary (here either sTestCaseName or wsTestCaseName is different from null)
			_ovrTestCaseName = GetOptionalOnlineVarRef(_stPouExpression + ".sTestCaseName");
			if (_ovrTestCaseName == null)
				_ovrTestCaseName = GetOptionalOnlineVarRef(_stPouExpression + ".wsTestCaseName");

			//_ovrTestCaseCategories is not necessary (here either sTestCaseCategories or wsTestCaseCategories is different from null)
			_ovrTestCaseCategories = GetOptionalOnlineVarRef(_stPouExpression + ".sTestCaseCategories");
			if (_ovrTestCaseCategories == null)
				_ovrTestCaseCategories = GetOptionalOnlineVarRef(_stPouExpression + ".wsTestCaseCategories");

			//_ovrTestCaseTimeout is not necessary
			_ovrTestCaseTimeout = GetOptionalOnlineVarRef(_stPouExpression + ".diTestCaseTimeout");
			//_ovrTestCaseCount is not necessary
			_ovrTestCaseCount = GetOptionalOnlineVarRef(_stPouExpression + ".diTestCaseCount");

			//_ovrErrorString is not necessary (here either sError or wsError is different from null)
			_ovrErrorString = GetOptionalOnlineVarRef(_stPouExpression + ".sError");
			if (_ovrErrorString == null)
				_ovrErrorString = GetOptionalOnlineVarRef(_stPouExpression + ".wsError");

			//_ovrWarning is not necessary (here either sWarning or wsWarning is different from null)
			_ovrWarning = GetOptionalOnlineVarRef(_stPouExpression + ".sWarning");
			if (_ovrWarning == null)
				_ovrWarning = GetOptionalOnlineVarRef(_stPouExpression + ".wsWarning");

			_ovrFailureMode = GetOptionalOnlineVarRef(_stPouExpression + ".eFailureMode");

			// Built last so that it holds the already-created required state watches.
			_ovrStateVars = new IOnlineVarRef[] { _ovrBusy, _ovrDone, _ovrError, _ovrAborted };
		}

		/// <summary>
		/// Runs in three steps: resolve the variable, get its reference, then create a watch. Each
		/// failing step maps to its own TestFailedException message. A reference without address
		/// info counts as a missing variable. The watch is left monitoring and is registered for
		/// release.
		/// </summary>
		public IOnlineVarRef GetOnlineVarRef(string stExpression)
		{
			IVarRef varref = null;

			try
			{
				// The result is discarded; the call only checks that the expression resolves.
				APEnvironment.LanguageModelMgr.GetVariable(stExpression, true);
			}
			catch (Exception)
			{
				throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_VariableNotFoundTheApplicationMustBeCompiledAndOnline);
			}

			try
			{
				varref = APEnvironment.LanguageModelMgr.GetVarReference(stExpression);
			}
			catch (Exception)
			{
				throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_TheApplicationMustBeOnlineForThisOperation);
			}

			if (varref == null || varref.AddressInfo == null)
				throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_Variable0DoesNotExist, stExpression);

			IOnlineVarRef ovr = null;

			try
			{
				ovr = APEnvironment.OnlineMgr.CreateWatch(varref);
			}
			catch (Exception ex)
			{
				throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_FailedToCreateAnOnlineVarrefFor01, stExpression, ex.Message);
			}
			_onlineVarRefs.Add(ovr);
			return ovr;
		}

		/// <summary>
		/// Any failure during lookup is swallowed and gives null, as does a reference without
		/// address info. Only a failed watch creation throws. With the default bSuspended the watch
		/// does not monitor until a caller resumes it.
		/// </summary>
		public IOnlineVarRef GetOptionalOnlineVarRef(string stExpression, bool bSuspended = true)
		{
			IVarRef varref = null;

			try
			{
				APEnvironment.LanguageModelMgr.GetVariable(stExpression, true);
				varref = APEnvironment.LanguageModelMgr.GetVarReference(stExpression);
			}
			catch (Exception)
			{
			}

			// Returns null both when a lookup call threw, leaving varref null, and when the
			// variable has no address.
			if (varref == null || varref.AddressInfo == null)
				return null;

			IOnlineVarRef ovr = null;

			try
			{
				ovr = APEnvironment.OnlineMgr.CreateWatch(varref);
				if (bSuspended)
					ovr.SuspendMonitoring();
			}
			catch (Exception e)
			{
				throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_FailedToCreateAnOnlineVarrefFor01, stExpression, e.Message);
			}
			_onlineVarRefs.Add(ovr);
			return ovr;
		}

		/// <summary>
		/// Waits until the watch reports OK with a timestamp strictly later than the call, or until
		/// _deviceReadTimeout passes, and then turns bad states into typed exceptions. If the wait
		/// ends by timeout while the state is OK but no fresh sample came, the older value is
		/// returned without an error.
		/// </summary>
		protected object ReadVariable(IOnlineVarRef ovr)
		{
			DateTime dtWatchTimestamp = DateTime.Now;
			DateTime dtWatchTimeoutTimestamp = dtWatchTimestamp + TimeSpan.FromMilliseconds(this._deviceReadTimeout);

			try
			{
				// Dispatches messages already queued before the timer and the subscription are set
				// up.
				Application.DoEvents();
				using (Timer doEventsTimer = new Timer())
				{
					// The timer queues a message every 50 ms so that WaitMessage returns and the
					// deadline is checked again even when no monitoring update arrives; the empty
					// Tick handler is enough for that.
					doEventsTimer.Interval = 50;
					doEventsTimer.Tick += delegate { };

					AfterMonitoringCycleFinishedEventHandler onlineAppHandler = delegate { /* just loop*/ };

					((IOnlineApplication15)_onlineApp).AfterMonitoringCycleFinished += onlineAppHandler;
					try
					{
						doEventsTimer.Start();

						// Example: with the call at t=0, a sample stamped t=40 ms with state OK
						// ends the loop, while a sample stamped before t=0 keeps it running until
						// t=5000 ms.
						while ((DateTime.Now <= dtWatchTimeoutTimestamp) && ((ovr.State != VarRefState.OK) || (ovr.Timestamp <= dtWatchTimestamp)))
						{
							// WaitMessage blocks until a message is queued, and DoEvents
							// dispatches it on this thread, so the loop does not spin the CPU
							// between updates.
							User32.WaitMessage();
							Application.DoEvents();
						}
					}
					finally
					{
						((IOnlineApplication15)_onlineApp).AfterMonitoringCycleFinished -= onlineAppHandler;
					}
				}

				// check stuff for OVRs which are ok and which are not necessarily...
				if (ovr.State == VarRefState.NotMonitoredYet)
				{
					throw new NotMonitoredYetExecption(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_VariableIsNotMonitoredYet);
				}
				if (ovr.State == VarRefState.GatewayConnectionLost || ovr.State == VarRefState.Inhibit)
				{
					throw new DeviceProblemException(String.Format(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_VariableHasState0, ovr.State.ToString()));
				}
				if (ovr.State == VarRefState.LogoutPerformed)
				{
					throw new NotLoggedInException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_VariableStatesThatTheDeviceIsNotLoggedInAnymore);
				}

				// Reached only after the specific states above have been mapped; any other non-OK
				// state is reported as a mismatch against OK.
				if (ovr.State != VarRefState.OK)
				{
					throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_StateMismatchExpected0ButCurrentIs1, VarRefState.OK.ToString(), ovr.State.ToString());
				}
			}
			catch (TestFailedException)
			{
				// The four typed exceptions pass through unchanged. Anything else, such as a
				// failure from the timer or the event subscription, is wrapped with the expression
				// and the full exception text.
				throw;
			}
			catch (NotMonitoredYetExecption)
			{
				throw;
			}
			catch (NotLoggedInException)
			{
				throw;
			}
			catch (DeviceProblemException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_ReadVariable0Failed1, ovr.Expression, ex.ToString());

			}
			return ovr.Value;
		}

		public bool ReadBoolVariable(IOnlineVarRef ovr)
		{
			object oValue = ReadVariable(ovr);
			// Only a boxed bool is accepted; a null or numeric value raises the type error.
			if (oValue is bool)
				return (Boolean)Convert.ToBoolean(oValue);

			throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_TheValueOfVariable0IsNotABoolean, ((IExprement)ovr.Expression).ToString());
		}

		public Int64 ReadIntVariable(IOnlineVarRef ovr)
		{
			object oValue = ReadVariable(ovr);
			// Accepts only signed types and widens them to Int64; unsigned types such as UInt16
			// fall through to the error.
			if (oValue is SByte || oValue is Int16 || oValue is Int32 || oValue is Int64)
				return (Int64)Convert.ToInt64(oValue);
			throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_TheValueOfVariable0IsNotAnInteger, ((IExprement)ovr.Expression).ToString());
		}

		public string ReadStringVariable(IOnlineVarRef ovr)
		{
			object oValue = ReadVariable(ovr);
			// A null value fails the type test and raises the error.
			if (oValue is String)
				return (String)oValue;

			throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_TheValueOfVariable0IsNotAString, ((IExprement)ovr.Expression).ToString());
		}

		public void WriteVariable(IOnlineVarRef ovr, Object value)
		{
			// Sets PreparedValue first, because WriteVariables sends the prepared value of each
			// watch it is given.
			ovr.PreparedValue = value;
			_onlineApp.WriteVariables(new IOnlineVarRef[] { ovr });
		}

		/// <summary>
		/// Values are paired with watches by index. A length mismatch is rejected before any
		/// PreparedValue changes, and all values go out in one WriteVariables call.
		/// </summary>
		public void WriteVariables(IOnlineVarRef[] ovrs, Object[] values)
		{
			if (ovrs.Length != values.Length)
				throw new ArgumentException("ovrs and values do not have the same length");

			for (int i = 0; i < ovrs.Length; i++)
				ovrs[i].PreparedValue = values[i];
			_onlineApp.WriteVariables(ovrs);
		}

		/// <summary>
		/// Waits up to nTimeout milliseconds for busy to fall while done, error or aborted is set.
		/// Busy starts true and the others false, so stale values from an earlier run cannot end
		/// the wait; only fresh OK samples change the flags. Example: fresh busy=false, done=false,
		/// error=true gives CAAState.Error. The result checks do not look at bBusy, so a timeout
		/// with busy still true but done set returns Done.
		/// </summary>
		public CAAState WaitForStateVariables(long nTimeout)
		{
			bool bDone = false;
			bool bAborted = false;
			bool bError = false;
			bool bBusy = true;

			DateTime startTime = DateTime.Now;
			DateTime endTime = startTime + TimeSpan.FromMilliseconds(nTimeout);

			try
			{
				Application.DoEvents();

				using (Timer doEventsTimer = new Timer())
				{
					doEventsTimer.Interval = 50;
					doEventsTimer.Tick += delegate { };

					// Runs after each monitoring cycle and copies a flag only when its sample is
					// OK and newer than startTime. The loop reads the captured locals.
					AfterMonitoringCycleFinishedEventHandler onlineAppHandler = delegate(object s, OnlineEventArgs e)
					{
						if (_ovrBusy.State == VarRefState.OK && _ovrBusy.Timestamp > startTime)
							bBusy = (Boolean)_ovrBusy.Value;
						if (_ovrDone.State == VarRefState.OK && _ovrDone.Timestamp > startTime)
							bDone = (Boolean)_ovrDone.Value;
						if (_ovrError.State == VarRefState.OK && _ovrError.Timestamp > startTime)
							bError = (Boolean)_ovrError.Value;
						if (_ovrAborted.State == VarRefState.OK && _ovrAborted.Timestamp > startTime)
							bAborted = (Boolean)_ovrAborted.Value;
					};

					((IOnlineApplication15)_onlineApp).AfterMonitoringCycleFinished += onlineAppHandler;
					try
					{
						doEventsTimer.Start();

						// Continues while inside the deadline and while busy is true or no
						// terminal flag is set.
						while ((DateTime.Now <= endTime) && (bBusy || !(bDone || bError || bAborted)))
						{
							User32.WaitMessage();
							Application.DoEvents();
						}
					}
					finally
					{
						((IOnlineApplication15)_onlineApp).AfterMonitoringCycleFinished -= onlineAppHandler;
					}
				}
			}
			catch (Exception ex)
			{
				throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_ErrorOccuredWhileWaitingForOneOfTheCAAStateVariables + ex.Message, ex);
			}

			// Before the flags are interpreted, throws if any state watch is not monitored yet,
			// logged out, inhibited or has lost its gateway connection.
			CheckStateOfVariables(_ovrStateVars);

			// Precedence is aborted, then error, then done, so when aborted and done are both set
			// the result is Aborted.
			if (bAborted)
				return CAAState.Aborted;
			if (bError)
				return CAAState.Error;
			if (bDone)
				return CAAState.Done;

			// No terminal flag was seen before the deadline.
			throw new TimeoutException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_TimeoutForWaitingForOneOfTheCAAStateVariablesToBecome);
		}

		/// <summary>
		/// The reverse of WaitForStateVariables: all four flags start true, and only fresh samples
		/// showing every flag false end the wait before the deadline. This confirms that the block
		/// has gone idle after xExecute was cleared.
		/// </summary>
		public void WaitForStopExecute(long nTimeout)
		{
			bool bDone = true;
			bool bAborted = true;
			bool bError = true;
			bool bBusy = true;

			DateTime startTime = DateTime.Now;
			DateTime endTime = startTime + TimeSpan.FromMilliseconds(nTimeout);

			try
			{
				Application.DoEvents();

				using (Timer doEventsTimer = new Timer())
				{
					doEventsTimer.Interval = 50;
					doEventsTimer.Tick += delegate { };

					AfterMonitoringCycleFinishedEventHandler onlineAppHandler = delegate(object s, OnlineEventArgs e)
					{
						if (_ovrBusy.State == VarRefState.OK && _ovrBusy.Timestamp > startTime)
							bBusy = (Boolean)_ovrBusy.Value;
						if (_ovrDone.State == VarRefState.OK && _ovrDone.Timestamp > startTime)
							bDone = (Boolean)_ovrDone.Value;
						if (_ovrError.State == VarRefState.OK && _ovrError.Timestamp > startTime)
							bError = (Boolean)_ovrError.Value;
						if (_ovrAborted.State == VarRefState.OK && _ovrAborted.Timestamp > startTime)
							bAborted = (Boolean)_ovrAborted.Value;
					};

					((IOnlineApplication15)_onlineApp).AfterMonitoringCycleFinished += onlineAppHandler;
					try
					{
						doEventsTimer.Start();

						// The non-short-circuit | gives the same result as || here, because the
						// operands are plain bool locals.
						while ((DateTime.Now <= endTime) && (bBusy | bDone | bError | bAborted))
						{
							User32.WaitMessage();
							Application.DoEvents();
						}
					}
					finally
					{
						((IOnlineApplication15)_onlineApp).AfterMonitoringCycleFinished -= onlineAppHandler;
					}
				}
			}
			catch (Exception ex)
			{
				throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_ErrorOccuredWhileWaitingForAllOfTheCAAStateVariables + ex.Message, ex);
			}

			CheckStateOfVariables(_ovrStateVars);

			// Any flag still true, or never refreshed, after the deadline counts as a timeout.
			if (bBusy || bDone || bError || bAborted)
				throw new TimeoutException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_TimeoutForWaitingForAllOfTheCAAStateVariablesToBecome);
		}

		/// <summary>
		/// Turns monitoring on for each given watch; paired with SuspendVariables around reads of
		/// optional variables.
		/// </summary>
		public void ResumeVariables(IEnumerable<IOnlineVarRef> ovrs)
		{
			foreach (IOnlineVarRef ovr in ovrs)
				ovr.ResumeMonitoring();
		}

		public void SuspendVariables(IEnumerable<IOnlineVarRef> ovrs)
		{
			foreach (IOnlineVarRef ovr in ovrs)
				ovr.SuspendMonitoring();
		}

		/// <summary>
		/// Waits until every watch in the list is OK with a sample newer than the call, within
		/// _deviceReadTimeout, and then checks the states. An empty list passes at once. After the
		/// typed state checks, any remaining non-OK watches are named in a TimeoutException; a
		/// watch that is OK but stale is not listed.
		/// </summary>
		public void WaitForVariables(List<IOnlineVarRef> ovrs)
		{
			DateTime dtWatchTimestamp = DateTime.Now;
			DateTime dtWatchTimeoutTimestamp = dtWatchTimestamp + TimeSpan.FromMilliseconds(this._deviceReadTimeout);

			try
			{
				Application.DoEvents();
				using (Timer doEventsTimer = new Timer())
				{
					doEventsTimer.Interval = 50;
					doEventsTimer.Tick += delegate { };

					AfterMonitoringCycleFinishedEventHandler onlineAppHandler = delegate
											{ /* just loop*/ };

					((IOnlineApplication15)_onlineApp).AfterMonitoringCycleFinished += onlineAppHandler;
					try
					{
						doEventsTimer.Start();

						while ((DateTime.Now <= dtWatchTimeoutTimestamp) && !AreAllVariablesGood(ovrs, dtWatchTimestamp))
						{
							User32.WaitMessage();
							Application.DoEvents();
						}
					}
					finally
					{
						((IOnlineApplication15)_onlineApp).AfterMonitoringCycleFinished -= onlineAppHandler;
					}
				}

				// check stuff for OVRs which are ok and which are not necessarily...
				CheckStateOfVariables(ovrs.ToArray());

				// Example message tail: "App.FB.sInfo, App.FB.sWarning" when both are not OK.
				StringBuilder sb = new StringBuilder();
				foreach (IOnlineVarRef ovr in ovrs)
				{
					if (ovr.State != VarRefState.OK)
					{
						if (sb.Length > 0)
							sb.Append(", ");
						sb.Append(ovr.Expression);
					}
				}

				if (sb.Length > 0)
					throw new System.TimeoutException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_TheFollowingVariablesWereNotReady + sb.ToString());
			}
			catch (System.TimeoutException)
			{
				// Timeouts and the typed state exceptions pass through; every other exception is
				// wrapped in TestFailedException with its message appended.
				throw;
			}
			catch (NotMonitoredYetExecption)
			{
				throw;
			}
			catch (NotLoggedInException)
			{
				throw;
			}
			catch (DeviceProblemException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_FailedToReadVariables + e.Message, e);
			}
		}

		/// <summary>
		/// Returns false at the first watch that is not OK or has a timestamp at or before
		/// startTime; an empty list yields true.
		/// </summary>
		private static bool AreAllVariablesGood(List<IOnlineVarRef> ovrs, DateTime startTime)
		{
			foreach (IOnlineVarRef ovr in ovrs)
			{
				if (ovr.State != VarRefState.OK || ovr.Timestamp <= startTime)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Throws for the first watch, in array order, whose state is one of the three special
		/// cases. OK and all other states pass without error.
		/// </summary>
		private static void CheckStateOfVariables(IOnlineVarRef[] ovrs)
		{
			foreach (IOnlineVarRef ovr in ovrs)
			{
				if (ovr.State == VarRefState.NotMonitoredYet)
					throw new NotMonitoredYetExecption(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_VariableIsNotMonitoredYet);
				if (ovr.State == VarRefState.LogoutPerformed)
					throw new NotLoggedInException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_VariableStatesThatTheDeviceIsNotLoggedInAnymore);
				if (ovr.State == VarRefState.Inhibit || ovr.State == VarRefState.GatewayConnectionLost)
					throw new DeviceProblemException(String.Format(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_VariableHasState0, ovr.State.ToString()));
			}
		}

		/// <summary>
		/// Returns false without reading when the block has no info variable. Otherwise it monitors
		/// the watch only for the duration of one fresh read.
		/// </summary>
		protected bool GetInfo(out String stInfo)
		{
			stInfo = null;
			if (_ovrInfo == null)
				return false;

			_ovrInfo.ResumeMonitoring();
			stInfo =  ReadStringVariable(_ovrInfo);
			_ovrInfo.SuspendMonitoring();

			return true;
		}

		/// <summary>
		/// Returns false only when neither info nor warning exists. Each present watch is resumed,
		/// both are awaited for fresh samples, and the finally block suspends them again even if
		/// the wait throws.
		/// </summary>
		protected bool GetInfoAndWarning(out String stInfo, out String stWarning)
		{
			stInfo = null;
			stWarning = null;
			if (_ovrInfo == null && _ovrWarning == null)
				return false;

			List<IOnlineVarRef> ovrs = new List<IOnlineVarRef>(2);

			if (_ovrInfo != null)
				ovrs.Add(_ovrInfo);
			if (_ovrWarning != null)
				ovrs.Add(_ovrWarning);

			ResumeVariables(ovrs);

			try
			{
				WaitForVariables(ovrs);

				if (_ovrInfo != null)
					stInfo = (string)_ovrInfo.Value;
				if (_ovrWarning != null)
					stWarning = (string)_ovrWarning.Value;
			}
			finally
			{
				SuspendVariables(ovrs);
			}

			return true;
		}

		/// <summary>
		/// Returns false only when both error variables are missing; the failure mode alone does
		/// not count. eFailureMode stays AbortTestCase when the block has no eFailureMode.
		/// </summary>
		protected bool GetError(out String stEnumError, out String stError, out FailureMode eFailureMode)
		{
			stEnumError = null;
			stError = null;
			eFailureMode = FailureMode.AbortTestCase;

			if (_ovrErrorEnum == null && _ovrErrorString == null)
				return false;

			List<IOnlineVarRef> ovrs = new List<IOnlineVarRef>(3);

			if (_ovrErrorEnum != null)
				ovrs.Add(_ovrErrorEnum);
			if (_ovrErrorString != null)
				ovrs.Add(_ovrErrorString);
			if (_ovrFailureMode != null)
				ovrs.Add(_ovrFailureMode);

			ResumeVariables(ovrs);

			try
			{
				WaitForVariables(ovrs);

				if (_ovrErrorEnum != null)
					stEnumError = (string)_ovrErrorEnum.Value;
				if (_ovrErrorString != null)
					stError = (string)_ovrErrorString.Value;

				if (_ovrFailureMode != null)
					eFailureMode = Utilities.ConvertStringToFailureMode((string)_ovrFailureMode.Value);
			}
			finally
			{
				SuspendVariables(ovrs);
			}

			return true;
		}

		/// <summary>
		/// Refuses to start while a fresh read shows xBusy true. The info flag and index are
		/// written in the same call that sets xExecute, so the block sees all three together.
		/// </summary>
		protected void StartExecute(bool bGetTestInfo, long lTestCaseIndex)
		{
			if (ReadBoolVariable(_ovrBusy))
				throw new System.InvalidOperationException("xBusy is still True");
			// start execute
			WriteVariables(new IOnlineVarRef[] { _ovrGetTestInfo, _ovrTestCaseIndex, _ovrExecute }, new Object[] { bGetTestInfo, lTestCaseIndex, true });
		}

		/// <summary>
		/// Called from every finally block after a run. It clears xExecute, then throws
		/// TimeoutException if all four state flags have not fallen within _deviceReadTimeout.
		/// </summary>
		public void ResetExecute()
		{
			WriteVariable(_ovrExecute, false);
			WaitForStopExecute(_deviceReadTimeout);
		}

		#endregion

		#region public functions

		/// <summary>
		/// A positive preset count is returned without contacting the device; a preset of 0
		/// triggers an info run with index -1 that reads diTestCaseCount.
		/// </summary>
		public Int64 FetchTestCaseCount()
		{
			if (_pouInfo.TestCaseCount > 0)
				return _pouInfo.TestCaseCount;

			if (_ovrTestCaseCount == null)
				throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_TheVariableNTestCaseCountIsMissingButIsNecessaryToGet);

			// Sits outside the try, so if xBusy is still true the exception leaves without
			// ResetExecute or an abort.
			StartExecute(true, -1);

			try
			{
				var varState = WaitForStateVariables(this._getInfoTimeout);
				switch (varState)
				{
					case CAAState.Done:
						{
							// The count watch is monitored only for this single fresh read.
							_ovrTestCaseCount.ResumeMonitoring();
							var value = ReadIntVariable(_ovrTestCaseCount);
							_ovrTestCaseCount.SuspendMonitoring();
							return value;
						}

					case CAAState.Aborted:
						throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_GettingTheAmountOfTestCasesWasAborted);

					case CAAState.Error:
						{
							string stEnumError;
							string stStringError;
							FailureMode eFailureMode;
							// Error details come from GetError first, with "N/A" in place of empty
							// text. If no error variables exist the info text is used, and failing
							// that an unspecified error is reported.
							if (GetError(out stEnumError, out stStringError, out eFailureMode))
								throw new TestCaseFailedException(eFailureMode, ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_FailedToGetTheAmountOfAvailableTestCases01,
															 String.IsNullOrEmpty(stStringError) ? "N/A" : stStringError, String.IsNullOrEmpty(stEnumError) ? "N/A" : stEnumError);

							string stInfo;
							if (GetInfo(out stInfo))
								throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_FailedToGetTheAmountOfAvailableTestCases1, stInfo);

							throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_UnspecifiedErrorOccuredWhileGettingTheAmountOfAvailable);
						}

					default:
						throw new InvalidOperationException("Unhandled enum value!");
				}
			}
			catch (TimeoutException)
			{
				// Tries to abort the running block before the timeout propagates; the finally
				// block then resets xExecute.
				AbortExecution(this._deviceReadTimeout);
				throw;
			}
			finally
			{
				ResetExecute();
			}
		}

		/// <summary>
		/// The flag makes resume and suspend idempotent: repeated calls toggle monitoring only
		/// once. FetchTestCaseInformation needs this called first.
		/// </summary>
		public void ResumeOfTestCaseInformation()
		{
			if (!_suspendedTestCaseInfo)
				return;

			if (_ovrTestCaseName != null)
				_ovrTestCaseName.ResumeMonitoring();
			if (_ovrTestCaseCategories != null)
				_ovrTestCaseCategories.ResumeMonitoring();
			if (_ovrTestCaseTimeout != null)
				_ovrTestCaseTimeout.ResumeMonitoring();

			_suspendedTestCaseInfo = false;
		}

		public void SuspendOfTestCaseInformation()
		{
			if (_suspendedTestCaseInfo)
				return;

			if (_ovrTestCaseName != null)
				_ovrTestCaseName.SuspendMonitoring();
			if (_ovrTestCaseCategories != null)
				_ovrTestCaseCategories.SuspendMonitoring();
			if (_ovrTestCaseTimeout != null)
				_ovrTestCaseTimeout.SuspendMonitoring();

			_suspendedTestCaseInfo = true;
		}

		/// <summary>
		/// Runs the block in info mode for one index. After Done it waits for fresh samples of the
		/// present info watches and copies them into the result. If none of them exists, the list
		/// is empty and only the index is set.
		/// </summary>
		public TestCaseInformation FetchTestCaseInformation(Int64 testCaseIndex)
		{
			if (_suspendedTestCaseInfo)
				throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_TheMonitoringOfTheVariablesWhichContainTheTestCaseInformation);

			StartExecute(true, testCaseIndex);

			try
			{
				var varState = WaitForStateVariables(this._getInfoTimeout);

				switch (varState)
				{
					case CAAState.Done:
						{
							List<IOnlineVarRef> ovrs = new List<IOnlineVarRef>(3);

							if (_ovrTestCaseName != null)
								ovrs.Add(_ovrTestCaseName);
							if (_ovrTestCaseCategories != null)
								ovrs.Add(_ovrTestCaseCategories);
							if (_ovrTestCaseTimeout != null)
								ovrs.Add(_ovrTestCaseTimeout);

							WaitForVariables(ovrs);

							var value = new TestCaseInformation(_pouInfo, testCaseIndex);

							if (_ovrTestCaseName != null)
								value.Name = (string)_ovrTestCaseName.Value;
							if (_ovrTestCaseCategories != null)
							{
								String stCategories = (String)_ovrTestCaseCategories.Value;
								if (!String.IsNullOrEmpty(stCategories))
								{
									// Example: "Fast, IO ,Slow" becomes ["Fast", "IO", "Slow"]; a
									// null or empty string gives an empty array instead.
									String[] astCategories = stCategories.Split(new Char[] { ',' });
									for (int i = 0; i < astCategories.Length; i++)
										astCategories[i] = astCategories[i].Trim();
									value.Categories = astCategories;
								}
								else
									value.Categories = new String[0];
							}
							if (_ovrTestCaseTimeout != null)
								value.Timeout = Convert.ToInt64(_ovrTestCaseTimeout.Value);

							return value;
						}

					case CAAState.Error:
						{
							string stEnumError;
							string stStringError;
							FailureMode eFailureMode;
							if (GetError(out stEnumError, out stStringError, out eFailureMode))
								throw new TestCaseFailedException(eFailureMode, ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_FailedToGetTheInfosOfTheTestCase0OfPou123,
															 testCaseIndex, _pouInfo.PouName, String.IsNullOrEmpty(stStringError) ? ElreVia.TestDriverIECUnitTest.TestAgent.Strings.NotAvailable : stStringError,
															 String.IsNullOrEmpty(stEnumError) ? ElreVia.TestDriverIECUnitTest.TestAgent.Strings.NotAvailable : stEnumError);

							string stInfo;
							if (GetInfo(out stInfo))
								throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_FailedToGetTheInfosOfTheTestCase0OfPou12, testCaseIndex, _pouInfo.PouName, stInfo);

							throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_FailedToGetTheInfosOfTheTestCase0OfPou1NoErrorInfoVariables, testCaseIndex, _pouInfo.PouName);
						}

					// Aborted and any other state share one message.
					case CAAState.Aborted:
					default:
						throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_GettingTheInfosOfTheTestCase0WasAborted, testCaseIndex);
				}
			}
			catch (TimeoutException)
			{
				AbortExecution(this._deviceReadTimeout);
				throw;
			}
			finally
			{
				ResetExecute();
			}
		}

		/// <summary>
		/// Validates both arguments, then starts inside the try, so ResetExecute runs even when
		/// StartExecute throws. The state wait uses testCaseTimeout in milliseconds. On Done the
		/// info and warning texts are returned; both stay null when the block has neither variable.
		/// </summary>
		public void ExecuteTestCase(Int64 testCaseIndex, Int64 testCaseTimeout, out String stInfo, out String stWarning)
		{
			if (testCaseIndex < 0)
				throw new ArgumentOutOfRangeException("testCaseIndex");
			if (testCaseTimeout < 0)
				throw new ArgumentOutOfRangeException("testCaseTimeout");

			stInfo = null;
			stWarning = null;

			try
			{
				StartExecute(false, testCaseIndex);

				var varState = WaitForStateVariables(testCaseTimeout);

				switch (varState)
				{
					case CAAState.Done:
						GetInfoAndWarning(out stInfo, out stWarning);
						break;

					case CAAState.Error:
						{
							string stEnumError;
							string stStringError;
							FailureMode eFailureMode;
							if (GetError(out stEnumError, out stStringError, out eFailureMode))
								throw new TestCaseFailedException(eFailureMode, ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_FailedToExecuteTheTestCase012,
															 testCaseIndex, String.IsNullOrEmpty(stStringError) ? ElreVia.TestDriverIECUnitTest.TestAgent.Strings.NotAvailable : stStringError,
															 String.IsNullOrEmpty(stEnumError) ? ElreVia.TestDriverIECUnitTest.TestAgent.Strings.NotAvailable : stEnumError);

							// Reuses the stInfo out parameter to carry the info text into the
							// message.
							if (GetInfo(out stInfo))
								throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_FailedToExecuteTheTestCase01, testCaseIndex, stInfo);

							throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_FailedToExecuteTheTestCase0NoErrorInfoVariablesAvailable, testCaseIndex);
						}

					case CAAState.Aborted:
					default:
						throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_ExecutionOfTheTestCase0WasAborted, testCaseIndex);
				}
			}
			catch (TimeoutException)
			{
				AbortExecution(this._deviceReadTimeout);
				throw;
			}
			finally
			{
				ResetExecute();
			}
		}

		/// <summary>
		/// Skips the abort when the current watch values already show done or aborted; this checks
		/// existing values and does not wait for a fresh sample. Otherwise it sets xAbort, accepts
		/// Aborted or Done, throws for Error, and writes xAbort false only after that succeeds.
		/// </summary>
		public void AbortExecution(long abortTimeout)
		{
			if (_ovrDone.State == VarRefState.OK && (Boolean)_ovrDone.Value == true)
				return;
			if (_ovrAborted.State == VarRefState.OK && (Boolean)_ovrAborted.Value == true)
				return;

			WriteVariable(_ovrAbort, true);

			var e = WaitForStateVariables(abortTimeout);
			if (e != CAAState.Aborted && e != CAAState.Done)
				throw new TestFailedException(ElreVia.TestDriverIECUnitTest.TestAgent.Strings.Error_FailedToAbortTheCurrentExecutionOfTheUnitTest);

			WriteVariable(_ovrAbort, false);
		}

		public bool IsBusy()
		{
			// A fresh read, so the call can wait up to _deviceReadTimeout.
			return ReadBoolVariable(_ovrBusy);
		}

		#endregion
	}
}
