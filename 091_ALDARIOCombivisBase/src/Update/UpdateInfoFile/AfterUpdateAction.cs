/*
 * Combinable bit flags backed by uint; for example, RESTART_APP | RELOAD_PARAMETERDESCRIPTION
 * equals 5.
 */
using System;

namespace ALDARIO.Combivis.Base.Update.UpdateInfoFile
{
    [Flags]
    public enum AfterUpdateAction : uint
    {
        RESTART_APP = 1,
        NONE = 2,
        RELOAD_PARAMETERDESCRIPTION = 4,
        SHUTDOWN_APP = 8,
        RESTART_SYSTEM = 16
    }
}
