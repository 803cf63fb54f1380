namespace PelreLin.FenlaRex.StartupCommand
{
    using System.Linq;
    using System.Windows.Automation.Peers;
    using PelreLin.FenlaRex.ControlLib;

    /// <summary>
    /// Combo box for downloading startup CMD Rule.
    /// </summary>
    internal class ButtonComboBox : System.Windows.Controls.ComboBox
    {
        /// <summary>
        /// Create an Automation Peer for ButtonComboBox
        /// </summary>
        /// <returns>A ButtonComboBoxAutomationPeer.</returns>
        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            // A custom peer is returned so that UI automation sees the button and the drop-down
            // toggle inside the combo box template.
            return new ButtonComboBoxAutomationPeer(this);
        }
    }

    /// <summary>
    /// Automation Peer for ButtonComboBox.
    /// </summary>
    internal class ButtonComboBoxAutomationPeer : AutomationPeerBase
    {
        /// <summary>
        /// Initializes a new instance of the ButtonComboBoxAutomationPeer class.
        /// </summary>
        /// <param name="owner">Defined ComboBox.</param>
        public ButtonComboBoxAutomationPeer(ButtonComboBox owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Get all the child Automation Peer for ButtonComboBox
        /// </summary>
        /// <returns>List of children Automation Peers.</returns>
        protected override System.Collections.Generic.List<System.Windows.Automation.Peers.AutomationPeer> GetChildrenCore()
        {
            // Children are collected fresh on every call, so the list follows whatever template is
            // currently applied.
            System.Collections.Generic.List<System.Windows.Automation.Peers.AutomationPeer> list
                = new System.Collections.Generic.List<System.Windows.Automation.Peers.AutomationPeer>();

            // Get Button.
            System.Windows.Controls.Button button = this.SearchVisualTreeOfType<System.Windows.Controls.Button>(this.Owner).FirstOrDefault();
            // Only the first Button found in the visual tree is exposed, and it is skipped when
            // the template does not contain one.
            if (button != null)
            {
                System.Windows.Automation.Peers.FrameworkElementAutomationPeer elementPeer
                    = new System.Windows.Automation.Peers.FrameworkElementAutomationPeer(button);
                list.Add(elementPeer);
            }

            // Get ToggleButton.
            System.Windows.Controls.Primitives.ToggleButton toggleButton = this.SearchVisualTreeOfType<System.Windows.Controls.Primitives.ToggleButton>(this.Owner).FirstOrDefault();
            // Only the first ToggleButton is exposed; when the template lacks one, the returned
            // list holds at most the button and may be empty.
            if (toggleButton != null)
            {
                System.Windows.Automation.Peers.FrameworkElementAutomationPeer togglePeer
                    = new System.Windows.Automation.Peers.FrameworkElementAutomationPeer(toggleButton);
                list.Add(togglePeer);
            }

            return list;
        }
    }
}
