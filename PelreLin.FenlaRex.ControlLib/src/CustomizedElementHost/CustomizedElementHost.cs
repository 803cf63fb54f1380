// Written for this build (the family's missing code, namespace PelreLin.FenlaRex.ControlLib.CustomizedElementHost): the
// host of a WPF view inside a WinForms page, as 034's system settings page disposes it; it follows the size of its
// parent (038's CoE host overrides how).
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace PelreLin.FenlaRex.ControlLib.CustomizedElementHost
{
    public class CustomizedElementHost : ElementHost
    {
        Control _parent;

        /// <summary>The element host that shows the view (this host itself).</summary>
        protected ElementHost elementHost
        {
            get { return this; }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (_parent != null)
                _parent.SizeChanged -= OnParentSizeChanged;
            _parent = Parent;
            if (_parent != null)
                _parent.SizeChanged += OnParentSizeChanged;
        }

        /// <summary>The parent changed its size: the host fills the parent.</summary>
        protected virtual void OnParentSizeChanged(object sender, EventArgs e)
        {
            var parentControl = sender as Control;
            if (parentControl != null)
                Size = parentControl.ClientSize;
        }
    }
}
