// Missing vendor code (ALDARIO.Combivis.Utilities.Update), written for parts 086 and 136: the update manager.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Utilities.Update
{
    /// <summary>
    /// Collects the available updates from every update component provider. A system instance
    /// (part 086, UpdateManager), reached through UpdateUtilities.UpdateManager (part 136); it
    /// starts the automatic update check once all system instances are available.
    /// </summary>
    public interface IUpdateManager : ISystemInstanceRequiresInitialization, INotifyPropertyChanged
    {
        /// <summary>Collects the updates now (the user asked for it).</summary>
        void StartManualUpdateCheck();

        /// <summary>True while the updates are being collected.</summary>
        bool CollectingUpdates { get; }

        /// <summary>The update components found by the last check.</summary>
        List<IUpdateComponent> UpdateComponents { get; }

        /// <summary>The errors met by the last check.</summary>
        List<Exception> UpdateDetectionExceptions { get; }
    }
}
