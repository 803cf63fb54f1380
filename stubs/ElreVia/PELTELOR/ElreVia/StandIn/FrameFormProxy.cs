// Stand-in of the host (IDE core) type FrameFormProxy: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>What the component model injects for InjectFrameForm: the main window of the running program.</summary>
    internal class FrameFormProxy : IWinFormWrapperProxy
    {
        /// <summary>The main window, or null without one (no frame yet, closed, or the program runs without UI).</summary>
        public IWinFormWrapper FrameForm
        {
            get
            {
                Form form = SystemInstances.FrameForm;
                return form == null || form.IsDisposed ? null : new FormWrapper(form);
            }
        }

        class FormWrapper : IWinFormWrapper
        {
            readonly Form _form;

            public FormWrapper(Form form)
            {
                _form = form;
            }

            public IntPtr Handle
            {
                get { return _form.Handle; }
            }

            public bool InvokeRequired
            {
                get { return _form.InvokeRequired; }
            }

            public Cursor Cursor
            {
                get { return _form.Cursor; }
                set { _form.Cursor = value; }
            }

            public object Invoke(Delegate method, params object[] args)
            {
                return _form.Invoke(method, args);
            }
        }
    }
}
