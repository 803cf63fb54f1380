/*
 * Gives a modal window F1 help: pressing F1 opens context-sensitive help for this window when the
 * help service reports some, and otherwise opens the help homepage. The constructor installs a
 * keyboard hook on the current thread whose callback returns 0 for every call. The Unloaded
 * handler later removes that hook using the stored hook id. Entering the window with the mouse
 * takes keyboard focus, so key presses reach this window's PreviewKeyDown handler.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.FenlaRex.ControlLib
{
    public abstract class AssociatedHelpWindow : ModalWpfWindow
    {
        protected int _hookId;
        /// <summary>
        /// Kept in a field so the delegate handed to native code stays reachable while the hook is
        /// installed.
        /// </summary>
        private HookProc _hookProc;
        private static readonly int WH_KEYBOARD = 2;
        public AssociatedHelpWindow()
        {
            Focusable = true;
            _hookProc = (int code, IntPtr wparam, IntPtr lparam) => 0;
            _hookId = SetWindowsHookEx(WH_KEYBOARD, _hookProc, IntPtr.Zero, AppDomain.GetCurrentThreadId());

            MouseEnter += OnMouseEnter;
            PreviewKeyDown += OnPreviewKeyDown;
            Unloaded += OnUnloaded;
        }
        protected virtual void OnMouseEnter(object sender, MouseEventArgs e)
        {
            Focus();
            e.Handled = true;
        }

        protected virtual void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                try
                {
                    // OnlineHelpService is dynamic, so these calls are bound at run time. Any
                    // exception is swallowed, and the key is then left unhandled because Handled
                    // is set only after a help call succeeds.
                    if (OnlineHelpService.HasContextSensitiveHelp(this, false))
                        OnlineHelpService.ShowContextSensitiveHelp(this);
                    else
                        OnlineHelpService.ShowHomepage();
                
                e.Handled = true;
                }
                catch
                {

                }
            }
        }
        protected abstract dynamic OnlineHelpService { get; }


        protected virtual void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnhookWindowsHookEx(_hookId);
        }

        private delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern bool UnhookWindowsHookEx(int idHook);
    }
}
