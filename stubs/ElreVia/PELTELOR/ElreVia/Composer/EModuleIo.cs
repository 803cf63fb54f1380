// Stand-in of the host's application composer (an IDE core plug-in) type EModuleIo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The direction of an IO of a module (std.Io: Input or Output).</summary>
    public enum EModuleIo
    {
        Input,
        Output,
        /// <summary>The same as <see cref="Input"/>.</summary>
        In = Input,
        /// <summary>The same as <see cref="Output"/>.</summary>
        Out = Output,
    }
}
