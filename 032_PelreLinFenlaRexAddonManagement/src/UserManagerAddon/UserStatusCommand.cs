/*
 * Defines the account list command, which appears only while a user is logged in. Its subcommands
 * are the model's AccountMenuItems: after a successful login they hold the user's email, then the
 * logout item. Its tooltip is the model's AccountCommandToolTip. Choosing a subcommand passes its
 * index as a string to ExecuteBatch, and index "1" triggers logout.
 */
using System;
using System.Drawing;
using System.Globalization;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PelreLin.FenlaRex.AddonManagement.Resources;
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.AddonManagement.UserManagerAddon
{
    [TypeGuid("{CBEF6D2E-AB43-46D0-AE0D-4113D9888383}")]
    public class UserStatusCommand : IListCommand4
    {
        #region Command attached methods

        #region Signout item id macro

        /// <summary>
        ///     Command arguments with values from list commands might be passed from.
        /// </summary>
        private const string ACCOUNT_SIGNOUT_ID = "1";

        #endregion

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Example: picking the second item, the logout entry, gives index 1, so
        /// CreateBatchArguments yields {"1"}, the comparison matches and Logout runs. Index 0, the
        /// email entry, does nothing.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)  // No argument passed internally.
                return;

            // Account commands executed by binding external menu items
            // Refer to *.cmdx to view whole command supports.
            if (string.Compare(arguments[0], ACCOUNT_SIGNOUT_ID, 
                StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                // User logout actions.
                UserManagementModel.Instance.Logout();
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return UserManagementModel.Instance.IsLogin;
        }
        #endregion

        #region IListCommand2
        /// <summary>
        /// The index is written with the invariant culture, so the comparison with "1" in
        /// ExecuteBatch does not depend on the user's number format.
        /// </summary>
        public string[] CreateBatchArguments(int nIndex)
        {
            return new string[] { 
                nIndex.ToString(CultureInfo.InvariantCulture) 
            };
        }

        /// <summary>
        /// Ignores whether a context menu made the call and returns the same single-argument array
        /// as the other overload.
        /// </summary>
        public string[] CreateBatchArguments(int nIndex, bool bInvokedByContextMenu)
        {
            return new string[] { 
                nIndex.ToString(CultureInfo.InvariantCulture) 
            };
        }
        #endregion

        #region IStandardCommand members
        public string[] BatchCommand => new string[0];
        #endregion

        #region IListCommand1 members
        /// <summary>
        /// Read from the model on each get, so the list follows the latest login state; it is empty
        /// before any login and after a state change to logged out.
        /// </summary>
        public string[] Subcommands => UserManagementModel.Instance.AccountMenuItems;
        #endregion

        #region ICommand members
        public Guid Category => Guid.Empty;
        public string Name => UserManagementModel.Instance.AccountStatusCommandName;
        public string Description => UserManagementModel.Instance.AccountStatusCommandName;
        /// <summary>
        /// Null until a successful login sets the tooltip; a later change to logged out leaves the
        /// last value in place.
        /// </summary>
        public string ToolTipText => UserManagementModel.Instance.AccountCommandToolTip;

        public bool Enabled => true;
        public Icon LargeIcon => SmallIcon;

        Icon _smallIcon = null;
        public Icon SmallIcon => _smallIcon ?? (_smallIcon = Resource.account); 
        #endregion

        #region IMultiCommand members
        public Icon[] SubcommandIcons => new Icon[0];
        public int DefaultIndex => 0;
        #endregion
    }
}
