/*
 * Defines the sign-in command, which asks UserManagementModel to start a login; the model does
 * nothing when no logon add-on was imported.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;

using PelreLin.FenlaRex.UserManagement.Itf;

using PelreLin.FenlaRex.AddonManagement.Resources;
using PelreLin.FenlaRex.AddonManagement.UserManagerAddon;

namespace PelreLin.FenlaRex.AddonManagement.UserManagerAddon
{
    [TypeGuid("{0285A102-77A4-40EC-9FA1-E2D34B1FF83C}")]
    class UserSigninCommand : IStandardCommand
    {
        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public void ExecuteBatch(string[] arguments)
        {
            UserManagementModel.Instance.Login();
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Shown only while no user is logged in and the last reported server status is
            // Connected. The model updates ServerStatus from the add-on's connection events, so a
            // logged-out user with any other status does not see this command.
            return !UserManagementModel.Instance.IsLogin
                && UserManagementModel.Instance.ServerStatus == ServerStatus.Connected;
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string[] BatchCommand => new string[0];

        public Guid Category => Guid.Empty;

        public string Name => Resource.ACCOUNT_LOGIN_COMMAND_NAME;

        public string Description => Resource.ACCOUNT_LOGIN_COMMAND_NAME;

        public string ToolTipText => Resource.ACCOUNT_LOGIN_COMMAND_TOOLTIP;

        /// <summary>
        /// Disabled while IsLogining is true. The model sets that flag when Login starts and clears
        /// it on a login state change or a login failure, so a second login cannot start in
        /// between.
        /// </summary>
        public bool Enabled => !UserManagementModel.Instance.IsLogining;
        
        public Icon LargeIcon => SmallIcon;

        private Icon _smallIcon = null;
        public Icon SmallIcon => _smallIcon ?? (_smallIcon = Resource.signin);
    }
}
