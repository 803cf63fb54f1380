// Missing code of part 070 (PelreLin.FenlaRex.UserManagement.Addon), written for this build and compiled into 070:
// its access to the host's services, with only the members its code uses.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.UserManagement.Addon
{
    internal static class APEnvironment
    {
        public static AddonLogWrapper LogWrapper { get; } = new AddonLogWrapper();

        public static AddonMessageService MessageService { get; } = new AddonMessageService();

        /// <summary>The host's online help service, or null when the host has none (the stand-in has none).</summary>
        public static object OnlineHelpService => ComponentManager.Singleton.InstanceFactory.TryGetSystemInstance("PELTELOR.ElreVia.Core.IOnlineHelpService");
    }

    /// <summary>Writes the add-on's log entries through the family's log service.</summary>
    internal class AddonLogWrapper
    {
        public void Error(string memberName, object message)
        {
            LogService.Error(memberName, message);
        }
    }

    /// <summary>Shows the add-on's messages through the host's message service.</summary>
    internal class AddonMessageService
    {
        public void Prompt(string message)
        {
            SystemInstances.Engine.MessageService.Prompt(message, PromptChoice.OK, PromptResult.OK);
        }
    }
}
