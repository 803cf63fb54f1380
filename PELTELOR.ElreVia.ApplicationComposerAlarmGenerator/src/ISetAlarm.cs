// Written for this build: part of 001's own code that was not shipped (the set-alarm entry of an alarm declaration).
using System;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>
    /// An alarm a module declares (SEC SetAlarm of its alg.Alarm section); in a generation run a copy per module instance
    /// with the instance's paths and a number as its id.
    /// </summary>
    public interface ISetAlarm
    {
        /// <summary>The id: the target of the SetAlarm section as declared; the alarm's number in a run.</summary>
        string AlarmID { get; set; }

        /// <summary>The alarm class (its name, or library namespace and name).</summary>
        string Class { get; }

        /// <summary>The project of the module's declaration (where the class and the texts are looked up).</summary>
        int ModuleProjectHandle { get; }

        /// <summary>The message (message 1).</summary>
        ITextRef Message { get; }

        string LatchVar1 { get; set; }

        string LatchVar2 { get; set; }

        string Deactivation { get; set; }

        string PendingTime { get; }

        /// <summary>The id of the alarm (of this module or one above) this alarm gives way to; null when none.</summary>
        string HigherPrioAlarmID { get; set; }

        /// <summary>The application generated into (set in a run).</summary>
        Guid AppGuid { get; set; }

        /// <summary>The module instance the alarm is of (set in a run).</summary>
        Guid ModuleInstanceGuid { get; set; }

        EModuleAlarmCallFlags ModuleCallFlags { get; }
    }
}
