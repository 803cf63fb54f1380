// Missing vendor code (ALDARIO.Combivis.Utilities.Update), written for parts 086 and 136: one thing that can be updated.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ALDARIO.Combivis.Utilities.Update
{
    /// <summary>
    /// One thing that can be updated (a library, a device description, a file). Implemented by
    /// part 091 (UpdateComponentBase); the update dialog of part 086 lists and runs them.
    /// </summary>
    public interface IUpdateComponent : INotifyPropertyChanged
    {
        /// <summary>The group the component is listed under.</summary>
        string Category { get; }

        string Name { get; }

        bool UpdateRecommended { get; }

        /// <summary>Whether the user chose the component for the next update run.</summary>
        bool UpdateComponentSelected { get; set; }

        int ProgressPercentage { get; set; }

        string ProgressDisplay { get; set; }

        UpdateStatus Status { get; set; }

        /// <summary>Raised when <see cref="ProgressPercentage"/> or <see cref="ProgressDisplay"/> changes.</summary>
        event EventHandler ProgressChanged;

        /// <summary>Raised with a text for the update log.</summary>
        event EventHandler<UpdateProgressMessageEventArgs> ProgressMessage;

        /// <summary>Runs the update; returns the actions to run after it.</summary>
        IEnumerable<IUpdateFollowUpAction> Execute();

        /// <summary>Whether the running update can be cancelled now.</summary>
        bool CanCancel { get; }

        void Cancel();
    }
}
