/*
 * Enum with exactly three states: Done, Aborted and Error.
 */
namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.TestImplementations.MultiTest
{
    // ReSharper disable once InconsistentNaming
    internal enum CAAState
    {
        Done,
        Aborted,
        Error,
    }
}
