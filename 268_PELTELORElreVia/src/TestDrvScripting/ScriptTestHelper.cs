/*
 * Script code can pass delegates here to get back new delegates of the same .NET type, including
 * the view event handler types. Each wrap overload returns a lambda that forwards its arguments to
 * the given delegate, and the compiler picks the overload by the delegate type passed in.
 */
using PELTELOR.ElreVia.Core.Views;
using System;

namespace PELTELOR.ElreVia.TestDrvScripting
{
    public class ScriptTestHelper
    {
        #region IronPython Eventhanlder Helper

        public Action<T> wrap<T>(Action<T> pythonAction)
        {
            // The wrapper is a new delegate instance, distinct from the one passed in. A null
            // argument is not rejected here; it throws NullReferenceException only when the
            // wrapper is invoked.
            return (T i) => pythonAction(i);
        }

        public Action wrap(Action pythonAction)
        {
            return () => pythonAction();
        }

        public Action<T1,T2> wrap<T1,T2>(Action<T1,T2> pythonAction)
        {
            return (T1 a, T2 b) => pythonAction(a, b);
        }

        public EventHandler wrap(EventHandler pythonHandler)
        {
            return (object sender, EventArgs e) => pythonHandler(sender, e);
        }

        /// <summary>
        /// The constraint lets this overload apply only to EventHandler&lt;T&gt; with an
        /// EventArgs-derived argument type, so it is not confused with
        /// wrap&lt;T&gt;(Action&lt;T&gt;).
        /// </summary>
        public EventHandler<T> wrap<T>(EventHandler<T> pythonHandler) where T : EventArgs
        {
            return (object sender, T e) => pythonHandler(sender, e);
        }

        public ViewCancelEventHandler wrap(ViewCancelEventHandler pythonHandler)
        {
            return (object sender, ViewCancelEventArgs e) => pythonHandler(sender, e);
        }

        public ViewEventHandler wrap(ViewEventHandler pythonHandler)
        {
            return (object sender, ViewEventArgs e) => pythonHandler(sender, e);
        }

        public ModalViewCancelEventHandler wrap(ModalViewCancelEventHandler pythonHandler)
        {
            return (object sender, ModalViewCancelEventArgs e) => pythonHandler(sender, e);
        }

        #endregion
    }
}
