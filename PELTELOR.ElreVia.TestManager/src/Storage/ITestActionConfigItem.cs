// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>The older name of a configuration entry's value, as the older drivers' pages read it (every entry is one).</summary>
    public interface ITestActionConfigItem
    {
        string Value { get; set; }
    }
}
