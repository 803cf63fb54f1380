/*
 * Keeps the most recently activated window of this type in the static Current and sets it to null
 * whenever any such window closes, even one that is not current.
 */
using System;
using System.Windows;

namespace PelreLin.FenlaRex.ControlLib
{
    public class ModalWpfWindow : Window
    {
        public static Window Current { get; set; }
        protected override void OnActivated(EventArgs e)
        {
            Current = this;
            base.OnActivated(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            Current = null;
            base.OnClosed(e);
        }
    }
}
