// Missing vendor code (ALDARIO.Combivis.Base.QuickStartMenu), written for part 107: one entry of the quick-start menu.
using System;
using System.Windows.Media;

namespace ALDARIO.Combivis.Base.QuickStartMenu
{
    /// <summary>An entry of the quick-start menu: it runs a standard command of the host.</summary>
    public interface IQuickStartMenuCommand
    {
        /// <summary>The guid of the standard command the entry runs.</summary>
        Guid CommandGuid { get; }

        /// <summary>The group of the menu the entry is shown in (e.g. QuickStartMenuHelper.Category_PLC).</summary>
        string Category { get; }

        /// <summary>The place of the entry in its group: lower values first.</summary>
        int Priority { get; }

        /// <summary>The picture beside the entry; null for none.</summary>
        ImageSource Icon { get; }

        /// <summary>The tool tip of the picture; null for none.</summary>
        string IconTooltip { get; }
    }
}
