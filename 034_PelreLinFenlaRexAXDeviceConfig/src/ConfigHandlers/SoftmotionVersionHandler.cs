/*
 * Sets up the SoftMotion profile for a top-level device of either of two device types, and runs
 * the version check when the project has a single controller.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    [TypeGuid("{13934B9B-D005-4474-9260-6CBB5BCC0BA2}")]
    class SoftmotionVersionHandler : IDeviceConfigHandler
    {
        private const int SOFTMOTION_PLC_TYPE = 4102;
        private const int LOGICAL_PLC_TYPE = 4096;
        
        public string OperationType
        {
            get
            {
                return "SetupSoftMotionVersion";
            }
        }

        /// <summary>
        /// Returns early for a device with a parent object or of any other type. A profile version
        /// that is already set is kept, and the version check runs only when exactly one controller
        /// node exists.
        /// </summary>
        public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            // dont setup for PLC under NearDevice
            if (deviceObject.MetaObject.ParentObjectGuid != Guid.Empty)
                return;
            
            // setup for PLCs or IPC
            if (deviceObject.DeviceIdentificationNoSimulation.Type != SOFTMOTION_PLC_TYPE &&
                deviceObject.DeviceIdentificationNoSimulation.Type != LOGICAL_PLC_TYPE)
                return;
            
            // setup SoftMotion profile
            if (APEnvironment.SoftMotionProfileMgr.CurrentVersion == null)
                APEnvironment.SoftMotionProfileMgr.SetNewestVersion();

            // show message box
            if (APEnvironment.PSHelper.GetAllControllerNodes().Count == 1)
                APEnvironment.SoftMotionChecker.CheckSoftMotionVersion();
        }
        
        /// <summary>
        /// Nothing is validated for this operation.
        /// </summary>
        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        {
        }

    }
}
