// Stand-in of the host (IDE core) type MenuCommand: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Controls.Menus
{
    /// <summary>An entry of a popup menu: its text, whether it can be chosen, and what choosing it does.</summary>
    public class MenuCommand
    {
        public MenuCommand(string stText, EventHandler clickHandler)
        {
            Text = stText;
            Click = clickHandler;
            Enabled = true;
        }

        public string Text { get; }

        public bool Enabled { get; set; }

        internal EventHandler Click { get; }
    }
}
