// Stand-in of the host's application composer (an IDE core plug-in) type ITokPos: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Where a token is in its text.</summary>
    public interface ITokPos
    {
        int Line { get; }

        int Column { get; }

        int Length { get; }
    }
}
