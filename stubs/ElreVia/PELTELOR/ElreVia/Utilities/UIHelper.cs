// Stand-in of the host (IDE core) type UIHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Helpers for the plug-ins' windows.</summary>
    public static class UIHelper
    {
        /// <summary>Moves the form (and shrinks it when it is larger) so that it lies on a screen.</summary>
        public static void AssureFormIsVisibleOnScreen(Form form)
        {
            if (form == null)
                throw new ArgumentNullException("form");
            Rectangle area = Screen.GetWorkingArea(form.Bounds);
            int nWidth = Math.Min(form.Width, area.Width);
            int nHeight = Math.Min(form.Height, area.Height);
            int x = Math.Max(area.Left, Math.Min(form.Left, area.Right - nWidth));
            int y = Math.Max(area.Top, Math.Min(form.Top, area.Bottom - nHeight));
            form.Bounds = new Rectangle(x, y, nWidth, nHeight);
        }

        /// <summary>The control with the keyboard focus, or the first of its parents, that is a T; null when none is.</summary>
        public static T GetFirstFocusedUiElement<T>() where T : class
        {
            for (Control control = FocusedControl(); control != null; control = control.Parent)
            {
                T element = control as T;
                if (element != null)
                    return element;
            }
            return null;
        }

        /// <summary>The focused control of the open forms (the active form's active control when none reports the focus).</summary>
        static Control FocusedControl()
        {
            foreach (Form form in Application.OpenForms)
            {
                Control focused = FindFocused(form);
                if (focused != null)
                    return focused;
            }
            Control control = Form.ActiveForm;
            while (control is ContainerControl && ((ContainerControl)control).ActiveControl != null)
                control = ((ContainerControl)control).ActiveControl;
            return control;
        }

        static Control FindFocused(Control control)
        {
            if (control.Focused)
                return control;
            if (!control.ContainsFocus)
                return null;
            foreach (Control child in control.Controls)
            {
                Control focused = FindFocused(child);
                if (focused != null)
                    return focused;
            }
            return null;
        }
    }
}
