// Stand-in of the host (IDE core) type DeviceConverterNotificationEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A notification of a converter about the file it imports.</summary>
    public class DeviceConverterNotificationEventArgs : EventArgs
    {
        public DeviceConverterNotificationEventArgs(string stFileName, string stMessage)
        {
            FileName = stFileName;
            Message = stMessage;
        }

        public string FileName { get; }

        public string Message { get; }
    }
}
