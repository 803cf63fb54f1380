// Stand-in of the host (IDE core) type ISafetyCodeProvider: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;

namespace PELTELOR.ElreVia.Safety
{
    /// <summary>An object (a safety application) that hands out its generated safety code and the positions of its code objects.</summary>
    public interface ISafetyCodeProvider
    {
        void GetSafetyCode(ref byte[] safetyCodeData, ref uint safetyCodeSize, ref IApplicationPositions appPositions);
    }
}
