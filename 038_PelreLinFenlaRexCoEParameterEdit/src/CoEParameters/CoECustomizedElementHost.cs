/*
 * Resizes this host to match its parent Windows Forms control whenever the parent's size changes.
 * It then passes that size on to the inner element host and, if the hosted child is a WPF
 * FrameworkElement, sets the child's height as well. A sender that is null or is not a Control is
 * ignored.
 */
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    using System;
    using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;

    public class CoECustomizedElementHost : CustomizedElementHost
    {
        protected override void OnParentSizeChanged(object sender, EventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            var parentControl = sender as System.Windows.Forms.Control;
            if (parentControl == null)
            {
                return;
            }
            this.Height = parentControl.Height;
            this.Width = parentControl.Width;
            this.elementHost.Height = this.Height;
            this.elementHost.Width = this.Width;
            var frameworkElement = this.Child as System.Windows.FrameworkElement;
            if (frameworkElement != null)
            {
                // Only the height is set on the WPF child; its width is not touched here.
                frameworkElement.Height = this.Height;
            }
            return;
        }
    }
}
