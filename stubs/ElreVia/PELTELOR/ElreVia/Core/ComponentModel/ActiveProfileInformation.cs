// Stand-in of the host (IDE core) type ActiveProfileInformation: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>Injected for InjectActiveProfile: the profile the component manager runs with (read when asked).</summary>
    internal class ActiveProfileInformation : IProfileInformation
    {
        public Profile Profile
        {
            get { return ComponentManager.Singleton.ActiveProfile; }
        }

        public string ProfileName
        {
            get { return ComponentManager.Singleton.ActiveProfileName; }
        }
    }
}
