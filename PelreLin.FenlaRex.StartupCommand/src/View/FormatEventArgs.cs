// Written for this build: the result of formatting a removable disk (not shipped).
using System;

namespace PelreLin.FenlaRex.StartupCommand.View
{
    public class FormatEventArgs : EventArgs
    {
        public FormatEventArgs(bool formatRes) { FormatRes = formatRes; }

        /// <summary>Whether the disk was formatted.</summary>
        public bool FormatRes { get; }
    }
}
