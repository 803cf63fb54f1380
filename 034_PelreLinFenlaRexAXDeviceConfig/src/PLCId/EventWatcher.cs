/*
 * Watches command execution and application login so that a PLC ID check runs before a login, but
 * only when the login follows one of three tracked commands. Every executing or executed command
 * event rewrites the state table so that at most the command just seen is marked true. When
 * BeforeApplicationLogin fires while a tracked command is marked, the login object's GUID goes to
 * the service, and a PLCIdLoginException from it is logged and turns into a cancelled login.
 * Handlers are attached in OnAllSystemInstancesAvailable, and the virtual properties let a
 * subclass supply other managers or another service.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineCommands;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Service;
using static PelreLin.FenlaRex.CommonUtilities.LoggerExtensions;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId
{
    [SystemInterface("PelreLin.FenlaRex.AXDeviceConfig.PLCId.EventWatcher")]
    [TypeGuid("{46DFBE78-BCD4-4B90-8857-1B26DB0872DA}")]
    public class EventWatcher : ISystemInstanceRequiresInitialization
    {
        private static readonly Guid GUID_LOGIN_ACTIVE_APP_COMMAND = new Guid(@"{C7A2DCEA-D175-45b1-A85B-4D589BCDBCBE}");
        private static readonly Guid GUID_MULTIPLE_DOWNLOAD_COMMAND = new Guid(@"{FE09B175-5F71-413a-B5ED-253520184B64}");
        private static readonly Guid GUID_ONLINE_CONFIG_MODE_COMMAND = new Guid(@"{E4E9AA66-6467-45be-A112-9086F990F4BC}");

        /// <summary>
        /// One entry per tracked command GUID; UpdateStates sets every entry to whether its key
        /// equals the last command seen, so at most one value is true.
        /// </summary>
        private readonly IDictionary<Guid, bool> _commandStates = new Dictionary<Guid, bool>
            {
                {GUID_LOGIN_ACTIVE_APP_COMMAND, false},
                {GUID_MULTIPLE_DOWNLOAD_COMMAND, false},
                {GUID_ONLINE_CONFIG_MODE_COMMAND, false}
            };

        /// <summary>
        /// Static, so every instance of this class handles logins through one shared lock.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Set just before the service call and reset to Empty in the finally block, so it is
        /// non-empty only while a handler runs under the lock.
        /// </summary>
        private Guid _currentLoginGuid = Guid.Empty;

        protected virtual ICommandManager12 CommandManager => SystemInstances.Engine.CommandManager as ICommandManager12;

        protected virtual IOnlineManager14 OnlineManager => APEnvironment.OnlineMgr;

        protected virtual IPLCIdService Service => PLCIdService.Instance;

        protected IDictionary<Guid, bool> CommandStates => _commandStates;

        /// <inheritdoc/>
        public void OnAllSystemInstancesAvailable()
        {
            ICommandManager12 commandManager = CommandManager;
            if (commandManager != null)
            {
                // Both events feed the same update, so the table reflects whichever command last
                // raised either event.
                commandManager.CommandExecuting += OnCommandExecuting;
                commandManager.CommandExecuted += OnCommandExecuted;
            }

            // Without an online manager, command states are still tracked but never acted on.
            if (OnlineManager == null)
            {
                return;
            }

            OnlineManager.BeforeApplicationLogin += OnBeforeApplicationLogin;
        }

        private void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            lock (_lock)
            {
                // A login not preceded by a tracked command goes ahead without contacting the
                // service.
                if (!_commandStates.Values.Contains(true))
                    return;

                try
                {
                    if (_currentLoginGuid == e.ObjectGuid)
                    {
                        return;
                    }

                    _currentLoginGuid = e.ObjectGuid;

                    Service.HandleBeforeApplicationLogin(e.ObjectGuid);
                }
                catch (PLCIdLoginException exception)
                {
                    APEnvironment.LogWrapper.Error(this.ToTypeFullName(), exception.Message);
                    // The exception is passed to Cancel, so the login is stopped after the error
                    // is logged.
                    e.Cancel(exception);
                }
                finally
                {
                    _currentLoginGuid = Guid.Empty;
                }
            }
        }

        private void OnCommandExecuted(object sender, CommandExecutedEventArgs e)
        {
            UpdateStates(e.CommandGuid);
        }

        private void OnCommandExecuting(object sender, CommandExecutingEventArgs e)
        {
            UpdateStates(e.CommandGuid);
        }

        /// <summary>
        /// Example: if GUID_MULTIPLE_DOWNLOAD_COMMAND is seen, its entry becomes true and the other
        /// two false; an untracked GUID then sets all three to false. Keys are copied to a list
        /// first because assigning through the indexer while enumerating Keys would invalidate the
        /// enumerator.
        /// </summary>
        private void UpdateStates(Guid commandGuid)
        {
            foreach (Guid commandState in _commandStates.Keys.ToList())
            {
                _commandStates[commandState] = commandState.Equals(commandGuid);
            }
        }
    }
}
