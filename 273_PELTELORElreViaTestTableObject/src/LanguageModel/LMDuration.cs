/*
 * Collects the duration setting of each step of a test table and turns it into declarations plus
 * per-step initial values for the language model. Callers fill one slot per step index through
 * AddSingle, AddRepeatCount, AddTimespan or AddExpression. Each of these records the duration kind
 * and source position in parallel arrays and raises a flag for every value column it uses.
 * ProvideLanguageModel then reads those flags and declares only the variables that at least one
 * step needs, appending one string array of initializations per declared variable to the shared
 * inits list. Invalid counts or empty time spans are reported to the owning LMTables but are still
 * stored.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.TestTableObject.LanguageModel
{
	internal class LMDuration
	{
		#region Fields
		
		/// <summary>
		/// Owning table set; used here only to report errors together with their source position.
		/// </summary>
		private LMTables _tables;

		/// <summary>
		/// Parallel arrays, all of the length passed to the constructor and indexed by step; a slot
		/// that no Add method wrote keeps the array's default (0, null or the enum's default
		/// value).
		/// </summary>
		private long[] _positions;
		private DurationTyp[] _types;
		private long?[] _repeatCounts;
		private string[] _timeSpans;
		private int?[] _expressions;
		private long?[] _minCounts;
		private long?[] _maxCounts;
		private string[] _minTimes;
		private string[] _maxTimes;
		private FailureMode?[] _failureModes;

		/// <summary>
		/// Set when some step needs the matching variable; ProvideLanguageModel emits a declaration
		/// and an init array only for flags that are true, so a table using one kind of duration
		/// throughout gets no type variable.
		/// </summary>
		private bool _requiresType;
		private bool _requiresRepeatCount;
		private bool _requiresTimeSpan;
		private bool _requiresExpression;
		private bool _requiresMinCount;
		private bool _requiresMaxCount;
		private bool _requiresMinTime;
		private bool _requiresMaxTime;
		private bool _requiresFailureMode;

		#endregion

		#region Constructors

		/// <summary>
		/// count fixes the number of steps; every step index passed later must lie in 0..count-1,
		/// or the array write throws.
		/// </summary>
		public LMDuration(LMTables tables, int count)
		{
			_tables = tables;

			_positions = new long[count];
			_types = new DurationTyp[count];
			_repeatCounts = new long?[count];
			_timeSpans = new string[count];
			_expressions = new int?[count];
			_minCounts = new long?[count];
			_maxCounts = new long?[count];
			_minTimes = new string[count];
			_maxTimes = new string[count];
			_failureModes = new FailureMode?[count];
		}
		#endregion
		#region Methods
		
		/// <summary>
		/// A single-shot step has no position and no extra value, so it raises no column flag; it
		/// only affects the type variable through CheckType.
		/// </summary>
		public void AddSingle(int nTCIndex)
		{
			_positions[nTCIndex] = 0;
			_types[nTCIndex] = DurationTyp.Single;

			CheckType(nTCIndex);
		}

		public void AddRepeatCount(int nTCIndex, long nPosition, long nValue)
		{
			// A zero or negative count is reported but still stored and still marks the column as
			// required, so the output keeps one entry per step.
			if (nValue <= 0)
			{
				_tables.AddError(nPosition, Strings.Error_TheCycleCountOfTheDurationIsInvalid);
			}

			_positions[nTCIndex] = nPosition;
			_types[nTCIndex] = DurationTyp.RepeatCount;
			_repeatCounts[nTCIndex] = nValue;

			_requiresRepeatCount = true;

			CheckType(nTCIndex);
		}

		public void AddTimespan(int nTCIndex, long nPosition, string stValue)
		{
			// Null or whitespace-only time spans are reported but stored as given.
			if (string.IsNullOrWhiteSpace(stValue))
			{
				_tables.AddError(nPosition, Strings.Error_TheTimespanOfTheDurationIsEmpty);
			}
			_positions[nTCIndex] = nPosition;
			_types[nTCIndex] = DurationTyp.Timespan;
			_timeSpans[nTCIndex] = stValue;

			_requiresTimeSpan = true;

			CheckType(nTCIndex);
		}
		
		public void AddExpression(int nTCIndex, long nPosition, int nExprIndex, long minCount, long maxCount, string minTime, string maxTime, FailureMode? failureMode)
		{
			// Unlike the other inputs, an invalid expression index throws instead of being
			// reported; 0 is also the default that ProvideLanguageModel writes for steps without a
			// condition.
			if (nExprIndex <= 0)
				throw new ArgumentOutOfRangeException("nExprIndex");

			_positions[nTCIndex] = nPosition;
			_types[nTCIndex] = DurationTyp.Condition;
			_expressions[nTCIndex] = nExprIndex;

			_requiresExpression = true;

			CheckType(nTCIndex);

			// Optional limits are kept only when set (counts above zero, non-empty times);
			// otherwise the slot stays null and this step does not force the column into
			// existence.
			if (minCount > 0)
			{
				_minCounts[nTCIndex] = minCount;
				_requiresMinCount = true;
			}
			if (maxCount > 0)
			{
				_maxCounts[nTCIndex] = maxCount;
				_requiresMaxCount = true;
			}
			if (!string.IsNullOrEmpty(minTime))
			{
				_minTimes[nTCIndex] = minTime;
				_requiresMinTime = true;
			}
			if (!string.IsNullOrEmpty(maxTime))
			{
				_maxTimes[nTCIndex] = maxTime;
				_requiresMaxTime = true;
			}
			if (failureMode.HasValue)
			{
				_failureModes[nTCIndex] = failureMode;
				// LastRejectedError is the default written for steps without a failure mode, so a
				// step choosing it is stored but does not on its own require the variable.
				if (failureMode != FailureMode.LastRejectedError)
					_requiresFailureMode = true;
			}
		}

		/// <summary>
		/// Marks the type variable as needed as soon as a step's kind differs from the previous
		/// step's. Example: RepeatCount at steps 0 and 1 leaves the flag false, and a Timespan at
		/// step 2 sets it. The comparison reads index-1, so a step added before its predecessor is
		/// compared with the default kind.
		/// </summary>
		private void CheckType(int nTCIndex)
		{
			if (nTCIndex > 0 && _types[nTCIndex] != _types[nTCIndex - 1])
			{
				_requiresType = true;
			}
		}

		internal void ProvideLanguageModel(ILanguageModelBuilder3 builder, ISequenceStatement seqStruct, List<string[]> inits)
		{
			string stTypeName;
			string stAssignmentFormatter;

			ICompiledType timeType = LMCompiledTypes.GetCompiledType(builder, "TIME");
			string stTimeDefaultValue = LMCompiledTypes.GetDefaultValue(timeType);

			ICompiledType intType = LMCompiledTypes.GetCompiledType(builder, "INT");
			ICompiledType dintType = LMCompiledTypes.GetCompiledType(builder, "DINT");

			if (_requiresType)
			{
				// Variable declaration
				stTypeName = "eStepDuration";
				// The doubled braces survive this Format, giving "eStepDuration :=
				// {0}TM.DURATION.{1}", whose two slots are left for the LMCommon helper to fill
				// for each step.
				stAssignmentFormatter = string.Format("{0} := {{0}}TM.DURATION.{{1}}", stTypeName);

				ICompiledType eStepDurationType = LMCompiledTypes.GetCompiledType(builder, "TM.DURATION");
				seqStruct.AddStatement(builder.CreatePragmaStatement2(null, LMPreparedAttributes.TESTSTEPDURATION));
				seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, stTypeName, eStepDurationType));
				inits.Add(LMCommon.CreateInitArray(stAssignmentFormatter, _types, _positions, LMPositionColumns.StepTest_DurationOrAssignmentOrExpression));
			}
			
			if (_requiresRepeatCount)
			{
				// Variable declaration
				stTypeName = "iStepCycles";
				stAssignmentFormatter = string.Format("{0} := {{0}}{{1}}", stTypeName);
				seqStruct.AddStatement(builder.CreatePragmaStatement2(null, LMPreparedAttributes.TESTSTEPDURATIONCOUNT));
				seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, stTypeName, intType));
				// Steps without a repeat count are initialized with 0.
				inits.Add(LMCommon.CreateInitArrayNullable(stAssignmentFormatter, _repeatCounts, 0, _positions, LMPositionColumns.StepTest_DurationCount));
			}

			if (_requiresTimeSpan)
			{
				// Variable declaration
				stTypeName = "tStepTime";
				stAssignmentFormatter = string.Format("{0} := {{0}}{{1}}", stTypeName);
				seqStruct.AddStatement(builder.CreatePragmaStatement2(null, LMPreparedAttributes.TESTSTEPDURATIONTIME));
				seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, stTypeName, timeType));
				// Steps without a time span get the default value of the compiled TIME type.
				inits.Add(LMCommon.CreateInitArrayString(stAssignmentFormatter, _timeSpans, stTimeDefaultValue, _positions, LMPositionColumns.StepTest_DurationTime));
			}

			if (_requiresExpression)
			{
				// Variable declaration
				stTypeName = "iStepCondition";
				stAssignmentFormatter = string.Format("{0} := {{0}}{{1}}", stTypeName);
				seqStruct.AddStatement(builder.CreatePragmaStatement2(null, LMPreparedAttributes.TESTSTEPDURATIONCONDITION));
				seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, stTypeName, intType));
				inits.Add(LMCommon.CreateInitArrayNullable(stAssignmentFormatter, _expressions, 0, _positions, LMPositionColumns.StepTest_DurationConditionExpression));

				// The limit and failure-mode columns are only considered when some step uses a
				// condition; each is declared on its own, so for example a maximum time alone
				// produces only tStepConditionMaxTime.
				if (_requiresMinTime)
				{
					// Variable declaration
					stTypeName = "tStepConditionMinTime";
					stAssignmentFormatter = string.Format("{0} := {{0}}{{1}}", stTypeName);
					seqStruct.AddStatement(builder.CreatePragmaStatement2(null, LMPreparedAttributes.TESTSTEPDURATIONMINTIME));
					seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, stTypeName, timeType));
					inits.Add(LMCommon.CreateInitArrayString(stAssignmentFormatter, _minTimes, stTimeDefaultValue, _positions, LMPositionColumns.StepTest_DurationConditionMinTime));
				}
				if (_requiresMaxTime)
				{
					// Variable declaration
					stTypeName = "tStepConditionMaxTime";
					stAssignmentFormatter = string.Format("{0} := {{0}}{{1}}", stTypeName);
					seqStruct.AddStatement(builder.CreatePragmaStatement2(null, LMPreparedAttributes.TESTSTEPDURATIONMAXTIME));
					seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, stTypeName, timeType));
					inits.Add(LMCommon.CreateInitArrayString(stAssignmentFormatter, _maxTimes, stTimeDefaultValue, _positions, LMPositionColumns.StepTest_DurationConditionMaxTime));
				}
				if (_requiresMinCount)
				{
					// Variable declaration
					stTypeName = "diStepConditionMinCount";
					stAssignmentFormatter = string.Format("{0} := {{0}}{{1}}", stTypeName);
					seqStruct.AddStatement(builder.CreatePragmaStatement2(null, LMPreparedAttributes.TESTSTEPDURATIONMINCOUNT));
					// Count limits are declared as DINT, while the repeat count and the condition
					// index use INT.
					seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, stTypeName, dintType));
					inits.Add(LMCommon.CreateInitArrayNullable(stAssignmentFormatter, _minCounts, 0, _positions, LMPositionColumns.StepTest_DurationConditionMinCount));
				}
				if (_requiresMaxCount)
				{
					// Variable declaration
					stTypeName = "diStepConditionMaxCount";
					stAssignmentFormatter = string.Format("{0} := {{0}}{{1}}", stTypeName);
					seqStruct.AddStatement(builder.CreatePragmaStatement2(null, LMPreparedAttributes.TESTSTEPDURATIONMAXCOUNT));
					seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, stTypeName, dintType));
					inits.Add(LMCommon.CreateInitArrayNullable(stAssignmentFormatter, _maxCounts, 0, _positions, LMPositionColumns.StepTest_DurationConditionMaxCount));
				}
				if (_requiresFailureMode)
				{
					// Variable declaration
					stTypeName = "eStepConditionFailureMode";
					stAssignmentFormatter = string.Format("{0} := {{0}}TM.FAILUREMODE.{{1}}", stTypeName);
					ICompiledType eStepFailureModeType = LMCompiledTypes.GetCompiledType(builder, "TM.FAILUREMODE");
					seqStruct.AddStatement(builder.CreatePragmaStatement2(null, LMPreparedAttributes.TESTSTEPDURATIONFAILUREMODE));
					seqStruct.AddStatement(builder.CreateSimpleVariableDeclarationStatement(null, stTypeName, eStepFailureModeType));
					// Steps without a stored failure mode are initialized with LastRejectedError,
					// the same value that AddExpression treats as not requiring this column.
					inits.Add(LMCommon.CreateInitArrayNullable(stAssignmentFormatter, _failureModes, FailureMode.LastRejectedError, _positions, LMPositionColumns.StepTest_DurationConditionFailureMode));
				}
			}
		}
		
		#endregion
	}
}
