// Stand-in of the host (IDE core) type IObjectManager7: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager7 : IObjectManager6
    {
        /// <summary>The profile a project was made with, and its name.</summary>
        void GetProfile(int nProjectHandle, out Profile profile, out string stProfileName);
    }
}
