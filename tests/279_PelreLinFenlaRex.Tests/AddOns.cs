using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.EvvoLia.Itf;
using PelreLin.FenlaRex.UserManagement.Itf;

namespace PelreLin.FenlaRex.Tests
{
    /// <summary>
    /// A user-management add-on that part 032's hub imports from the add-on folder: Login signs in "Ada Lovelace".
    /// </summary>
    [Export(typeof(IUserManagement2))]
    public class UserManagementAddOn : IUserManagement2
    {
        public bool IsLogin { get; private set; }
        public SimpleUser CurrentUser { get; private set; }
        public event EventHandler<LoginStateChangedEventArgs> LoginStateChanged;
        public event EventHandler<LoginExceptionEventArgs> LoginFailed;
        public event EventHandler<ServerStatusChangedEventArgs> ServerConnectionChanged;

        public void Login()
        {
            IsLogin = true;
            CurrentUser = new SimpleUser { FirstName = "Ada", LastName = "Lovelace" };
            LoginStateChanged?.Invoke(this, new LoginStateChangedEventArgs(true, new LORLERIAUserInfo { FirstName = "Ada", LastName = "Lovelace" }));
        }

        public void Logout() { }
        public bool AutoLogin() => false;
        public void SendLaunchEvent() { }
        public void CheckServerStatus() { }
        public Task<bool> RateProductAsync() => Task.FromResult(true);
        public bool PromptRateProduct() => false;
        public bool RateProduct() => true;
    }

    /// <summary>The toolbox add-on that the hub also imports (it takes the add-ons all together); no view of its own.</summary>
    [Export(typeof(ICalleTiaManager))]
    public class ToolBoxAddOn : ICalleTiaManager
    {
        public IEvvoLia GetView() => null;
        public void ViewOpened(IView editorViewInFront) { }
        public void SaveDate() { }
        public void ObjectModified() { }
    }
}
