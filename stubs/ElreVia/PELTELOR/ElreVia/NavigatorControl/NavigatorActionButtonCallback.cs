// Stand-in of the host (IDE core) type NavigatorActionButtonCallback: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>Asked for each row of a navigator (metaObject null: the project row): the action buttons it shows.</summary>
    public delegate void NavigatorActionButtonCallback(INavigatorControl control, int projectHandle, IMetaObjectStub metaObject, ref Icon[] actionButtonIcons, ref NavigatorActionButtonExecuteCallback[] actionButtonExecuteCallbacks);
}
