/*
 * Exposes a ConfigGrid to UI Automation as three children: its inner data grid, then its vertical
 * and horizontal scroll bars, which are found once by automation name and reused.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.ControlLib
{
    // Class partially implements AutomationPeer for ConfigGrid
    public class ConfigGridAutomationPeer : AutomationPeerBase
    {
        public ConfigGridAutomationPeer(FrameworkElement owner) : base(owner)
        {
        }

        /// <summary>
        /// Cached on the first GetChildrenCore call so later calls skip the visual tree search.
        /// </summary>
        private FrameworkElementAutomationPeer verScrollBarPeer = null;
        private FrameworkElementAutomationPeer horScrollBarPeer = null;

        protected override List<AutomationPeer> GetChildrenCore()
        {
            // A new data grid peer is built on every call, unlike the cached scroll bar peers.
            List<AutomationPeer> children = new List<AutomationPeer> {
               new DataGridAutomationPeer((Owner as ConfigGrid).dg) };


            if (verScrollBarPeer == null)
            {
                DependencyObject verScrollBar = SearchVisualTreeByAutomationName(Owner, "GridVerticalScrollBar");
                verScrollBarPeer = new FrameworkElementAutomationPeer(verScrollBar as FrameworkElement);
            }
            children.Add(verScrollBarPeer);

            if (horScrollBarPeer == null)
            {
                DependencyObject horScrollBar = SearchVisualTreeByAutomationName(Owner, "GridHorizontalScrollBar");
                horScrollBarPeer = new FrameworkElementAutomationPeer(horScrollBar as FrameworkElement);
            }
            children.Add(horScrollBarPeer);

            // Children always come in this order: data grid, vertical, horizontal.
            return children;
        }
    }
}
