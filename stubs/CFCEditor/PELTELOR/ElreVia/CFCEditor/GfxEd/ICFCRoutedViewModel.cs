// Stand-in half of the host's CFC editor plug-in (type ICFCRoutedViewModel): compiled into part 008 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.

namespace PELTELOR.ElreVia.CFCEditor.GfxEd
{
    /// <summary>A view model that routes the view's events to the dragged objects.</summary>
    internal interface ICFCRoutedViewModel
    {
    }
}
