/*
 * Defines the tag and attribute names of the test-table XML format, and for each kind of
 * test-table object a table that maps attribute names to a pair of delegates: a setter that parses
 * the attribute text into the object, and a getter that turns the object's value back into text.
 * Each entry is written as a (name, setter, getter) triple in a collection initializer, so
 * AttributeDictionary<T> must accept that shape through an Add method. The tables are static
 * readonly, built once when the type is initialized and shared by every caller. Several getters
 * return an empty string when a value equals its default.
 */
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.TestTableObject
{
	/// <summary>
	/// The class is abstract and its only constructor is protected, so it can't be created on its
	/// own. A derived class inherits the names and tables and can use them without qualifying them.
	/// </summary>
	internal abstract class TestTableXmlConstants
	{
		internal const string TAG_TABLETESTSPEC = "tabletestspec";
		internal const string TAG_TESTINFORMATION = "testinformation";
		internal const string TAG_TESTCASE = "testcase";
		internal const string TAG_TESTCASEGROUP = "testcasegroup";
		internal const string TAG_INITIALIZATION = "initialization";
		internal const string TAG_SET = "set";
		internal const string TAG_FORCES = "forces";
		internal const string TAG_INVARIANTS = "invariants";
		internal const string TAG_TESTSTEPS = "teststeps";
		internal const string TAG_TESTSTEP = "teststep";
		internal const string TAG_PRECONDITONS = "preconditions";
		internal const string TAG_DURATIONTIMESPAN = "durationtimespan";
		internal const string TAG_DURATIONREPEATCOUNT = "durationrepeatcount";
		internal const string TAG_DURATIONCONDITIONS = "durationconditions";
		internal const string TAG_INPUTS = "inputs";
		internal const string TAG_CALL = "call";
		internal const string TAG_CONDITIONS = "conditions";
		internal const string TAG_CHECKVALUE = "checkvalue";
		internal const string TAG_CHECKRANGE = "checkrange";
		internal const string TAG_CHECKRAMP = "checkramp";
		internal const string TAG_CHECKLINEAR = "checklinear";
		internal const string TAG_CHECKEDGE = "checkedge";
		internal const string TAG_CHECKEXPRESSION = "checkexpression";
		internal const string TAG_VARIABLETYPES = "variabletypes";
		internal const string TAG_MAP = "map";
		internal const string TAG_COMMENT = "comment";
		internal const string ATT_TIMESPAN = "timespan";
		internal const string ATT_COUNT = "count";
		internal const string ATT_NAME = "name";
		internal const string ATT_DESCRIPTION = "description";
		internal const string ATT_DURATION = "duration";
		internal const string ATT_TESTEE = "testee";
		internal const string ATT_TIMEOUT = "timeout";
		internal const string ATT_TESTCASETIMEOUT = "testcasetimeout";
		internal const string ATT_VALUE = "value";
		internal const string ATT_OPERATION = "operation";
		internal const string ATT_VAR = "var";
		internal const string ATT_FAILUREMODE = "failuremode";
		internal const string ATT_TYPE = "type";
		internal const string ATT_CATEGORIES = "categories";
		internal const string ATT_COMMENT = "comment";
		internal const string ATT_MINTIME = "mintime";
		internal const string ATT_MAXTIME = "maxtime";
		internal const string ATT_MINCYCLES = "mincycles";
		internal const string ATT_MAXCYCLES = "maxcycles";
		internal const string ATT_LOWER = "lower";
		internal const string ATT_UPPER = "upper";
		internal const string ATT_PRECISION = "precision";
		internal const string ATT_STEPSIZE = "stepsize";
		internal const string ATT_STEPTIME = "steptime";
		internal const string ATT_RAMP = "ramp";
		internal const string ATT_TIME = "time";
		internal const string ATT_TARGETVALUE = "targetvalue";
		internal const string ATT_EXPR = "expr";

		protected TestTableXmlConstants()
		{
		}

		/// <summary>
		/// Categories are split on commas and appended to the object's existing collection without
		/// clearing it first, so setting the attribute twice adds to what is there. Split does not
		/// trim, so "a, b" adds "a" and " b". The getter joins the entries back with commas, so
		/// "a,b" round-trips unchanged.
		/// </summary>
		internal static readonly AttributeDictionary<ITestCaseGroup> s_TestCaseGroupAttributes = new AttributeDictionary<ITestCaseGroup>() {
			{ ATT_NAME, (d, s) => d.Name = s, (d) => d.Name },
			{ ATT_DESCRIPTION, (d, s) => d.Comment = s, (d) => d.Comment },
			{ ATT_TIMEOUT, (d, s) => d.Timeout = s, (d) => d.Timeout },
			{ ATT_CATEGORIES, (d, s) => { foreach (string cat in s.Split(',')) d.Categories.Add(cat); }, (d) => String.Join(",", d.Categories) }};

		/// <summary>
		/// Enum.Parse is called with ignoreCase true, so "Ignore" and "IGNORE" give the same value.
		/// An unknown name throws. The getter returns "" for TestCaseType.Ignore and the lower-case
		/// name for any other value.
		/// </summary>
		internal static readonly AttributeDictionary<ITestCase> s_TestCaseAttributes = new AttributeDictionary<ITestCase>() {
			{ ATT_NAME, (d, s) => d.Name = s, (d) => d.Name },
			{ ATT_DESCRIPTION, (d, s) => d.Comment = s, (d) => d.Comment },
			{ ATT_TYPE, (d, s) => d.TestCaseType = (TestCaseType)Enum.Parse(typeof(TestCaseType), s, true), (d) => ((d.TestCaseType != TestCaseType.Ignore)?d.TestCaseType.ToString().ToLowerInvariant():"") },
			{ ATT_CATEGORIES, (d, s) => { foreach (string cat in s.Split(',')) d.Categories.Add(cat); }, (d) => String.Join(",", d.Categories) },
			{ ATT_TIMEOUT, (d, s) => d.Timeout = s, (d) => d.Timeout }};

		internal static readonly AttributeDictionary<ITestStep> s_TestStepAttributes = new AttributeDictionary<ITestStep>() {
			{ ATT_NAME, (d, s) => d.Name = s, (d) => d.Name },
			{ ATT_DESCRIPTION, (d, s) => d.Comment = s, (d) => d.Comment }};

		/// <summary>
		/// The count is parsed with the invariant culture, so digit grouping never depends on the
		/// machine's locale. Bad text throws FormatException and values outside Int64 throw
		/// OverflowException. The getter gives "" for any count of 1 or less: a count of 5 gives
		/// "5", while 1 or 0 gives "".
		/// </summary>
		internal static readonly AttributeDictionary<IRepeatCountTestStepDuration> s_RepeatCountDurationAttributes = new AttributeDictionary<IRepeatCountTestStepDuration>() {
			{ ATT_COUNT, (d, s) => d.Count = Int64.Parse(s, CultureInfo.InvariantCulture), (d) => ((d.Count > 1)?d.Count.ToString(CultureInfo.InvariantCulture):"") }};

		/// <summary>
		/// The timespan is stored and returned as raw text. It is not parsed here, so an invalid
		/// value is only caught wherever it is later interpreted.
		/// </summary>
		internal static readonly AttributeDictionary<ITimeSpanTestStepDuration> s_TimeSpanDurationAttributes = new AttributeDictionary<ITimeSpanTestStepDuration>() {
			{ ATT_TIMESPAN, (d, s) => d.TimeSpan = s, (d) => d.TimeSpan }};

		/// <summary>
		/// The failure mode parses without regard to case, and Fail reads back as "". Min and max
		/// times stay as strings. The cycle counts parse as Int64 with the invariant culture, and a
		/// count of 0 reads back as "". For example, MinCycles 3 gives "3" and MaxCycles 0 gives
		/// "".
		/// </summary>
		internal static readonly AttributeDictionary<IConditionTestStepDuration> s_ConditionDurationAttributes = new AttributeDictionary<IConditionTestStepDuration>() {
			{ ATT_FAILUREMODE, (d, s) => d.TimingFailureMode = (FailureMode)Enum.Parse(typeof(FailureMode), s, true), (d) => ((d.TimingFailureMode != FailureMode.Fail)?d.TimingFailureMode.ToString().ToLowerInvariant():"") },
			{ ATT_MINTIME, (d, s) => d.MinTime = s, (d) => d.MinTime },
			{ ATT_MAXTIME, (d, s) => d.MaxTime = s, (d) => d.MaxTime },
			{ ATT_MINCYCLES, (d, s) => d.MinCycles = Int64.Parse(s, CultureInfo.InvariantCulture), (d) => ((d.MinCycles != 0)?d.MinCycles.ToString(CultureInfo.InvariantCulture):"") },
			{ ATT_MAXCYCLES, (d, s) => d.MaxCycles = Int64.Parse(s, CultureInfo.InvariantCulture), (d) => ((d.MaxCycles != 0)?d.MaxCycles.ToString(CultureInfo.InvariantCulture):"") }};

		/// <summary>
		/// These are the attributes of the top-level test information. They follow the same rules
		/// as the group table: comma-split categories that append, and a FailureMode that parses
		/// without regard to case and gives "" when it is Fail.
		/// </summary>
		internal static readonly AttributeDictionary<ITestTableObject> s_TestInfoAttributes = new AttributeDictionary<ITestTableObject>() {
			{ ATT_NAME, (d, s) => d.Name = s, (d) => d.Name },
			{ ATT_CATEGORIES, (d, s) => { foreach (string cat in s.Split(',')) d.Categories.Add(cat); }, (d) => String.Join(",", d.Categories) },
			{ ATT_DESCRIPTION, (d, s) => d.Comment = s, (d) => d.Comment },
			{ ATT_TESTEE, (d, s) => d.Testee = s, (d) => d.Testee },
			{ ATT_TIMEOUT, (d, s) => d.Timeout = s, (d) => d.Timeout },
			{ ATT_TESTCASETIMEOUT, (d, s) => d.TestCaseTimeout = s, (d) => d.TestCaseTimeout },
			{ ATT_FAILUREMODE, (d, s) => d.FailureMode = (FailureMode)Enum.Parse(typeof(FailureMode), s, true), (d) => ((d.FailureMode != FailureMode.Fail)?d.FailureMode.ToString().ToLowerInvariant():"") }};

		/// <summary>
		/// An assignment copies its variable name and value as plain text in both directions, with
		/// no parsing or checks.
		/// </summary>
		internal static readonly AttributeDictionary<IAssignment> s_AssignmentAttributes = new AttributeDictionary<IAssignment>()
		{
			{ ATT_VAR, (d, s) => d.Variable = s, (d) => d.Variable },
			{ ATT_VALUE, (d, s) => d.Value = s, (d) => d.Value }};

		/// <summary>
		/// Precision and value stay as text. The operation parses case-insensitively, and
		/// CheckValueOperation.Equal reads back as "", so only other operations produce text.
		/// </summary>
		internal static readonly AttributeDictionary<ICheckValue> s_checkValueAttributes = new AttributeDictionary<ICheckValue>()
		{
			{ ATT_FAILUREMODE, (d, s) => d.FailureMode = (FailureMode)Enum.Parse(typeof(FailureMode), s, true), (d) => ((d.FailureMode != FailureMode.Fail)?d.FailureMode.ToString().ToLowerInvariant():"") },
			{ ATT_VAR, (d, s) => d.Variable = s, (d) => d.Variable },
			{ ATT_PRECISION, (d, s) => d.Precision = s, (d) => d.Precision },
			{ ATT_VALUE, (d, s) => d.Value = s, (d) => d.Value },
			{ ATT_OPERATION, (d, s) => d.Operation = (CheckValueOperation)Enum.Parse(typeof(CheckValueOperation), s, true), (d) => ((d.Operation != CheckValueOperation.Equal)?d.Operation.ToString().ToLowerInvariant():"") }};

		/// <summary>
		/// The lower and upper bounds are kept as strings. Nothing here checks that lower is at
		/// most upper.
		/// </summary>
		internal static readonly AttributeDictionary<ICheckRange> s_checkRangeAttributes = new AttributeDictionary<ICheckRange>()
		{
			{ ATT_FAILUREMODE, (d, s) => d.FailureMode = (FailureMode)Enum.Parse(typeof(FailureMode), s, true), (d) => ((d.FailureMode != FailureMode.Fail)?d.FailureMode.ToString().ToLowerInvariant():"") },
			{ ATT_VAR, (d, s) => d.Variable = s, (d) => d.Variable },
			{ ATT_PRECISION, (d, s) => d.Precision = s, (d) => d.Precision },
			{ ATT_LOWER, (d, s) => d.Lower = s, (d) => d.Lower },
			{ ATT_UPPER, (d, s) => d.Upper = s, (d) => d.Upper }};

		/// <summary>
		/// Unlike the other enum getters, the ramp getter always returns the lower-case name and
		/// has no default value that gives "".
		/// </summary>
		internal static readonly AttributeDictionary<ICheckRamp> s_checkRampAttributes = new AttributeDictionary<ICheckRamp>()
		{
			{ ATT_FAILUREMODE, (d, s) => d.FailureMode = (FailureMode)Enum.Parse(typeof(FailureMode), s, true), (d) => ((d.FailureMode != FailureMode.Fail)?d.FailureMode.ToString().ToLowerInvariant():"") },
			{ ATT_VAR, (d, s) => d.Variable = s, (d) => d.Variable },
			{ ATT_PRECISION, (d, s) => d.Precision = s, (d) => d.Precision },
			{ ATT_RAMP, (d, s) => d.RampType = (RampType)Enum.Parse(typeof(RampType), s, true), (d) => d.RampType.ToString().ToLowerInvariant() }};

		/// <summary>
		/// Step size and step time are copied as text. Only the failure mode goes through
		/// Enum.Parse, so only that attribute can throw here.
		/// </summary>
		internal static readonly AttributeDictionary<ICheckLinear> s_checkLinearAttributes = new AttributeDictionary<ICheckLinear>()
		{
			{ ATT_FAILUREMODE, (d, s) => d.FailureMode = (FailureMode)Enum.Parse(typeof(FailureMode), s, true), (d) => ((d.FailureMode != FailureMode.Fail)?d.FailureMode.ToString().ToLowerInvariant():"") },
			{ ATT_VAR, (d, s) => d.Variable = s, (d) => d.Variable },
			{ ATT_PRECISION, (d, s) => d.Precision = s, (d) => d.Precision },
			{ ATT_STEPSIZE, (d, s) => d.StepSize = s, (d) => d.StepSize },
			{ ATT_STEPTIME, (d, s) => d.StepTime = s, (d) => d.StepTime }};

		/// <summary>
		/// The target value is kept as a string, like precision, so its meaning is left to whatever
		/// reads it later.
		/// </summary>
		internal static readonly AttributeDictionary<ICheckEdge> s_checkEdgeAttributes = new AttributeDictionary<ICheckEdge>()
		{
			{ ATT_FAILUREMODE, (d, s) => d.FailureMode = (FailureMode)Enum.Parse(typeof(FailureMode), s, true), (d) => ((d.FailureMode != FailureMode.Fail)?d.FailureMode.ToString().ToLowerInvariant():"") },
			{ ATT_VAR, (d, s) => d.Variable = s, (d) => d.Variable },
			{ ATT_PRECISION, (d, s) => d.Precision = s, (d) => d.Precision },
			{ ATT_TARGETVALUE, (d, s) => d.TargetValue = s, (d) => d.TargetValue }};

		/// <summary>
		/// A check expression has only a failure mode and the expression text. The expression is
		/// stored as written, not parsed.
		/// </summary>
		internal static readonly AttributeDictionary<ICheckExpression> s_checkExpressionAttributes = new AttributeDictionary<ICheckExpression>()
		{
			{ ATT_FAILUREMODE, (d, s) => d.FailureMode = (FailureMode)Enum.Parse(typeof(FailureMode), s, true), (d) => ((d.FailureMode != FailureMode.Fail)?d.FailureMode.ToString().ToLowerInvariant():"") },
			{ ATT_EXPR, (d, s) => d.Expression = s, (d) => d.Expression }};

		/// <summary>
		/// Each mapping ties a variable name to a type name, and both are stored as plain strings.
		/// </summary>
		internal static readonly AttributeDictionary<IVariableType> s_varTypeMappingAttributes = new AttributeDictionary<IVariableType>()
		{
			{ ATT_VAR, (d, s) => d.Variable = s, (d) => d.Variable },
			{ ATT_TYPE, (d, s) => d.Type = s, (d) => d.Type }};
	}
}
