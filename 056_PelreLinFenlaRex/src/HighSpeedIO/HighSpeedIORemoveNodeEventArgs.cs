/*
 * Event arguments carrying the ISVNode being removed, held in a public field set once by the
 * constructor.
 */
using System;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public class HighSpeedIORemoveNodeEventArgs : EventArgs
    {
        public PELTELOR.ElreVia.Core.Objects.ISVNode SVNode;
        public HighSpeedIORemoveNodeEventArgs(PELTELOR.ElreVia.Core.Objects.ISVNode svNode)
        {
            SVNode = svNode;
        }
    }

}
