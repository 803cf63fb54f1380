/*
 * Defines a user-management command that starts product rating through
 * UserManagementModel.RateProductAsync, which shows an error message box when rating reports
 * failure. It is grouped under UserManageCommandCategory, has no batch words, and appears in menus
 * but not in context menus.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

using PelreLin.FenlaRex.AddonManagement.Resources;

namespace PelreLin.FenlaRex.AddonManagement.UserManagerAddon
{
    [TypeGuid("{D40E64E4-0BA5-4934-901E-98CF015C55FA}")]
    class RatingCommand : IStandardCommand
    {
        /// <summary>
        ///     User management command category guid.
        /// </summary>
        public Guid Category => UserManageCommandCategory.USER_MANAGEMENT_CATEGORY;

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public void ExecuteBatch(string[] arguments)
        {
            // ExecuteBatch returns without waiting for the task; the model shows any failure
            // message once the task finishes.
            var task = UserManagementModel.Instance.RateProductAsync();
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string[] BatchCommand => new string[0];

        public string Name => Resource.RATE_PRODUCT_COMMAND_NAME;

        public string Description => Name;

        public string ToolTipText => Name;

        public bool Enabled => true;

        public System.Drawing.Icon LargeIcon => SmallIcon;

        private Icon _smallIcon = null;
        /// <summary>
        /// The feedback icon is read from resources on the first get and then cached.
        /// </summary>
        public Icon SmallIcon => _smallIcon ?? (_smallIcon = Resource.feedback);
    }
}
