using System;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    /// <summary>
    /// Carries the project tree node to be removed.
    /// </summary>
    public class HighSpeedIORemoveNodeEventArgs : EventArgs
    {
        public _3S.ElreVia.Core.Objects.ISVNode SVNode;
        public HighSpeedIORemoveNodeEventArgs(_3S.ElreVia.Core.Objects.ISVNode svNode)
        {
            SVNode = svNode;
        }
    }

}
