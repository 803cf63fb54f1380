// Written for this build: the position kinds of the test table's language model (names from TestTableLMPosition's callers).
// The values sit in bits 32..42 of a position, below the flags TestTableLMPosition ORs in (bit 43 and up).
namespace PELTELOR.ElreVia.TestTableObject
{
    public enum LMPositionTable : long
    {
        Table = 1L << 32, Testee = 2L << 32, Timeout = 3L << 32, TestCaseTimeout = 4L << 32, TestCaseGroupTimeout = 5L << 32,
        Description = 6L << 32, FailureMode = 7L << 32, Expression = 8L << 32, ForcesOfTestCase = 9L << 32, TestInvariants = 10L << 32,
        CategoryOfTestCaseOrGroup = 11L << 32, PathOfTestCaseGroup = 12L << 32, SelectedTimeoutOfTestCaseGroup = 13L << 32,
        TCCount = 14L << 32, Pragma_DefaultTestCaseTimeout = 15L << 32, Pragma_TestTableTimeout = 16L << 32
    }

    public enum LMPositionColumns : long
    {
        Table = 1L << 32, PragmaElements = 2L << 32, PragmaTestables = 3L << 32, StepTest_AssignActive = 4L << 32,
        StepTest_AssignOrDuration = 5L << 32, StepTest_DurationOrAssignmentOrExpression = 6L << 32, StepTest_DurationCount = 7L << 32,
        StepTest_DurationTime = 8L << 32, StepTest_DurationConditionExpression = 9L << 32, StepTest_DurationConditionMinCount = 10L << 32,
        StepTest_DurationConditionMaxCount = 11L << 32, StepTest_DurationConditionMinTime = 12L << 32, StepTest_DurationConditionMaxTime = 13L << 32,
        StepTest_DurationConditionFailureMode = 14L << 32
    }
}
