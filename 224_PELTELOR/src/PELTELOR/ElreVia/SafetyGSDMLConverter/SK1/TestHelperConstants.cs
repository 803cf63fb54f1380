namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    /// <summary>
    /// Holds shared numeric constants for the SK1 converter helpers.
    /// </summary>
    [ConditionalActivateMessages("WELTEDEX.Safety")]
    internal static class TestHelperConstants
    {
        public const long TWO = 2;
    }  // internal static class TestHelperConstants
}  // namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
