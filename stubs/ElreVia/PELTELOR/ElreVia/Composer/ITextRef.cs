// Stand-in of the host's application composer (an IDE core plug-in) type ITextRef: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A reference to an entry of a text list.</summary>
    public interface ITextRef
    {
        string TextlistName { get; }

        string Id { get; }
    }
}
