// Stand-in of the host's application composer (an IDE core plug-in) type ICleanupAction: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Removes what a generator generated; the composer runs it before the generator runs again.</summary>
    public interface ICleanupAction : IGenericObject
    {
        void Clean();
    }
}
