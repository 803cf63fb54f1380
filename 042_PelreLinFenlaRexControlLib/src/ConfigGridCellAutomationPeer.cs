/*
 * Gives UI Automation a view of a ConfigGridCell whose children are new peers for the cell's text
 * box and combo box, rebuilt on every children query.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;

namespace PelreLin.FenlaRex.ControlLib
{
    internal class ConfigGridCellAutomationPeer : AutomationPeerBase
    {
        public ConfigGridCellAutomationPeer(ConfigGridCell owner) : base(owner)
        {
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            List<AutomationPeer> children = new List<AutomationPeer>();
            // Any other owner gets an empty child list.
            if (!(this.Owner is ConfigGridCell configGridCell))
                return children;
            children.Add(new TextBoxAutomationPeer(configGridCell.TextboxControl));
            children.Add(new ComboBoxAutomationPeer(configGridCell.ComboBoxControl));
            return children;
        }
    }
}
