// Stand-in of the host (IDE core) type DialogHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Common
{
    /// <summary>Keeps a dialog's size (and position) under an id for the session. (Members are added as parts need them.)</summary>
    public static class DialogHelper
    {
        static readonly Dictionary<Guid, Rectangle> s_states = new Dictionary<Guid, Rectangle>();

        public static void StoreState(Form form, Guid dialogId)
        {
            lock (s_states)
                s_states[dialogId] = form.Bounds;
        }

        public static void RestoreState(Form form, Guid dialogId)
        {
            Rectangle bounds;
            lock (s_states)
                if (!s_states.TryGetValue(dialogId, out bounds))
                    return;
            form.Size = bounds.Size;
        }

        public static void RestoreStateWithPosition(Form form, Guid dialogId)
        {
            Rectangle bounds;
            lock (s_states)
                if (!s_states.TryGetValue(dialogId, out bounds))
                    return;
            form.StartPosition = FormStartPosition.Manual;
            form.Bounds = bounds;
        }
    }
}
