// Written for this build: part of 001's own code that was not shipped (the embedded alarm visualization of an alarm declaration).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>
    /// An alarm table (or banner) a module declares (SEC EmbeddedAlarmVisu of its alg.Alarm section) to be embedded in place
    /// of a placeholder element of its instances' page visualization.
    /// </summary>
    public interface IEmbeddedAlarmVisu
    {
        string Placeholder { get; }

        string VisuTemplatePath { get; }

        IInstanceAccess AcknowledgeVar { get; }

        IInstanceAccess AcknowledgeVisible { get; }

        IInstanceAccess ShowHistory { get; }

        bool CreateAlarmBanner { get; }

        EFilterCriteria FilterCriteria { get; }

        IPriorityRange PriorityRange { get; }

        IList<string> FilterAlarmClasses { get; }

        /// <summary>The application generated into (set in a run).</summary>
        Guid AppGuid { get; set; }

        /// <summary>The instance whose page visualization gets the alarm visualization (set in a run).</summary>
        IModuleInstance ModuleInstance { get; set; }
    }
}
