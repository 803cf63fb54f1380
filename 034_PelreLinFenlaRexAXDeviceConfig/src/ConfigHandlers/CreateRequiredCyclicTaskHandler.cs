/*
 * Creates the tasks that the root controller's connector drivers declare as required. Process
 * walks the root controller's connectors and reads each driver's RequiredTasks array by
 * reflection. For each IO-provider connector with a non-empty array, it passes the provider to the
 * private static CreateTasks method through the reflection helper.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    [TypeGuid("{A0A17E16-1A69-4FE1-9EA5-9B47888968F2}")]
    class CreateRequiredCyclicTaskHandler : IDeviceConfigHandler
    {
        public string OperationType
        {
            get
            {
                return "CreateRequiredCyclicTask";
            }
        }

        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        {
            //Nothing to validate in this handler
        }

        public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            // 1. get root controller
            IDeviceObject rootCtrl = APEnvironment.PSHelper.GetRootController(deviceObject.MetaObject.ObjectGuid, projectHandle);
            // Nothing happens when no root controller is found for the device.
            if (rootCtrl == null)
                return;

            // 2. create the tasks required by the connector drivers
            foreach (IConnector2 v in rootCtrl.Connectors)
            {
                // Drivers that are not IDriverInfo14 are skipped, and so is a RequiredTasks value
                // that is not an array, since the cast reads it as null.
                if (!(v.DriverInfo is IDriverInfo14 driverInfo))
                    continue;

                System.Array requiredTasks = Reflection.GetProperty(driverInfo, "RequiredTasks") as System.Array;
                if (requiredTasks == null || requiredTasks.Length == 0)
                    continue;
                
                // The reflective call is made on deviceObject, not rootCtrl; connectors that are
                // not IIoProvider create no tasks.
                if (v is IIoProvider ioProvider)
                    Reflection.InvokePrivateStaticMethod(deviceObject, "CreateTasks", new object[]
                                                                          {
                                                                              ioProvider,
                                                                          });
            }
        }
    }
}
