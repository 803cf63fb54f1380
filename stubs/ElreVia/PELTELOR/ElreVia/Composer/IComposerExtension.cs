// Stand-in of the host's application composer (an IDE core plug-in) type IComposerExtension: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// A plug-in of the application composer (found by the composer as a [TypeGuid] class implementing this
    /// interface): the generators it brings and the declaration sections it understands.
    /// </summary>
    public interface IComposerExtension
    {
        IModuleInstanceSubeditorFactory[] SubeditorFactories { get; }

        IModuleInstanceDataFactory[] InstanceDataFactories { get; }

        IGeneratorFactory[] GeneratorFactories { get; }

        /// <summary>The sections this extension adds to module declarations; null when it adds none.</summary>
        IDeclSpec DeclSpec { get; }
    }
}
