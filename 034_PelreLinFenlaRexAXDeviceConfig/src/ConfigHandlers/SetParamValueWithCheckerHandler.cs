/*
 * Runs the inherited parameter-setting step only for executors that match the device and the
 * trigger event type.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    [TypeGuid("{1A23D5FD-92B9-4C9B-87FE-A6309A6F6C34}")]
    class SetParamValueWithCheckerHandler : SetParamValueHandler, IDeviceConfigHandler3
    {
        public override string OperationType
        {
            get { return "SetValueWithChecker"; }
        }

        public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op, int triggerEventType)
        {
            foreach (var x in SetValueExecutors)
            {
                // Each matching executor runs Execute, then base.Process, then CleanUp, so
                // base.Process runs once per match and not at all when nothing matches.
                if (x.GetMatch(deviceObject, triggerEventType))
                {
                    x.Execute(deviceObject, op);
                    base.Process(projectHandle, deviceObject, op);
                    x.CleanUp(op);
                }
            }
        }

        /// <summary>
        /// A settable list that by default holds one EIPScannerSetParamValueExecutor.
        /// </summary>
        public IList<ISetParamValueExecutor> SetValueExecutors { get; set; }
            = new List<ISetParamValueExecutor>
            {
                new EIPScannerSetParamValueExecutor(),
            };
    }

}
