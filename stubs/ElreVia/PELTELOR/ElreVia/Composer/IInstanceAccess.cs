// Stand-in of the host's application composer (an IDE core plug-in) type IInstanceAccess: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An access to a variable of a function block instance (a.b[1].c); ToString gives it as written.</summary>
    public interface IInstanceAccess
    {
    }
}
