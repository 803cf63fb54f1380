// Stand-in of the host's application composer (an IDE core plug-in) type IMTokenId: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An identifier token.</summary>
    public interface IMTokenId : IMToken
    {
        string Name { get; }
    }
}
