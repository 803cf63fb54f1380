// Stand-in of the host's application composer (an IDE core plug-in) type IDefTypeFactory: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The composer's types of definition values.</summary>
    public interface IDefTypeFactory
    {
        /// <summary>A qualified identifier (a.b.c), read as a DPath.</summary>
        IDefType DefTypeQId { get; }

        /// <summary>TRUE or FALSE (also a flag written without a value), read as a bool.</summary>
        IDefType GetDefTypeBoolFlag();
    }
}
