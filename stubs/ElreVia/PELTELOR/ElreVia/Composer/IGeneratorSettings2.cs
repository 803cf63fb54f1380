// Stand-in of the host's application composer (an IDE core plug-in) type IGeneratorSettings2: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Generator settings that tell whether they changed since a run (by their hash).</summary>
    public interface IGeneratorSettings2 : IGeneratorSettings
    {
        byte[] GetGeneratorSettingsHashCode();
    }
}
