using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.StandIn;

namespace PelreLin.FwPkg.Update.Tests
{
    /// <summary>
    /// The controller that receives the firmware (a device: a plain stand-in made by the tests): its PLC shell answers by command
    /// text, its file system is a dictionary of files and a set of folders, it reports the target identification it is given.
    /// </summary>
    class Controller : IOnlineDevice23, IOnlineDevice4, IOnlineDeviceTargetIdent
    {
        readonly Func<string, string> _shell;
        internal readonly List<string> Commands = new List<string>();
        internal readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        internal readonly HashSet<string> Folders = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal IDeviceIdentification Ident;
        internal bool Connected;
        // The login the host's online device keeps (the update checks the service pack when a user is logged in).
        string _stUsername;
        string _stPassword;

        internal Controller(Func<string, string> shell) { _shell = shell; }

        internal void LogIn(string user, string password) { _stUsername = user; _stPassword = password; }

        // Shared connections are counted by their holders: the connection ends when the last holder lets it go.
        readonly HashSet<object> _holders = new HashSet<object>();

        public bool IsConnected => Connected || _holders.Count > 0;
        public void Connect() { Connected = true; }
        public void Disconnect() { Connected = false; }
        public void SharedConnect(object token) { _holders.Add(token); }
        public void SharedDisconnect(object token) { _holders.Remove(token); }
        public Guid GetGatewayInUse() => Guid.Empty;
        public object GetDeviceAddressInUse() => null;
        public Version RuntimeSystemVersion => new Version(3, 5, 19, 0);
        public IPLCShellServiceHandler CreatePLCShellServiceHandler() => new Shell(this);
        public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => new TaggedServiceWriter(usServiceGroup, usService);
        public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState) => throw new NotSupportedException();
        public IServiceReader EndExecuteService(IAsyncResult asyncResult) => throw new NotSupportedException();
        public IAsyncResult BeginExecuteThreadedService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState, int nManagedThreadId) => throw new NotSupportedException();
        public IFileUpload CreateFileUpload(Stream localStream, string stRemoteFileName) => throw new NotSupportedException();
        public IFileDownload CreateFileDownload(Stream localStream, string stRemoteFileName) => new Download(this, localStream, stRemoteFileName);
        public IDirectoryFunctionService CreateDirFunctionService() => new Directories(this);
        public ILoggerServiceHandler CreateLoggerServiceHandler() => throw new NotSupportedException();
        public string[] ReadApplicationList() => new string[0];
        public void DeleteApplication(string stApplicationName) => throw new NotSupportedException();

        public IDeviceIdentification GetTargetIdent(out string stTargetName, out string stTargetVendor, out string stTargetVersion)
        {
            stTargetName = "Test controller";
            stTargetVendor = "Test vendor";
            stTargetVersion = Ident?.Version;
            return Ident;
        }

        class Done : IAsyncResult
        {
            internal Done(object state) { AsyncState = state; }
            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
            public bool CompletedSynchronously => true;
            public bool IsCompleted => true;
        }

        class Shell : IPLCShellServiceHandler
        {
            readonly Controller _controller;
            internal Shell(Controller controller) { _controller = controller; }

            public IAsyncResult BeginExecuteShellCommand(AsyncCallback callback, object state, string stCommand)
            {
                _controller.Commands.Add(stCommand);
                var done = new Done(_controller._shell(stCommand));
                callback?.Invoke(done);
                return done;
            }

            public string EndExecuteShellCommand(IAsyncResult asyncResult) => (string)asyncResult.AsyncState;
            public void CancelCommand(IAsyncResult asyncResult) { }
        }

        static string Clean(string path) => (path ?? string.Empty).Replace('\\', '/').Trim('/');

        /// <summary>The entries right below a folder of its file system (flag 2: a folder).</summary>
        internal IDirInfo[] Entries(string folder)
        {
            string prefix = Clean(folder);
            prefix = prefix.Length == 0 ? prefix : prefix + "/";
            var names = new List<IDirInfo>();
            foreach (string path in Folders)
                if (path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && path.Length > prefix.Length && path.IndexOf('/', prefix.Length) < 0)
                    names.Add(new Entry(path.Substring(prefix.Length), 2u));
            foreach (string path in Files.Keys)
                if (path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && path.IndexOf('/', prefix.Length) < 0)
                    names.Add(new Entry(path.Substring(prefix.Length), 0u));
            return names.ToArray();
        }

        class Entry : IDirInfo
        {
            internal Entry(string name, uint flag) { Name = name; Flag = flag; }
            public string Name { get; }
            public uint Flag { get; }
        }

        class Directories : IDirectoryFunctionService
        {
            readonly Controller _controller;
            internal Directories(Controller controller) { _controller = controller; }

            public IAsyncResult BeginGetDirectoryInfos(AsyncCallback callback, object asyncState, string stDirectory, bool bIncludeSubDirectories)
            {
                var done = new Done(_controller.Entries(stDirectory));
                callback?.Invoke(done);
                return done;
            }

            public IDirInfo[] EndGetDirectoryInfo(IAsyncResult asyncResult) => (IDirInfo[])asyncResult.AsyncState;
            public void CancelGetDirectoryInfo(IAsyncResult asyncResult) { }

            public IAsyncResult BeginDeleteDir(AsyncCallback callback, object asyncState, string stDirectory)
            {
                string folder = Clean(stDirectory);
                _controller.Folders.RemoveWhere(f => f.Equals(folder, StringComparison.OrdinalIgnoreCase) || f.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase));
                foreach (string file in new List<string>(_controller.Files.Keys))
                    if (file.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase))
                        _controller.Files.Remove(file);
                return new Done(asyncState);
            }

            public IAsyncResult BeginDeleteFile(AsyncCallback callback, object asyncState, string stFile)
            {
                _controller.Files.Remove(Clean(stFile));
                return new Done(asyncState);
            }

            public void EndDeleteFile(IAsyncResult asyncResult) { }

            public void CreateDirectory(string stDirectory)
            {
                string path = string.Empty;
                foreach (string part in Clean(stDirectory).Split('/'))
                    _controller.Folders.Add(path = path.Length == 0 ? part : path + "/" + part);
            }
        }

        class Download : IFileDownload2
        {
            readonly Controller _controller;
            readonly Stream _local;
            readonly string _remote;
            internal Download(Controller controller, Stream local, string remote) { _controller = controller; _local = local; _remote = Clean(remote); }

            public IAsyncResult BeginDownload(bool bOverwrite, AsyncCallback callback, object asyncState)
            {
                var copy = new MemoryStream();
                _local.CopyTo(copy);
                _controller.Files[_remote] = copy.ToArray();
                return new Done(asyncState);
            }

            public void EndDownload(IAsyncResult asyncResult) { }

            public void GetProgress(IAsyncResult asyncResult, out DownloadProgress progress, out long lCompleted, out long lTotal)
            {
                progress = DownloadProgress.InProgressFinish;
                lCompleted = lTotal = _local.Length;
            }

            public void CancelDownload(IAsyncResult asyncResult) { }
        }
    }
}
