// Stand-in half of the host's CFC editor plug-in (type ICFCParameterPresenter): compiled into part 008 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>Shows the parameters (assignments) of a CFC element.</summary>
    public interface ICFCParameterPresenter
    {
    }
}
