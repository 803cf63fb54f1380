// Stand-in of the host's application composer (an IDE core plug-in) type EVarKind: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The kind of a variable of a declaration as the composer sees it.</summary>
    public enum EVarKind
    {
        Input,
        Output,
        InOut,
        Local,
    }
}
