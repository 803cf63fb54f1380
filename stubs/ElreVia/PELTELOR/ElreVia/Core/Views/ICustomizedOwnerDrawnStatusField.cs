// Stand-in of the host (IDE core) type ICustomizedOwnerDrawnStatusField: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>
    /// A plug-in that changes how an owner-drawn field of the status bar (the one with the type guid
    /// OriginalStatusFieldGuid) looks and behaves; each member is asked with the original field.
    /// </summary>
    public interface ICustomizedOwnerDrawnStatusField
    {
        Guid OriginalStatusFieldGuid { get; }

        void Draw(IOwnerDrawnStatusField originalStatusField, Graphics g, Rectangle rect);

        Color GetBackColor(IStatusField originalStatusField);

        ICommand GetDoubleClickCommand(IStatusField originalStatusField);

        Color GetForeColor(IStatusField originalStatusField);

        int GetWidth(IStatusField originalStatusField);

        bool IsVisible(IStatusField originalStatusField);

        bool NeedsRedraw(IOwnerDrawnStatusField originalStatusField);
    }
}
