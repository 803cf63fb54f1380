using System;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.AddonManagement.UserManagerAddon;
using PelreLin.FenlaRex.UserManagement.Itf;

namespace PelreLin.FenlaRex.Tests
{
    /// <summary>
    /// Test double of part 032's user-management accessor (032 is not in the build: it waits for 043's log
    /// wrapper), found by the component manager under the guid the patch creates it by.
    /// </summary>
    [TypeGuid("{51FAF3CE-3187-46F0-8B87-79515D3EA303}")]
    public class UserManagementAccessor : IUserManagementAccessor
    {
        public static readonly UserManagementModel Model = new UserManagementModel();

        public IUserManagementModel GetInstance() => Model;
    }

    /// <summary>Signed out until Login is called; Login signs in "Ada Lovelace" and raises LoginStateChanged.</summary>
    public class UserManagementModel : IUserManagementModel
    {
        public EventHandler<LoginStateChangedEventArgs> LoginStateChanged { get; set; }
        public bool IsLogin { get; set; }
        public bool IsLogining { get; set; }
        public ServerStatus ServerStatus { get; set; }
        public string AccountStatusCommandName => null;
        public SimpleUser CurrentUser { get; private set; }
        public string[] AccountMenuItems => new string[0];
        public string AccountCommandToolTip { get; set; }

        public void Login()
        {
            IsLogin = true;
            CurrentUser = new SimpleUser { FirstName = "Ada", LastName = "Lovelace" };
            LoginStateChanged?.Invoke(this, new LoginStateChangedEventArgs(true, null));
        }

        public void Logout() { }
        public void AutoLogin() { }
        public Task RateProductAsync() => Task.FromResult(0);
    }
}
