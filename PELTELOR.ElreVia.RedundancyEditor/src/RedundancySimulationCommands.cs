// Written for this build: the redundancy commands the communication page and the event listener call (synchronize, switch a
// controller in simulation to active or to standalone), in the form of the shipped switch commands, and their shared run.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Redundancy
{
    [TypeGuid("{7D0B6A2E-5C1F-4E8B-9A3D-1B2C4E6F8A01}")]
    public class SynchronizeCommand : AbstractRedundancyCommand
    {
        private static readonly string[] synchronize_CMD = new string[] { "redundancy", "synchronize" };

        public static Guid TypeGuid =>
            ((TypeGuidAttribute)typeof(SynchronizeCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;

        public override string Name => Properties.Resources.SynchronizeCommandName;

        public override string Description => Properties.Resources.SynchronizeCommandDescription;

        public override string[] BatchCommand => synchronize_CMD;

        /// <summary>Runs on the online device of the device object with this guid; nothing without one.</summary>
        public override void Execute(Guid guidObject)
        {
            IOnlineDevice8 onlineDevice = RedundancySwitchCommands.OnlineDeviceOf(guidObject);
            if (onlineDevice != null)
                Synchronize(onlineDevice);
        }

        internal static void Synchronize(IOnlineDevice8 onlineDevice)
        {
            RedundancySwitchCommands.Run(onlineDevice, h => h.BeginSynchronize(null, null), (h, r) => h.EndSynchronize(r),
                Properties.Resources.StateSynchronize, Properties.Resources.ErrorSynchronize, "ErrorSynchronize");
        }
    }

    [TypeGuid("{7D0B6A2E-5C1F-4E8B-9A3D-1B2C4E6F8A02}")]
    public class SwitchSimulationToActiveCommand : AbstractRedundancyCommand
    {
        private static readonly string[] switchsimulationtoactive_CMD = new string[] { "redundancy", "switchsimulationtoactive" };

        public static Guid TypeGuid =>
            ((TypeGuidAttribute)typeof(SwitchSimulationToActiveCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;

        public override string Name => Properties.Resources.SwitchSimulationToActiveCommandName;

        public override string Description => Properties.Resources.SwitchSimulationToActiveCommandDescription;

        public override string[] BatchCommand => switchsimulationtoactive_CMD;

        /// <summary>Runs on the online device of the device object with this guid; nothing without one.</summary>
        public override void Execute(Guid guidObject)
        {
            IOnlineDevice8 onlineDevice = RedundancySwitchCommands.OnlineDeviceOf(guidObject);
            if (onlineDevice != null)
                SwitchSimulationToActive(onlineDevice);
        }

        internal static void SwitchSimulationToActive(IOnlineDevice8 onlineDevice)
        {
            RedundancySwitchCommands.Run(onlineDevice, h => h.BeginSwitchSimulationToActive(null, null), (h, r) => h.EndSwitchSimulationToActive(r),
                Properties.Resources.StateSwitchSimulationToActive, Properties.Resources.ErrorSwitchSimulationToActive, "ErrorSwitchSimulationToActive");
        }
    }

    [TypeGuid("{7D0B6A2E-5C1F-4E8B-9A3D-1B2C4E6F8A03}")]
    public class SwitchSimulationToStandaloneCommand : AbstractRedundancyCommand
    {
        private static readonly string[] switchsimulationtostandalone_CMD = new string[] { "redundancy", "switchsimulationtostandalone" };

        public static Guid TypeGuid =>
            ((TypeGuidAttribute)typeof(SwitchSimulationToStandaloneCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;

        public override string Name => Properties.Resources.SwitchSimulationToStandaloneCommandName;

        public override string Description => Properties.Resources.SwitchSimulationToStandaloneCommandDescription;

        public override string[] BatchCommand => switchsimulationtostandalone_CMD;

        /// <summary>Runs on the online device of the device object with this guid; nothing without one.</summary>
        public override void Execute(Guid guidObject)
        {
            IOnlineDevice8 onlineDevice = RedundancySwitchCommands.OnlineDeviceOf(guidObject);
            if (onlineDevice != null)
                SwitchSimulationToStandalone(onlineDevice);
        }

        internal static void SwitchSimulationToStandalone(IOnlineDevice8 onlineDevice)
        {
            RedundancySwitchCommands.Run(onlineDevice, h => h.BeginSwitchSimulationToStandalone(null, null), (h, r) => h.EndSwitchSimulationToStandalone(r),
                Properties.Resources.StateSwitchSimulationToStandalone, Properties.Resources.ErrorSwitchSimulationToStandalone, "ErrorSwitchSimulationToStandalone");
        }
    }

    internal static class RedundancySwitchCommands
    {
        /// <summary>The online device of the device object with this guid in the primary project (null if none).</summary>
        internal static IOnlineDevice8 OnlineDeviceOf(Guid guidObject)
        {
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidObject);
            if (!(metaObject.Object is IDeviceObject device))
                return null;
            return APEnvironment.OnlineMgr.GetOnlineDevice(device.MetaObject.ObjectGuid) as IOnlineDevice8;
        }

        /// <summary>Connects (shared), sends the service, waits for it and reports a failure as an error message.</summary>
        internal static void Run(IOnlineDevice8 onlineDevice, Func<RedundancyServiceHandler, IAsyncResult> begin,
            Func<RedundancyServiceHandler, IAsyncResult, bool> end, string stState, string stError, string stErrorKey)
        {
            IProgressCallback progress = null;
            object sharedConnection = new object();
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    onlineDevice.SharedConnect(sharedConnection);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(string.Format("{0} {1}", stError, ex.Message), stErrorKey);
                    return;
                }
                if (!onlineDevice.IsConnected)
                {
                    APEnvironment.MessageService.Error(string.Format("{0} {1}", stError, Properties.Resources.ErrorNotConnected), stErrorKey);
                    return;
                }
                var handler = new RedundancyServiceHandler(onlineDevice);
                IAsyncResult result = begin(handler);
                progress = APEnvironment.Engine.StartLengthyOperation();
                progress.Abortable = false;
                progress.NextTask(stState, 2, string.Empty);
                while (!result.IsCompleted)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
                if (!end(handler, result))
                    APEnvironment.MessageService.Error(stError, stErrorKey);
            }
            catch
            {
                APEnvironment.MessageService.Error(stError, stErrorKey);
            }
            finally
            {
                if (onlineDevice.IsConnected)
                {
                    try { onlineDevice.SharedDisconnect(sharedConnection); } catch { }
                }
                progress?.Finish();
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
