// Stand-in of the host (IDE core) type ILicensedCodeExclusionFilter: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>Decides whether compiled code counts as user code for the licence metrics.</summary>
    public interface ILicensedCodeExclusionFilter
    {
        bool IsUserCode(ISignature signature, ICompiledPOU compiledPOU, ILMCompiledApplicationSet compiledApplicationSet);
    }
}
