// Written for this build: part of 001's own code that was not shipped (the alarm extension declaration of a module).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>What the alarm generator reads from a module's declaration (its alg.Alarm section): the alarms.</summary>
    public interface IAlarmExtensionDecl : IExtensionDecl
    {
        IList<ISetAlarm> SetAlarms { get; }
    }
}
