/*
 * Exposes a status indicator's visual parts to UI Automation as at most two child peers: one for
 * the first Ellipse and one for the first TextBlock found in the owner's visual tree, in that
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace PelreLin.FenlaRex.ControlLib
{
    public class StatusIndicatorAutomationPeer : AutomationPeerBase
    {
        public StatusIndicatorAutomationPeer(FrameworkElement owner):base(owner)
        {

        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            // New peers are built on every call; a missing ellipse or text block is simply left
            // out, so the list can be empty.
            var children = new List<AutomationPeer>();
            var ellispeImg = this.SearchVisualTreeOfType<Ellipse>(this.Owner).FirstOrDefault();
            if (ellispeImg != null)
            {
                AutomationPeer peer = new FrameworkElementAutomationPeer(ellispeImg);
                children.Add(peer);
            }

            var txtBlockInfo = this.SearchVisualTreeOfType<TextBlock>(this.Owner).FirstOrDefault();
            if (txtBlockInfo != null)
            {
                AutomationPeer peer = new FrameworkElementAutomationPeer(txtBlockInfo);
                children.Add(peer);
            }
            return children;
        }
    }
}
