// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;

namespace OEMFDTContainer.Runtime
{
    /// <summary>Progress of a catalogue update: which step, how far (percent), a text, and whether to show it.</summary>
    public class ProgressEventArgs : EventArgs
    {
        public enum ProgressType
        {
            /// <summary>The installed DTMs are looked for.</summary>
            Script,
            /// <summary>The catalogue is filled.</summary>
            TypeUpdating
        }

        public ProgressEventArgs(ProgressType type, int nProgress, string message, bool bShow)
        {
            ProgressingType = type;
            Progress = nProgress;
            Message = message;
            Show = bShow;
        }

        public ProgressType ProgressingType { get; private set; }

        public int Progress { get; private set; }

        public string Message { get; private set; }

        public bool Show { get; private set; }
    }
}
