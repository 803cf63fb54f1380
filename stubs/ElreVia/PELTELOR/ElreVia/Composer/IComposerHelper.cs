// Stand-in of the host's application composer (an IDE core plug-in) type IComposerHelper: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The composer's helpers, handed to its extensions (<see cref="IComposerExtension2.SetComposerHelperClass"/>).</summary>
    public interface IComposerHelper
    {
        IModuleHelpers ModuleHelpers { get; }

        ICompileHelpers CompileHelpers { get; }

        IGeneratorHelpers GeneratorHelpers { get; }

        IDefSpecFactory DefSpecFactory { get; }

        IDefTypeFactory DefTypeFactory { get; }
    }
}
