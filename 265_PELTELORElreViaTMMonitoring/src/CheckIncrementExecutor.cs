/*
 * Samples an online variable for a configured number of cycles and checks that its value moved by
 * a fixed step per cycle. CheckIncrement loads and validates the model, then passes an online
 * variable reference to CollectValues, which records a MeasuredValue on each change event during a
 * timed wait. The reference is released in a finally block. The samples are judged either modulo
 * the Lower–Upper range (WrapAround) or against cumulative bounds measured from the first two
 * samples. Any rejected sample fails the test, and DumpValues lists every sample in the failure
 * message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Document;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TMMonitoring
{
	#region Checker

	/// <summary>
	/// Executor is for models of type "Check increments".
	/// </summary>
	class CheckIncrementExecutor
	{
		/// <summary>
		/// This method evaluates whether the value was always increased by a constant amount.
		/// </summary>
		/// <param name="action">Current action</param>
		/// <param name="context">Current execution context</param>
		internal void CheckIncrement(ITestAction action, IExecutionContext context)
		{
			try
			{
				ITestDataAccess tda = TDMonitoringHelper.CreateDataWrapper(action);
				var model = new CheckIncrementModel();
				model.Load(tda);
				string strError = model.GetConfigurationErrors();
				if (strError != null)
					throw new TestActionConfigurationEntryException(strError, "");
				IOnlineVarRef ovr = TDMonitoringHelper.CreateOnlineVarRef(action);
				List<MeasuredValue> values;
				try
				{
					// The sampling time is Loops times CycleTimeMs, in milliseconds. If that does
					// not fit in an int, the cast throws, and the generic catch below reports the
					// error as a failed test.
					values = CollectValues(ovr, (int)(model.Loops * (decimal)model.CycleTimeMs), context);
				}
				finally
				{
					ovr.Release();
				}

				// Fewer than four samples, including none at all, fail the test before any
				// checking is done.
				if (values.Count < 4)
					throw new TestFailedException("We did not receive enough monitoring values for this check (at least 4 values are required). Values received: " + DumpValues(values));

				int nOutOfTolerance = 0;

				// Each sample is compared with the position predicted from the first sample and
				// the number of cycles elapsed since it, wrapped into the range. The tolerance is
				// plus or minus |IncrementBy|.
				if (model.WrapAround)
				{
					MeasuredValue first = values[0];
					if (first.bFailed)
					{
						throw new TestFailedException("No start value received!");
					}
					if (first.nValue < model.Lower || first.nValue > model.Upper)
					{
						throw new TestFailedException(string.Format("Received start value {0} is out of bounds {1} - {2}!", first.nValue, model.Lower, model.Upper));
					}

					decimal diff = model.Upper - model.Lower;
					decimal posFirst = first.nValue - model.Lower;
					decimal absInc = Math.Abs(model.IncrementBy);

					for (int i = 1; i < values.Count; ++i)
					{
						MeasuredValue val = values[i];
						if (val.bFailed || val.nValue < model.Lower || val.nValue > model.Upper)
						{
							++nOutOfTolerance;
							continue;
						}

						TimeSpan delta = val.timestamp - first.timestamp;
						decimal duration = (decimal)(delta.TotalMilliseconds / model.CycleTimeMs);

						// Worked example: Lower 0, Upper 100, IncrementBy 10, first value 95, one
						// cycle later gives (95+10)%100 = 5. The decimal % can give a negative
						// result for negative steps, so a negative result is shifted up by diff.
						decimal expected = (posFirst + duration * model.IncrementBy) % diff;
						if (expected < 0.0M)
						{
							expected += diff;
						}

						expected += model.Lower;
						decimal exp1 = expected - absInc;
						decimal exp2 = expected + absInc;

						if (exp1 < model.Lower && exp2 > model.Upper)
							throw new TestFailedException("The increment is larger than two times the difference between lower and upper diff.");

						// When the window spills below Lower, it wraps to the top of the range.
						// With exp1 -5, exp2 15 and diff 100, only values above 15 and below 95
						// fail.
						if (exp1 < model.Lower)
						{
							if (val.nValue > exp2 && val.nValue < (exp1 + diff))
							{
								val.bFailed = true;
								++nOutOfTolerance;
							}
						}
						else if (exp2 > model.Upper)
						{
							if (val.nValue < exp1 && val.nValue > (exp2 - diff))
							{
								val.bFailed = true;
								++nOutOfTolerance;
							}
						}
						else if (val.nValue < exp1 || val.nValue > exp2)
						{
							val.bFailed = true;
							++nOutOfTolerance;
						}
					}
				}
				else
				{
					// Both checks below are measured from values[0] or values[1], so neither of
					// these two samples may be invalid.
					if (values[0].bFailed)
					{
						throw new TestFailedException("First received value was not valid!");
					}
					if (values[1].bFailed)
					{
						throw new TestFailedException("Second received value was not valid!");
					}
					for (int i = 2; i < values.Count; ++i)
					{
						if (values[i].bFailed)
						{
							++nOutOfTolerance;
							continue;
						}

						bool bUpperOk;
						{
							TimeSpan delta = values[i].timestamp - values[1].timestamp;
							decimal upperDuration = (decimal)delta.TotalMilliseconds / (decimal)model.CycleTimeMs + 1;
							decimal upperDelta = values[i].nValue - values[1].nValue;
							upperDelta = upperDelta * 9M / 10M;
							bUpperOk = model.IncrementBy > 0M ? upperDelta <= upperDuration * model.IncrementBy : upperDelta >= upperDuration * model.IncrementBy;
						}

						{
							TimeSpan delta = values[i - 1].timestamp - values[0].timestamp;
							decimal upperDuration = (decimal)delta.TotalMilliseconds / (decimal)model.CycleTimeMs - 1;
							upperDuration = Math.Max(upperDuration, 0);
							decimal upperDelta = values[i].nValue - values[0].nValue;
							upperDelta = upperDelta * 11M / 10M;
							bool bOk = model.IncrementBy > 0M ? upperDelta >= upperDuration * model.IncrementBy : upperDelta <= upperDuration * model.IncrementBy;
							if (!(bOk & bUpperOk))
							{
								values[i].bFailed = true;
								++nOutOfTolerance;
							}
						}
					}
				}

				if (nOutOfTolerance > 0)
				{
					throw new TestFailedException(string.Format("{0} values out of range: ", nOutOfTolerance) + DumpValues(values));
				}
			}
			catch (TestManagerException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new TestFailedException(string.Format("{0} unexpected: {1}", e.GetType().Name, e.Message));
			}
		}

		/// <summary>
		/// Each entry is written as " value(ms),", where ms is the offset from the first sample. A
		/// leading F marks a rejected sample, and an empty list gives "[]".
		/// </summary>
		string DumpValues(List<MeasuredValue> values)
		{
			DateTime timestart = new DateTime();
			if (values.Count > 0)
				timestart = values[0].timestamp;
			var sb = new StringBuilder();
			sb.Append("[");
			for (int i = 0; i < values.Count; ++i)
			{
				var v = values[i];
				if (v.bFailed)
					sb.Append("F");
				sb.AppendFormat(" {2}({1}ms),", i, (int)(values[i].timestamp - timestart).TotalMilliseconds, (v).nValue);
			}
			sb.Append("]");
			return sb.ToString();
		}

		private class MeasuredValue
		{
			public bool bFailed;
			public readonly decimal nValue;
			public readonly DateTime timestamp;
			/// <summary>
			/// A null value is invalid and set to 0. A convertible value that Convert.ToDecimal
			/// rejects is parsed again from its text as an invariant integer, and if that also
			/// fails it is marked invalid with value 0.
			/// </summary>
			public MeasuredValue(object value, DateTime timestamp)
			{
				if (value == null)
				{
					bFailed = true;
					nValue = (decimal)0;
				}
				else if (value is IConvertible)
				{
					try
					{
						nValue = Convert.ToDecimal(value);
						bFailed = false;
					}
					catch (Exception)
					{
						if (decimal.TryParse(value.ToString(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out nValue))
						{
							bFailed = false;
						}
						else
						{
							nValue = (decimal)0;
							bFailed = true;
						}
					}
				}
				this.timestamp = timestamp;
			}
		}

		private List<MeasuredValue> CollectValues(IOnlineVarRef ovr, int nDurationMs, PELTELOR.ElreVia.TestManager.Execution.IExecutionContext context)
		{
			List<MeasuredValue> values = new List<MeasuredValue>(nDurationMs / 200);

			IExecutionContext4 context_4 = context as IExecutionContext4;
			Debug.Assert(context_4 != null, "Error in the application: IExecutionContext4 needed.");


			// The handler reads ovr rather than its varRef argument, and only records a sample
			// while the state is VarRefState.None.
			OnlineVarRefEventHandler onChanged = (IOnlineVarRef varRef) =>
			{
				if (ovr.State == VarRefState.None)
				{
					values.Add(new MeasuredValue(ovr.Value, ovr.Timestamp));
				}
			};
			ovr.Changed += onChanged;

			// Samples arrive only during this wait. The handler is removed right after it, so the
			// list no longer changes once returned.
			APEnvironment.TestExecutionHelper.Wait(nDurationMs, context_4);
			ovr.Changed -= onChanged;

			// If the current value has a newer timestamp than the last recorded one, it is
			// appended so the final state is included.
			if (values.Count > 0 && ovr.State == VarRefState.None)
			{
				if (!values[values.Count - 1].timestamp.Equals(ovr.Timestamp))
				{
					values.Add(new MeasuredValue(ovr.Value, ovr.Timestamp));
				}
			}
			return values;
		}
	}

	#endregion
}
