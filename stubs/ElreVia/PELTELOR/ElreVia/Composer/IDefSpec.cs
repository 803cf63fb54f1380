// Stand-in of the host's application composer (an IDE core plug-in) type IDefSpec: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The specification of a definition (<see cref="IDefSpecFactory.CreateDefSpec"/>).</summary>
    public interface IDefSpec : IEntrySpec
    {
        /// <summary>The type that reads the definition's value.</summary>
        IDefType Type { get; }
    }
}
