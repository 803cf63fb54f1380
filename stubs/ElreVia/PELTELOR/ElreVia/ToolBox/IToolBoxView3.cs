// Stand-in of the host (IDE core) type IToolBoxView3: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ToolBox
{
    /// <summary>The toolbox view: a view listing the toolbox items of the editor in front.</summary>
    public interface IToolBoxView3 : IView
    {
    }
}
