// Written for this build: the test table's enums that were not shipped with part 273 (names from its callers).
namespace PELTELOR.ElreVia.TestTableObject
{
    /// <summary>What a failed check or timing does to the run: fail the test, or report the last rejected error;
    /// the further modes are those the editor (272) offers (warn, error, error for all, stop, stop and upload, skip the case/group/unit/run).</summary>
    [Core.Components.TypeGuid("{012F6684-25A3-4C3F-9735-683740A1814A}")]
    public enum FailureMode { Fail, LastRejectedError, Warning, Error, ErrorGlobal, ErrorStop, ErrorStopUpload, SkipTestCase, SkipTestGroup, SkipTestUnit, SkipTestRun }

    /// <summary>How a test case runs.</summary>
    [Core.Components.TypeGuid("{82660D9C-034E-49C9-B3AF-772DBE0144A9}")]
    public enum TestCaseType { Normal, Ignore, Single, Parallel, ReInit, Consecutive }

    /// <summary>The kind of ramp a ramp check expects.</summary>
    [Core.Components.TypeGuid("{BDB1739E-C62D-4E89-B43C-E7E89F2CDEF0}")]
    public enum RampType
    {
        Const, Increasing, Strictly_Increasing, Falling, Strictly_Falling,
        /// <summary>A ramp of no stated direction: the default of the editor's check cells (part 272) until a ramp is chosen.</summary>
        Linear = 5,
        /// <summary>The names the editor (272) uses.</summary>
        Constant = Const, StrictlyIncreasing = Strictly_Increasing, StrictlyFalling = Strictly_Falling
    }

    /// <summary>The comparison of a value check. The second names are those the inheritance generator uses.</summary>
    [Core.Components.TypeGuid("{6C2139A7-48C7-4C1C-9B10-7661464F5513}")]
    public enum CheckValueOperation
    {
        Equal, Different, Bigger, BiggerEqual, Smaller, SmallerEqual,
        NotEqual = Different, Greater = Bigger, GreaterOrEqual = BiggerEqual, Lower = Smaller, LowerOrEqual = SmallerEqual,
        // The names the editor (272) uses.
        IsEqualTo = Equal, GreaterEqual = BiggerEqual, Less = Smaller, LessEqual = SmallerEqual, LessOrEqual = SmallerEqual
    }
}
