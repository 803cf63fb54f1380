// Written for this build: part of 001's own code that was not shipped (the set-alarm entry with any number of messages and latch variables).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>A set-alarm with its messages and latch variables by their numbers (from 1).</summary>
    public interface ISetAlarm2 : ISetAlarm
    {
        IDictionary<int, ITextRef> Messages { get; }

        IDictionary<int, string> LatchVars { get; }
    }
}
