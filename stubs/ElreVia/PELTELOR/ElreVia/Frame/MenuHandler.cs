// Stand-in of the host (IDE core) type MenuHandler: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Frame
{
    /// <summary>Fills the main window's menu bar; a rebuild replaces every item of the bar.</summary>
    public class MenuHandler
    {
        readonly MenuStrip _menuBar;
        readonly Action<MenuStrip> _fill;

        public MenuHandler(MenuStrip menuBar, Action<MenuStrip> fill)
        {
            _menuBar = menuBar;
            _fill = fill;
        }

        /// <summary>Drops the items of the menu bar and fills it again.</summary>
        public void Rebuild()
        {
            _menuBar.Items.Clear();
            _fill(_menuBar);
        }
    }
}
