// Stand-in of the host (IDE core) type FileDialogHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Common
{
    /// <summary>
    /// Keeps, per state guid, where a file dialog was left (folder, file name, filter index), so that the next dialog of that
    /// guid opens there. The stand-in keeps the states for this run only.
    /// </summary>
    public static class FileDialogHelper
    {
        static readonly Dictionary<Guid, Tuple<string, string, int>> s_states = new Dictionary<Guid, Tuple<string, string, int>>();

        public static void RestoreState(FileDialog dialog, Guid stateGuid)
        {
            Tuple<string, string, int> state;
            lock (s_states)
            {
                if (!s_states.TryGetValue(stateGuid, out state))
                    return;
            }
            dialog.InitialDirectory = state.Item1;
            dialog.FileName = state.Item2;
            dialog.FilterIndex = state.Item3;
        }

        public static void StoreState(FileDialog dialog, Guid stateGuid)
        {
            var state = Tuple.Create(Path.GetDirectoryName(dialog.FileName), Path.GetFileName(dialog.FileName), dialog.FilterIndex);
            lock (s_states)
                s_states[stateGuid] = state;
        }
    }
}
