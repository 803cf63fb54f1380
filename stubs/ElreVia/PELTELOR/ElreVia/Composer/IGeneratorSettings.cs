// Stand-in of the host's application composer (an IDE core plug-in) type IGeneratorSettings: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The settings of a generator (a generic object, stored with the project's composer configuration).</summary>
    public interface IGeneratorSettings : IGenericObject
    {
    }
}
