// Missing vendor code (ALDARIO.Combivis.Utilities.Update), written for parts 086 and 136: an action after an update.
using System;
using System.Collections.Generic;

namespace ALDARIO.Combivis.Utilities.Update
{
    /// <summary>
    /// An action to run after updates (restart, reload the parameters, ...). An action may
    /// include others (a restart includes terminating): those then need not run.
    /// </summary>
    public interface IUpdateFollowUpAction
    {
        /// <summary>The type guid of the action.</summary>
        Guid ID { get; }

        /// <summary>The ids of the actions that this action includes.</summary>
        IEnumerable<Guid> GetIncludingFollowUpActions();

        /// <summary>Runs the action; true when it was done.</summary>
        bool Execute();
    }
}
