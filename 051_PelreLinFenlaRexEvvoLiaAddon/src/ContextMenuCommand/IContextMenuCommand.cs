using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.EvvoLia.Addon.ContextMenuCommand
{
    /// <summary>
    /// What a toolbox context menu entry exposes to its binding. CalleTiaTreeNodeItem is the node
    /// the menu was opened on.
    /// </summary>
    public interface IContextMenuCommand
    {
        ICalleTiaTreeNodeItem CalleTiaTreeNodeItem { get; set; }
        string Header { get; set; }
        string InputGestureText { get; set; }
        bool IsCheckable { get; set; }
        ICommand Command { get; }
        object CommandParameter { get; }
        /// <summary>
        /// Sub-entries of this entry. This may be null when the entry has no submenu.
        /// </summary>
        IList<IContextMenuCommand> Commands { get; }
        bool IsEnabled { get; set; }
        bool IsVisible { get; set; }
        bool IsSeparator { get; set; }
        bool IsSubItem { get; set; }
        KeyGesture KeyGesture { get; set; }
        string AutomationID { get; set; }
    }
}
