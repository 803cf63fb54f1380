// Stand-in of the host's application composer (an IDE core plug-in) type IGeneratorArgs: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>What the composer hands a generator in a run.</summary>
    public interface IGeneratorArgs
    {
        /// <summary>The project generated into.</summary>
        int ProjectHandle { get; }

        ILogger Logger { get; }

        /// <summary>The generator's settings (of the type its factory's default settings are).</summary>
        IGeneratorSettings Settings { get; }

        IUndoManager UndoManager { get; }
    }
}
