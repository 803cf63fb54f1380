// Missing vendor code (PelreLin.FenlaRex.ControlLib.Automation), written for this project: the UI automation
// peer that NumericUpDown creates. It uses this part's NumericUpDown, so it is compiled with the part.
using System.Windows.Automation.Peers;

namespace PelreLin.FenlaRex.ControlLib.Automation
{
    /// <summary>
    /// Shows a NumericUpDown to UI automation as a spinner.
    /// </summary>
    public class NumericUpDownAutomationPeer : FrameworkElementAutomationPeer
    {
        public NumericUpDownAutomationPeer(NumericUpDown owner) : base(owner)
        {
        }

        protected override string GetClassNameCore()
        {
            return nameof(NumericUpDown);
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Spinner;
        }
    }
}
