// Stand-in of the host's application composer (an IDE core plug-in) type IMToken: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A token of a module declaration; ToString gives its text.</summary>
    public interface IMToken
    {
        EMTokenType TokenType { get; }

        ITokPos Pos { get; }
    }
}
