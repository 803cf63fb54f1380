// Stand-in of the host (IDE core) type OnlineApplication: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>
    /// A logged-in application on a controller. No controller is reachable, so what the controller holds is
    /// declared by the caller (a test): its state and ids, call stack, memory at addresses and area start
    /// addresses. Reads return the declared memory; bytes not declared cannot be read.
    /// </summary>
    public class OnlineApplication : PELTELOR.ElreVia.OnlineManager.OnlineApplication, IOnlineApplication22, IOnlineApplication5, IOnlineApplication15
    {
        readonly List<KeyValuePair<ulong, byte[]>> _memory = new List<KeyValuePair<ulong, byte[]>>();
        readonly Dictionary<int, ulong> _areaStartAddresses = new Dictionary<int, ulong>();

        public OnlineApplication(Guid applicationGuid, Guid deviceGuid, IOnlineDevice onlineDevice)
        {
            ApplicationGuid = applicationGuid;
            DeviceGuid = deviceGuid;
            OnlineDevice = onlineDevice;
        }

        public Guid ApplicationGuid { get; }

        /// <summary>The device object of the controller in the project.</summary>
        public Guid DeviceGuid { get; }

        public IOnlineDevice OnlineDevice { get; }

        /// <summary>Logged in from the start (the test attached it), until <see cref="Logout"/>.</summary>
        public bool IsLoggedIn { get; private set; } = true;

        ApplicationState _applicationState = ApplicationState.Stop;

        public ApplicationState ApplicationState
        {
            get { return _applicationState; }
            set
            {
                if (value == _applicationState)
                    return;
                _applicationState = value;
                ApplicationStateChanged?.Invoke(this, new OnlineEventArgs(ApplicationGuid));
            }
        }

        public event ApplicationStateChangedEventHandler ApplicationStateChanged;

        public void Start()
        {
            CheckLoggedIn();
            ApplicationState = ApplicationState.Run;
        }

        public void Stop()
        {
            CheckLoggedIn();
            ApplicationState = ApplicationState.Stop;
        }

        /// <summary>A reset leaves the application stopped.</summary>
        public void Reset(ResetOption option)
        {
            CheckLoggedIn();
            ApplicationState = ApplicationState.Stop;
        }

        public void Logout()
        {
            IsLoggedIn = false;
        }

        void CheckLoggedIn()
        {
            if (!IsLoggedIn)
                throw new InvalidOperationException("The application is not logged in.");
        }

        public Guid CodeId { get; set; }

        /// <summary>Downloads the code of the download info (in full): the controller then runs that code with that data layout.</summary>
        public void Download(PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli)
        {
            DownloadInternal(false, BootProjectTransferMode.LetController, dli);
        }

        /// <summary>The online manager the application is attached to (logged in by it); null when not attached.</summary>
        internal PELTELOR.ElreVia.StandIn.OnlineManager Owner { get; set; }

        /// <summary>
        /// The download: BeforeApplicationDownload (a handler may cancel: its reason is thrown, nothing is downloaded), then the
        /// manager's DuringApplicationDownload, the transfer (the controller takes the code and data ids), and the manager's
        /// AfterApplicationDownload(2); a failure after the start is reported to AfterApplicationDownload2 and thrown.
        /// </summary>
        protected override void OnDownload(PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli, bool bOnlineChange, BootProjectTransferMode transferMode)
        {
            var before = new OnlineCancelEventArgs(ApplicationGuid);
            BeforeApplicationDownload?.Invoke(this, before);
            if (before.CancelReason != null)
                throw before.CancelReason;
            PELTELOR.ElreVia.StandIn.OnlineManager owner = Owner;
            try
            {
                owner?.RaiseDuringApplicationDownload(new OnlineDownloadEventArgs(ApplicationGuid, KindOfDownloadCommand.Download));
                CodeId = dli.CodeId;
                DataId = dli.DataId;
            }
            catch (Exception ex)
            {
                owner?.RaiseAfterApplicationDownload(new OnlineDownloadEventArgs4(ApplicationGuid, KindOfDownloadCommand.Download, ex, transferMode));
                throw;
            }
            owner?.RaiseAfterApplicationDownload(new OnlineDownloadEventArgs4(ApplicationGuid, KindOfDownloadCommand.Download, null, transferMode));
        }

        /// <summary>The code and data id of the persistent variables' info file the controller holds for the application (empty: none).</summary>
        public Guid PersistentInfoCodeId { get; internal set; }

        public Guid PersistentInfoDataId { get; internal set; }

        public Guid DataId { get; set; }

        public ICallStackEntry[] CallStack { get; set; } = new ICallStackEntry[0];

        /// <summary>Declares the bytes the controller holds from the address on.</summary>
        public void SetMemory(ulong address, byte[] data)
        {
            lock (_memory)
                _memory.Add(new KeyValuePair<ulong, byte[]>(address, (byte[])data.Clone()));
        }

        /// <summary>Declares where the area lies in the controller's memory.</summary>
        public void SetAreaStartAddress(int nArea, ulong address)
        {
            lock (_areaStartAddresses)
                _areaStartAddresses[nArea] = address;
        }

        public object GetAreaStartAddress(int nPointerSize, int nArea)
        {
            ulong address;
            lock (_areaStartAddresses)
                _areaStartAddresses.TryGetValue(nArea, out address);
            return nPointerSize == 4 ? (object)(uint)address : address;
        }

        public byte[] ReadFromArea(int nPointerSize, int nArea, int nOffset, int nSize, out int readSize)
        {
            ulong start;
            lock (_areaStartAddresses)
            {
                if (!_areaStartAddresses.TryGetValue(nArea, out start))
                {
                    readSize = 0;
                    return new byte[0];
                }
            }
            return ReadFromAddress(nPointerSize, start + (ulong)nOffset, nSize, out readSize);
        }

        /// <summary>The session id the controller gave this login (the caller declares it).</summary>
        public uint SessionId { get; set; }

        /// <summary>Writes into the declared memory of the area; a byte that was not declared ends the write.</summary>
        public int WriteToArea(int nPointerSize, int nArea, int nOffset, byte[] data)
        {
            CheckLoggedIn();
            ulong start;
            lock (_areaStartAddresses)
            {
                if (!_areaStartAddresses.TryGetValue(nArea, out start))
                    return 0;
            }
            ulong address = start + (ulong)nOffset;
            int nWritten = 0;
            lock (_memory)
            {
                while (nWritten < data.Length)
                {
                    ulong current = address + (ulong)nWritten;
                    int nBlock = _memory.FindIndex(b => current >= b.Key && current < b.Key + (ulong)b.Value.Length);
                    if (nBlock < 0)
                        break;
                    KeyValuePair<ulong, byte[]> block = _memory[nBlock];
                    int nStart = (int)(current - block.Key);
                    int nCount = Math.Min(data.Length - nWritten, block.Value.Length - nStart);
                    Array.Copy(data, nWritten, block.Value, nStart, nCount);
                    nWritten += nCount;
                }
            }
            return nWritten;
        }

        public byte[] ReadFromAddress(int nPointerSize, ulong address, int nSize, out int readSize)
        {
            lock (_memory)
            {
                foreach (KeyValuePair<ulong, byte[]> block in _memory)
                {
                    if (address >= block.Key && address < block.Key + (ulong)block.Value.Length)
                    {
                        int nStart = (int)(address - block.Key);
                        readSize = Math.Min(nSize, block.Value.Length - nStart);
                        byte[] data = new byte[readSize];
                        Array.Copy(block.Value, nStart, data, 0, readSize);
                        return data;
                    }
                }
            }
            readSize = 0;
            return new byte[0];
        }

        /// <summary>The stand-in's applications do not run, so none stopped on an exception.</summary>
        public OperatingState OperatingState
        {
            get { return 0; }
        }

        public void SingleCycle()
        {
            throw NotRunning();
        }

        public void WriteVariables(IOnlineVarRef[] varRefs)
        {
            foreach (IOnlineVarRef varRef in varRefs)
                (varRef as StandIn.OnlineVarRef)?.WritePreparedValue();
        }

        public void ForceVariables(IOnlineVarRef[] varRefs)
        {
            foreach (IOnlineVarRef varRef in varRefs)
                (varRef as StandIn.OnlineVarRef)?.ForcePreparedValue();
        }

        public void SetTemporaryBreakpoint(ICompiledPOU pou, IBreakpoint breakpoint, string stInstancePath, string[] astTasks)
        {
            throw NotRunning();
        }

        static InvalidOperationException NotRunning()
        {
            return new InvalidOperationException("The stand-in host has no debugger: its applications do not run.");
        }

        /// <summary>The stand-in logs in no application, so this is never raised.</summary>
        public event AfterApplicationLoginEventHandler AfterApplicationLogin { add { } remove { } }

        /// <summary>The stand-in logs in no application, so none is logged out: never raised.</summary>
        public event AfterApplicationLogoutEventHandler AfterApplicationLogout { add { } remove { } }

        /// <summary>The stand-in monitors no values in cycles: never raised.</summary>
        public event AfterMonitoringCycleFinishedEventHandler AfterMonitoringCycleFinished { add { } remove { } }

        /// <summary>Raised before the application is downloaded (<see cref="Download"/>); a handler may cancel.</summary>
        public event OnlineCancelEventHandler BeforeApplicationDownload;
    }
}
