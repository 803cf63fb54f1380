// Stand-in of the host (IDE core) type IProfileInformation : a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>Injected for InjectActiveProfile: the profile the program runs with.</summary>
    public interface IProfileInformation
    {
        Profile Profile { get; }

        string ProfileName { get; }
    }
}
