/*
 * Before OnlineUIManager handles an application logout, sets OnlineApplication to Guid.Empty on
 * each floating editor view that implements IHasOnlineMode. Views whose IHasOnlineMode2.NotifyOnly
 * returns true are skipped, and nothing is done when the engine has no frame. The original handler
 * always runs afterwards.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.OnlineUI;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
    [DiaAutoHarmonyPatch("{FFF17872-C058-4BEA-B498-91406D1C57D6}", "PELTELOR.ElreVia.OnlineCommands.OnlineUIManager", "OnAfterApplicationLogout")]
    internal static class OnlineUIManagerLogoutPatch
    {
        static bool Prefix()
        {
            if (APEnvironment.Engine.Frame == null)
                return true;

            foreach (var view in APEnvironment.Engine.Frame.GetEditorViews())
            {
                if (view is IHasOnlineMode hasOnlineMode)
                {
                    if (view is IHasOnlineMode2 hasOnlineMode2 && hasOnlineMode2.NotifyOnly())
                        continue;

                    if (Utilities.IsFloatingView(view))
                    {
                        // The state is read, changed and assigned back, so the view receives the
                        // cleared application through its OnlineState setter.
                        var onlineState = hasOnlineMode.OnlineState;
                        onlineState.OnlineApplication = Guid.Empty;
                        hasOnlineMode.OnlineState = onlineState;
                    }
                }
            }
            return true;
        }
    }
}
