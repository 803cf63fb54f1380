// Stand-in of the host (IDE core) type ICustomInformationalProfileService: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    /// <summary>Profiles that users added for information (custom informational profiles).</summary>
    public interface ICustomInformationalProfileService
    {
        /// <summary>The custom informational profile of that name, or null.</summary>
        Profile GetProfile(string stProfileName);
    }
}
