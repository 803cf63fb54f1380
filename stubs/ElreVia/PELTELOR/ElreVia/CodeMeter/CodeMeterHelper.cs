// Stand-in of the host (IDE core) type CodeMeterHelper: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>Creates the access records of the licensing runtime's API.</summary>
    public static class CodeMeterHelper
    {
        public static global::CodeMeter.CmAccess CreateSecureCmAccess()
        {
            return new global::CodeMeter.CmAccess();
        }

        public static global::CodeMeter.CmAccess2 CreateSecureCmAccess2()
        {
            return new global::CodeMeter.CmAccess2();
        }
    }
}
