/*
 * Carries a single read-only UpsMode flag, set only through the constructor, as event data.
 */
using System;


namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    public class UpsMdoeChangedEventArgs : EventArgs
    {
        public bool UpsMode { get; }

        public UpsMdoeChangedEventArgs(bool upsMode)
        {
            UpsMode = upsMode;
        }
    }
}
