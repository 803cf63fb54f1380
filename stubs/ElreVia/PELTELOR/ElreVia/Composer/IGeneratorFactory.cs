// Stand-in of the host's application composer (an IDE core plug-in) type IGeneratorFactory: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Creates a generator of the composer, its default settings and their editor.</summary>
    public interface IGeneratorFactory
    {
        IGenerator Create();

        IGeneratorSettings CreateDefaultSettings();

        IGeneratorSettingsEditor CreateSettingsEditor();

        string DisplayName { get; }

        string DisplayDescription { get; }

        /// <summary>Identifies the generator (its settings and stored data are kept under it).</summary>
        Guid Guid { get; }
    }
}
