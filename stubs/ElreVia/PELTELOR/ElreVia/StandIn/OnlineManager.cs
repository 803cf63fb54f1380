// Stand-in of the host (IDE core) type OnlineManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The online layer of the stand-in host: one online device per device object; no controller is reachable.</summary>
    [TypeGuid("{8D2F4A61-5C3B-4E97-A1D0-7B6E9C2F3A85}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
    public class OnlineManager : IOnlineManager10
    {
        readonly Dictionary<Guid, IOnlineDevice> _devices = new Dictionary<Guid, IOnlineDevice>();

        readonly Dictionary<Guid, IOnlineApplication> _applications = new Dictionary<Guid, IOnlineApplication>();

        /// <summary>No controller is reachable: only an application attached (<see cref="AttachApplication"/>) is logged in; else null.</summary>
        public IOnlineApplication GetApplication(Guid applicationGuid)
        {
            lock (_applications)
            {
                IOnlineApplication application;
                return _applications.TryGetValue(applicationGuid, out application) ? application : null;
            }
        }

        /// <summary>
        /// Makes the application of a controller (one a test sets up) logged in: from now on it is the
        /// online application of its guid.
        /// </summary>
        public void AttachApplication(IOnlineApplication application)
        {
            if (application == null)
                throw new ArgumentNullException("application");
            lock (_applications)
            {
                _applications[application.ApplicationGuid] = application;
            }
        }

        /// <summary>A watch of a variable of a compiled application (a reference from the stand-in language model manager).</summary>
        public IOnlineVarRef CreateWatch(IVarRef varRef)
        {
            if (varRef == null)
                throw new ArgumentNullException("varRef");
            var standInVarRef = varRef as VarRef;
            if (standInVarRef == null)
                throw new ArgumentException("The variable reference was not made by the language model manager.", "varRef");
            return new OnlineVarRef(standInVarRef);
        }

        public IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid)
        {
            lock (_devices)
            {
                IOnlineDevice device;
                if (!_devices.TryGetValue(deviceObjectGuid, out device))
                {
                    device = new OnlineDevice(deviceObjectGuid);
                    _devices.Add(deviceObjectGuid, device);
                }
                return device;
            }
        }

        readonly List<ITemporaryLoginCredentialsContext> _credentialsContexts = new List<ITemporaryLoginCredentialsContext>();

        /// <summary>The temporary login credentials contexts now set, the latest first.</summary>
        public IList<ITemporaryLoginCredentialsContext> TemporaryLoginCredentialsContexts
        {
            get { lock (_credentialsContexts) return _credentialsContexts.ToArray(); }
        }

        public IDisposable SetTemporaryLoginCredentialsContext(ITemporaryLoginCredentialsContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            lock (_credentialsContexts)
                _credentialsContexts.Insert(0, context);
            return new CredentialsContextRegistration(this, context);
        }

        sealed class CredentialsContextRegistration : IDisposable
        {
            readonly OnlineManager _owner;
            ITemporaryLoginCredentialsContext _context;

            internal CredentialsContextRegistration(OnlineManager owner, ITemporaryLoginCredentialsContext context)
            {
                _owner = owner;
                _context = context;
            }

            public void Dispose()
            {
                if (_context == null)
                    return;
                lock (_owner._credentialsContexts)
                    _owner._credentialsContexts.Remove(_context);
                _context = null;
            }
        }

        /// <summary>No controller is reachable, so nothing is downloaded: never raised.</summary>
        public event OnlineEventHandler AfterApplicationDownload;

        /// <summary>The stand-in frame has no login command: never raised.</summary>
        public event OnlineCancelEventHandler BeforeApplicationLogin { add { } remove { } }

        /// <summary>No controller is reachable, so nothing is downloaded: never raised.</summary>
        public event OnlineEventHandler AfterApplicationDownload2;

        /// <summary>
        /// Connects the device object to a controller reached through <paramref name="device"/> (e.g. a simulated
        /// one a test sets up): from now on it is the device object's online device.
        /// </summary>
        public void AttachOnlineDevice(Guid deviceObjectGuid, IOnlineDevice device)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            lock (_devices)
            {
                _devices[deviceObjectGuid] = device;
            }
        }
    }
}
