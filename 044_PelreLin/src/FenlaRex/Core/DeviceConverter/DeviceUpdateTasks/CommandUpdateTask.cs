/*
 * Runs the platform's device update command for one device when the update has a new device
 * identity and has not already been converted from an original object. Execute first asks
 * CanUpdate. If updating is not allowed it reports Active, so the chain moves on to
 * ConvertDeviceTask. Otherwise a successful command ends the chain with Done, and a failed command
 * lookup ends it with Terminated. The command receives its arguments as a string array built from
 * the node and the new device identity.
 */
using CodingSeb.ExpressionEvaluator;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.Interface;
using ICommand = PELTELOR.ElreVia.Core.Commands.ICommand;

namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateTasks
{
    internal class CommandUpdateTask : BaseDeviceUpdateTask
    {
        public CommandUpdateTask(IDeviceUpdate deviceUpdate) : base(deviceUpdate)
        {
        }

        public override bool Check()
        {
            // HasUpdateFlags receives the two flags combined into one value. Check also requires
            // NewDeviceId, because GetBatchCommand reads its type, id and version.
            return DeviceUpdate.NewDeviceId != null && !DeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.HasOriginalObject | DeviceUpdateFlags.DeviceConverted);
        }

        public override DeivceUpdateState Execute()
        {
            if (!DeviceUpdate.CanUpdate)
            {
                return DeivceUpdateState.Active;
            }
            if (Update(DeviceUpdate))
            {
                return DeivceUpdateState.Done;
            }

            return DeivceUpdateState.Terminated;
        }

        /// <summary>
        /// Returns true without running the command when SkipUpdateAction is set, so the task still
        /// reports Done. It returns false only when no command is registered under the fixed GUID.
        /// </summary>
        private bool Update(IDeviceUpdate deviceUpdate)
        {
            if(deviceUpdate.SkipUpdateAction)
            {
                return true;
            }
            

            var updateCommand = APEnvironment.Engine.CommandManager.GetCommand(new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}"));
            if (updateCommand == null)
            {
                return false;
            }
            var batchCommand = GetBatchCommand(deviceUpdate);
            // ExecuteBatch is called through FrameForm.Invoke, so the command is dispatched to the
            // frame form rather than run directly on the caller's thread.
            APEnvironment.FrameForm.Invoke(new Action(() => { updateCommand.ExecuteBatch(batchCommand); }));
            APEnvironment.LogWrapper.Info(this.ToTypeFullName(), $"Executed the update command: {string.Join(" ", batchCommand)}");
            return true;
        }

        /// <summary>
        /// Argument order is project handle, device type, device id, version, an optional -M=
        /// module id, the node's object GUID, then each GUID from TargetSameDeviceGuids. For
        /// example, handle 2, type 4096, id A, version 1.0, module M1, node GUID g and one extra
        /// GUID h give "2 4096 A 1.0 -M=M1 g h". With no Node or no NewDeviceId the array is empty.
        /// </summary>
        private string[] GetBatchCommand(IDeviceUpdate deviceUpdate)
        {
            if (deviceUpdate.Node == null || deviceUpdate.NewDeviceId == null)
            {
                return Array.Empty<string>();
            }
            var batchCommandArgs = new List<string>()
            {
                deviceUpdate.Node.ProjectHandle.ToString(CultureInfo.InvariantCulture),
                deviceUpdate.NewDeviceId.Type.ToString(CultureInfo.InvariantCulture),
                deviceUpdate.NewDeviceId.Id,
                deviceUpdate.NewDeviceId.Version
            };
            if (deviceUpdate.NewDeviceId is IModuleIdentification)
            {
                batchCommandArgs.Add("-M=" + (deviceUpdate.NewDeviceId as IModuleIdentification).ModuleId);
            }
            batchCommandArgs.Add(deviceUpdate.Node.ObjectGuid.ToString());
            foreach (var guid in deviceUpdate.TargetSameDeviceGuids)
            {
                batchCommandArgs.Add(guid.ToString());
            }
            return batchCommandArgs.ToArray();
        }
    }
}
