// The safety online plug-in's own code that was not shipped with the part, written for this build.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    /// <summary>The plug-in's online controller: the dialog confirmations the user gave, per device object.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static class SosOnlineController
    {
        static readonly Dictionary<Guid, HashSet<int>> s_dictDialogConfirmations = new Dictionary<Guid, HashSet<int>>();

        /// <summary>Records that the user confirmed the dialog with this id for the device object.</summary>
        internal static void AddDialogConfirmation(Guid guidDeviceObject, int iDialogId)
        {
            HashSet<int> confirmations;
            if (false == s_dictDialogConfirmations.TryGetValue(guidDeviceObject, out confirmations))
            {
                confirmations = new HashSet<int>();
                s_dictDialogConfirmations.Add(guidDeviceObject, confirmations);
            }
            confirmations.Add(iDialogId);
        }

        /// <summary>Takes back the confirmation of the dialog with this id for the device object.</summary>
        internal static void RemoveDialogConfirmation(Guid guidDeviceObject, int iDialogId)
        {
            HashSet<int> confirmations;
            if (s_dictDialogConfirmations.TryGetValue(guidDeviceObject, out confirmations))
            {
                confirmations.Remove(iDialogId);
            }
        }
    }
}
