// Stand-in of the host (IDE core) type INavigatorControlObjectNodeData: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>What a navigator row of an object shows.</summary>
    public interface INavigatorControlObjectNodeData
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        Image Icon { get; }

        Icon[] DecoratingIcons { get; }

        /// <summary>The object's name.</summary>
        string OrgName { get; }

        /// <summary>The text shown (after the rendering callbacks).</summary>
        string Text { get; }

        Color ForeColor { get; }

        Color BackColor { get; }

        FontStyle FontStyle { get; }

        bool Checkable { get; }

        bool Checked { get; }

        Icon[] ActionButtonIcons { get; }

        NavigatorActionButtonExecuteCallback[] ActionButtonExecuteCallbacks { get; }
    }
}
