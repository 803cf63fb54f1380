// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleTreeViewFactory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>Makes the composer's module tree view (a navigator of the structured view of the module instances).</summary>
    [TypeGuid("{1B602951-1910-457d-B59E-5453FF202F68}")]
    public class ModuleTreeViewFactory : IViewFactory
    {
        public IView Create()
        {
            return new ModuleTreeView();
        }
    }
}
