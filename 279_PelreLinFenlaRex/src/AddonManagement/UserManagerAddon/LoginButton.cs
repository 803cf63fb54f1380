/*
 * A right-aligned drop-down menu button that shows the current user's name and offers one item,
 * log in or log out, depending on the model's login state. Clicking that item calls Login or
 * Logout on the model, and the model's LoginStateChanged event makes the button rebuild its text
 * and item.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PelreLin.FenlaRex.UserManagement.Itf;
using UserManagementPatch;

namespace PelreLin.FenlaRex.AddonManagement.UserManagerAddon
{
    internal class LoginButton : ToolStripDropDownButton
    {
        public LoginButton(IUserManagementModel umModel)
        {
            this.Alignment = ToolStripItemAlignment.Right;
            this.DropDownDirection = ToolStripDropDownDirection.Default;
            this.ForeColor = Color.Black;
            this.Refresh();
            this.DropDownItemClicked += LoginButton_DropDownItemClicked;
            this.Image = Resource.User;
            umModel.LoginStateChanged += OnLoginStateChanged;
        }

        private void Refresh()
        {
            this.DropDownItems.Clear();
            var user = APEnvironment.UserManagement.CurrentUser;
            // Shows "FirstName.LastName", so Ann and Lee give "Ann.Lee". A missing user or an
            // empty first or last name falls back to the anonymous label.
            this.Text = (user == null || string.IsNullOrEmpty(user.FirstName) || string.IsNullOrEmpty(user.LastName)) ? Resource.ANONYMOUS : string.Concat(user.FirstName, ".", user.LastName);
            if (APEnvironment.UserManagement.IsLogin)
            {
                this.DropDownItems.Add(Resource.LOG_OUT);
            }
            else
            {
                this.DropDownItems.Add(Resource.LOG_IN);
            }
        }

        /// <summary>
        /// Tells the items apart by their text, so it depends on the only texts Refresh ever adds
        /// being these two resource strings.
        /// </summary>
        private void LoginButton_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (string.Equals(e.ClickedItem.Text, Resource.LOG_OUT, StringComparison.InvariantCulture))
            {
                APEnvironment.UserManagement.Logout();
            }
            else if (string.Equals(e.ClickedItem.Text, Resource.LOG_IN, StringComparison.InvariantCulture))
            {
                APEnvironment.UserManagement.Login();
            }
        }
        void OnLoginStateChanged(object sender, LoginStateChangedEventArgs e)
        {
            this.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            this.DropDownItemClicked -= LoginButton_DropDownItemClicked;
            base.Dispose(disposing);
        }
    }
}
