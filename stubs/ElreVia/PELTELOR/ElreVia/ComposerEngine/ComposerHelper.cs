// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ComposerHelper: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The composer's helpers, handed to its extensions (also made by the component model for a part that asks for IComposerHelper).</summary>
    [TypeGuid("{6A3F0D82-91C4-4B57-8E2D-7F15C9B04A63}")]
    public class ComposerHelper : IComposerHelper
    {
        public static ComposerHelper Instance { get; } = new ComposerHelper();

        public IModuleHelpers ModuleHelpers { get; } = new ComposerModuleHelpers();

        public ICompileHelpers CompileHelpers { get; } = new ComposerCompileHelpers();

        public IGeneratorHelpers GeneratorHelpers { get; } = new ComposerGeneratorHelpers();

        public IDefSpecFactory DefSpecFactory { get; } = new DefSpecFactory();

        public IDefTypeFactory DefTypeFactory { get; } = new DefTypeFactory();
    }
}
