/*
 * Event data carrying an IHighSpeedIOConfig, set only by the constructor and read-only to callers.
 */
using System;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public class ReloadEventArgs : EventArgs
    {
        public ReloadEventArgs(IHighSpeedIOConfig hsioConfig)
        {
            HsioConfig = hsioConfig;
        }

        public IHighSpeedIOConfig HsioConfig { get; private set; }
    }
}
