/*
 * Carries a node list for a device-update event; the list is stored as given, without copying or
 * checks.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Core.Interface
{
    public class DeviceBeforeUpdatingEventArgs : EventArgs
    {
        public IList<IPSNode> Nodes { get; private set; }

        public DeviceBeforeUpdatingEventArgs(IList<IPSNode> nodes)
        {
            this.Nodes = nodes;
        }
    }
}
