// Written for this build: the test table's enums that were not shipped with part 273 (names from its callers).
namespace PELTELOR.ElreVia.TestTableObject
{
    /// <summary>What a failed check or timing does to the run: fail the test, or report the last rejected error;
    /// the further modes are those the editor (272) offers (warn, error, error for all, stop, stop and upload, skip the case/group/unit/run).</summary>
    public enum FailureMode { Fail, LastRejectedError, Warning, Error, ErrorGlobal, ErrorStop, ErrorStopUpload, SkipTestCase, SkipTestGroup, SkipTestUnit, SkipTestRun }

    /// <summary>How a test case runs.</summary>
    public enum TestCaseType { Normal, Ignore, Single, Parallel, ReInit, Consecutive }

    /// <summary>The kind of ramp a ramp check expects.</summary>
    public enum RampType
    {
        Const, Increasing, Strictly_Increasing, Falling, Strictly_Falling,
        /// <summary>A ramp of no stated direction: the default of the editor's check cells (part 272) until a ramp is chosen.</summary>
        Linear = 5,
        /// <summary>The names the editor (272) uses.</summary>
        Constant = Const, StrictlyIncreasing = Strictly_Increasing, StrictlyFalling = Strictly_Falling
    }

    /// <summary>The comparison of a value check. The second names are those the inheritance generator uses.</summary>
    public enum CheckValueOperation
    {
        Equal, Different, Bigger, BiggerEqual, Smaller, SmallerEqual,
        NotEqual = Different, Greater = Bigger, GreaterOrEqual = BiggerEqual, Lower = Smaller, LowerOrEqual = SmallerEqual,
        // The names the editor (272) uses.
        IsEqualTo = Equal, GreaterEqual = BiggerEqual, Less = Smaller, LessEqual = SmallerEqual, LessOrEqual = SmallerEqual
    }
}
