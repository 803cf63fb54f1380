// Missing vendor code (CodeBaseUI.Controls), written for this build from its callers (014's mapping-variable control handler);
// not the vendor's own file. Compiled into 014_CodeBaseUI.
using System;
using System.Windows.Forms;

namespace CodeBaseUI.Controls
{
    /// <summary>A one-line box for the variable a mapping names; <see cref="ValueChanged"/> is raised when its text changes.</summary>
    public class SingleLineMappingVariableControl : TextBox
    {
        public SingleLineMappingVariableControl()
        {
            Multiline = false;
        }

        public event EventHandler ValueChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
