// The safety online plug-in's own code that was not shipped with the part, written for this build.
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SafetyOnline.SK1.Internal
{
    /// <summary>The questions the plug-in asks the user at login; each gives true when the user answers yes.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static class InternalDialogHelper
    {
        /// <summary>No safety application is on the device: log in and download the project's?</summary>
        internal static bool PromptLogIntoNew(string stNodeName)
        {
            return AskYesNo(ResourcesSK1.PromptLogIntoNew, stNodeName);
        }

        /// <summary>Another safety application is on the device: log in and replace it?</summary>
        internal static bool PromptLogIntoOther(string stNodeName)
        {
            return AskYesNo(ResourcesSK1.PromptLogIntoOther, stNodeName);
        }

        /// <summary>The device holds a changed version of the project's application: log in and download it?</summary>
        internal static bool PromptLogIntoModifed(string stNodeName)
        {
            return AskYesNo(ResourcesSK1.PromptLogIntoModified, stNodeName);
        }

        static bool AskYesNo(string stFormat, string stNodeName)
        {
            return PromptResult.Yes == SystemInstances.MessageService.Prompt(String.Format(stFormat, stNodeName), PromptChoice.YesNo, PromptResult.No);
        }
    }
}
