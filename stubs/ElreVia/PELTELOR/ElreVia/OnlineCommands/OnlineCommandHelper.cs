// Stand-in of the host (IDE core) type OnlineCommandHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineCommands
{
    /// <summary>What the online commands (login, download) do with an application.</summary>
    public static class OnlineCommandHelper
    {
        /// <summary>Whether the application's code is up to date (as the language model says), and whether an online change is possible.</summary>
        public static bool IsUpToDate(Guid appObjectGuid, out bool bOnlineChangePossible)
        {
            ILanguageModelManager languageModel = SystemInstances.LanguageModelMgr;
            bOnlineChangePossible = false;
            return languageModel != null && languageModel.IsUpToDate(appObjectGuid, out bOnlineChangePossible);
        }

        /// <summary>
        /// Logs in to the application (its online application, which the controller connection gives): when its code is not up to
        /// date it is generated first, and a failure throws with the text of <see cref="Strings"/>. Whether the application is
        /// logged in; false when it has no online application.
        /// </summary>
        public static bool LoginWithParameters(Guid appObjectGuid)
        {
            IOnlineApplication application = SystemInstances.OnlineMgr.GetApplication(appObjectGuid);
            if (application == null)
                return false;
            if (!IsUpToDate(appObjectGuid, out bool bOnlineChangePossible) && !SystemInstances.LanguageModelMgr.Compile(appObjectGuid))
                throw new GenerateCodeFailedException(SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "GenerateCodeFailed"));
            return application.IsLoggedIn;
        }
    }
}
