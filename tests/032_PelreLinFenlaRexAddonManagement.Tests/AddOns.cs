using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.EvvoLia.Itf;
using PelreLin.FenlaRex.UserManagement.Itf;

namespace PelreLin.FenlaRex.AddonManagement.Tests
{
    /// <summary>Starts the host once, with this assembly in the add-on folder, so that the hub imports the add-ons below.</summary>
    static class Host
    {
        public static void Start()
        {
            if (SystemInstances.EngineOrNull != null)
                return;
            string folder = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "AddOns");
            Directory.CreateDirectory(folder);
            File.Copy(typeof(Host).Assembly.Location, Path.Combine(folder, Path.GetFileName(typeof(Host).Assembly.Location)), true);
            ComponentManager.Singleton.CreateSystemInstances(null);
        }
    }

    /// <summary>A user-management add-on: Login signs in "ada@example.org", Logout signs out.</summary>
    [Export(typeof(IUserManagement2))]
    public class UserManagementAddOn : IUserManagement2
    {
        public static UserManagementAddOn Imported;

        public UserManagementAddOn() { Imported = this; }

        public bool IsLogin { get; private set; }
        public SimpleUser CurrentUser { get; private set; }
        public event EventHandler<LoginStateChangedEventArgs> LoginStateChanged;
        public event EventHandler<LoginExceptionEventArgs> LoginFailed;
        public event EventHandler<ServerStatusChangedEventArgs> ServerConnectionChanged;

        public void Login()
        {
            IsLogin = true;
            CurrentUser = new SimpleUser { FirstName = "Ada", Email = "ada@example.org" };
            LoginStateChanged?.Invoke(this, new LoginStateChangedEventArgs(true, new LORLERIAUserInfo { FirstName = "Ada", Email = "ada@example.org" }));
        }

        public void Logout()
        {
            IsLogin = false;
            CurrentUser = null;
            LoginStateChanged?.Invoke(this, new LoginStateChangedEventArgs(false, null));
        }

        public bool AutoLogin() => false;
        public void SendLaunchEvent() { }
        public void CheckServerStatus() { }
        public Task<bool> RateProductAsync() => Task.FromResult(true);
        public bool PromptRateProduct() => false;
        public bool RateProduct() => true;
    }

    /// <summary>A toolbox add-on: its view, and the count of the changes of project objects it was told of.</summary>
    [Export(typeof(ICalleTiaManager))]
    public class ToolBoxAddOn : ICalleTiaManager
    {
        public static ToolBoxAddOn Imported;
        public readonly ToolBoxView View = new ToolBoxView();
        public int ObjectsModified;

        public ToolBoxAddOn() { Imported = this; }

        public IEvvoLia GetView() => View;
        public void ViewOpened(IView editorViewInFront) { }
        public void SaveDate() { }
        public void ObjectModified() { ObjectsModified++; }
    }

    public class ToolBoxView : IEvvoLia
    {
        public bool ItemsDirty { get; set; }
        public void InitItems(PELTELOR.ElreVia.ToolBox.IHasToolBoxItems[] htbi) { }
    }
}
