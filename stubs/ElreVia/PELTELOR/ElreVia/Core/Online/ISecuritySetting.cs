// Stand-in of the host (IDE core) type ISecuritySetting: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A security setting of a controller: a value chosen among items or typed.</summary>
    public interface ISecuritySetting : ISecurityItem
    {
        /// <summary>The runtime component the setting belongs to.</summary>
        string Component { get; set; }

        string Key { get; set; }

        IList<ISecurityItem> SelectableItems { get; }

        string SelectableItemValue { get; set; }

        ISecurityItemEditable EditableItem { get; set; }

        /// <summary>Whether the user changed it in the program (not yet on the controller).</summary>
        bool IsChangedInIDE { get; set; }
    }
}
