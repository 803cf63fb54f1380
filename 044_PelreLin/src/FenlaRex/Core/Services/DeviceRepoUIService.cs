/*
 * Forwards device-description changes from the platform's device repository into
 * APEnvironment.DiaDeviceRepo, and opens the device repository command on request. The constructor
 * subscribes the install, uninstall and update handlers only when the current process's main
 * module is the target executable, so in any other host the instance stays passive. Dispose
 * detaches those handlers once, guarded by the disposed flag.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.PlcLogicObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Core.Services;

namespace PelreLin.FenlaRex.Core.Services
{
    [TypeGuid("{B775CAC9-BBFA-4ABD-8DEB-7605DA0D5C06}")]
    public class DeviceRepoUIService : IDeviceRepoUIService, IDisposable
    {
        #region Data members
        // 目标模块名称
        private const string TARGET_MODULE_NAME = "BribeLor-AX.exe";
        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call returns early and does not detach the
        /// handlers again.
        /// </summary>
        private bool _disposed = false;
        #endregion

        #region Constructor/Dispose
        public DeviceRepoUIService()
        {
            // The module name check is case-insensitive, so "bribelor-ax.exe" also counts as the
            // target and leads to subscription.
            var currentProcess = Process.GetCurrentProcess();
            // 是ELREVIA主程序
            if (!IsTargetProcess(currentProcess))
            {
                return;
            }
            RegisterDeviceRepoEvent();
        }

        #endregion

        #region Public Function

        public void ShowDeviceRepoWizard()
        {
            // Runs the command registered under the device repo GUID with an empty argument array.
            CommandMgr.ExecuteCommand(TypeGuidConstants.GUID_ELREVIA_DEVICE_REPO_GUID, new string[0]);
        }
        #endregion

        #region Protected Member

        protected IDeviceRepository7 DeviceRepository => APEnvironment.ElreViaDevRepo;
        protected IEventManager EventMgr => APEnvironment.EventMgr;
  
        /// <summary>
        /// The as cast gives null when the engine's command manager does not implement
        /// ICommandManager10.
        /// </summary>
        protected ICommandManager10 CommandMgr => APEnvironment.Engine.CommandManager as ICommandManager10;
        #endregion

        #region PrivateMember/Function
        private void RegisterDeviceRepoEvent()
        {
            DeviceRepository.DescriptionInstalled += DeviceRepoDeviceInstalled;
            DeviceRepository.DescriptionUninstalled += DeviceRepoDeviceUninstalled;
            DeviceRepository.DescriptionUpdated += DeviceRepoDeviceUpdated;
        }

        private void UnregisterDeviceRepoEvent()
        {
            // If the repository is null, Dispose still completes without touching its events.
            if (DeviceRepository == null) return;
            DeviceRepository.DescriptionInstalled -= DeviceRepoDeviceInstalled;
            DeviceRepository.DescriptionUninstalled -= DeviceRepoDeviceUninstalled;
            DeviceRepository.DescriptionUpdated -= DeviceRepoDeviceUpdated;
        }

        private void DeviceRepoDeviceUpdated(object sender, DeviceRepositoryEventArgs e)
        {
            // An update is handled like an install, but no repo-updated notification is raised
            // afterwards.
            APEnvironment.DiaDeviceRepo.AddDevice2Repo(e.DeviceIdentification);
        }

        private void DeviceRepoDeviceUninstalled(object sender, DeviceRepositoryEventArgs e)
        {
            APEnvironment.DiaDeviceRepo.RemoveDeviceFromRepo(e.DeviceIdentification);
        }

        private void DeviceRepoDeviceInstalled(object sender, DeviceRepositoryEventArgs e)
        {
            APEnvironment.DiaDeviceRepo.AddDevice2Repo(e.DeviceIdentification);
            // Only an install raises the repo-updated notification, and it passes forceRefresh
            // false.
            APEnvironment.DiaDeviceRepo.InvokeDeviceRepoUpdated(forceRefresh: false);
        }

        private bool IsTargetProcess(Process process)
        {
            if (process == null) return false;
            if (process.MainModule.ModuleName.Equals(TARGET_MODULE_NAME, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                // Handlers are detached only when disposing is true, but the flag is set in either
                // case, so a later call does nothing.
                UnregisterDeviceRepoEvent();
            }
            _disposed = true;
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
 
    }
}
