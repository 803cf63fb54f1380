// Stand-in of the host (IDE core) type OnlineUIManager of the online commands: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.OnlineCommands
{
    /// <summary>
    /// Follows the logins of the online manager for the editors: after an application logs out, the editors docked in the
    /// main window that show it online show their object offline again.
    /// </summary>
    [TypeGuid("{8B1E5D26-3C47-4A90-9F6B-D20E7C4A1F38}")]
    [SystemInterface("PELTELOR.ElreVia.OnlineCommands.OnlineUIManager")]
    public class OnlineUIManager : ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            SystemInstances.OnlineMgr.AfterApplicationLogout += OnAfterApplicationLogout;
        }

        void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            IFrame frame = SystemInstances.EngineOrNull?.Frame;
            if (frame == null)
                return;
            foreach (IEditorView view in frame.GetEditorViews())
            {
                var hasOnlineMode = view as IHasOnlineMode;
                if (hasOnlineMode == null || hasOnlineMode.OnlineState.OnlineApplication != e.GuidObject)
                    continue;
                if ((frame as IFrame11)?.GetFloatingRectangle(view, true) is System.Drawing.Rectangle floating && floating != System.Drawing.Rectangle.Empty)
                    continue;
                OnlineState state = hasOnlineMode.OnlineState;
                state.OnlineApplication = Guid.Empty;
                hasOnlineMode.OnlineState = state;
            }
        }
    }
}
