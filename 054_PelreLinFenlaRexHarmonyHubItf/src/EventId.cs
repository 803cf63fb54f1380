using System;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    /// <summary>
    /// Each event is its own bit, so values can be combined; new events must take the next free
    /// shift.
    /// </summary>
    [Flags]
    public enum EventId : long
    {
        None                        = 0,
        AllSystemInstancesAvailable = 1L << 0,
        BeforeCompile               = 1L << 1,
        AfterCompile                = 1L << 2,
        UIReady                     = 1L << 3,
        ViewOpened                  = 1L << 4,
        // The event 029's patcher waits for (added for this build): all system instances are created and initialized.
        AllSystemInstancesCreatedAndReady = 1L << 5,
        // The event 077's patcher waits for (added for this build): the main window has loaded (the hub raises it with UIReady).
        OnLoadComplete              = 1L << 6
    }
}
