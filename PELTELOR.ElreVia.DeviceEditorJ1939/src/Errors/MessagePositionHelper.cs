// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (the editor position of a fault).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    /// <summary>
    /// The position of a fault in the J1939 editor: the page (its selection identifier, transmitted 1 / received 2) in the
    /// upper 32 bits, the page's position of the group and signal (see <c>SignalEditorPage.EncodePosition</c>) in the lower.
    /// </summary>
    internal static class MessagePositionHelper
    {
        public static long EncodePgSignalPosition(List<ConfigParameterGroup> pgList, ConfigParameterGroup pg, ConfigSignal signal)
        {
            long page = pg != null && !pg.IsTxPg ? 2 : 1;
            return (page << 32) | SignalEditorPage.EncodePosition(pgList, pg, signal);
        }
    }
}
