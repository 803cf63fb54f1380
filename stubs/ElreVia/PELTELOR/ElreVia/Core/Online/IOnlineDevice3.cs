// Stand-in of the host (IDE core) type IOnlineDevice3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An online device whose connection several users share; each holds it by a token of its own.</summary>
    public interface IOnlineDevice3 : IOnlineDevice2
    {
        void SharedConnect(object token);

        void SharedDisconnect(object token);

        /// <summary>A service that lists the directories of the controller's file system.</summary>
        IDirectoryFunctionService CreateDirFunctionService();

        /// <summary>Access to the device's log.</summary>
        ILoggerServiceHandler CreateLoggerServiceHandler();

        /// <summary>The names of the applications on the controller.</summary>
        string[] ReadApplicationList();

        /// <summary>Removes the application of that name from the controller.</summary>
        void DeleteApplication(string stApplicationName);
    }
}
