/*
 * Message severity levels, each paired with a resource key from Resources for its localized
 * description.
 */
using PelreLin.FenlaRex.ControlLib;
using System;

namespace PelreLin.FenlaRex.StartupCommand.Service
{
    /// <summary>
    /// Power-of-two values let levels combine, e.g. Error | Warning equals 6.
    /// </summary>
    [Flags]
    public enum Severity
    {
        [LocalizedDescriptionAttribute("MESSAGE_SEVERITY_NONE", typeof(PelreLin.FenlaRex.StartupCommand.Resource.Resources))]
        None = 0,

        [LocalizedDescriptionAttribute("MESSAGE_SEVERITY_FATAL_ERROR", typeof(PelreLin.FenlaRex.StartupCommand.Resource.Resources))]
        FatalError = 1,

        [LocalizedDescriptionAttribute("MESSAGE_SEVERITY_ERROR", typeof(PelreLin.FenlaRex.StartupCommand.Resource.Resources))]
        Error = 2,

        [LocalizedDescriptionAttribute("MESSAGE_SEVERITY_WARNING", typeof(PelreLin.FenlaRex.StartupCommand.Resource.Resources))]
        Warning = 4,

        [LocalizedDescriptionAttribute("MESSAGE_SEVERITY_INFORMATION", typeof(PelreLin.FenlaRex.StartupCommand.Resource.Resources))]
        Information = 8
    }
}
