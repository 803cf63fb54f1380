/*
 * A MEF-exported factory for the kinematic axis group editor. Match accepts an object only when
 * its root controller's device is in the supported controller list, and Create builds an
 * AxisGroupView through reflection. The device, structure and device-object helpers come from the
 * test constructor when it supplies them; otherwise each property falls back to APEnvironment.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Extensibility;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.AxisGroup.AXKinematics.View;
using PelreLin.FenlaRex.AxisGroup.Itf;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics
{
    /// <summary>
    /// View creator for view of Kinematic object.
    /// </summary>
    [Export(typeof(IDiaAxisGroupViewCreator))]
    public class ViewCreator : IDiaAxisGroupViewCreator
    {
        // Constructor for MEF.
        public ViewCreator()
        {
        }

        // This constructor is for unit test.
        public ViewCreator(IDeviceTypeHelper deviceTypeHelper, IProjectStructureHelper projectStruHelper, IDeviceObjectHelper devObjHelper)
        {
            // A null argument leaves its field null, so the matching property falls back to
            // APEnvironment.
            devTypeHelper = deviceTypeHelper;
            this.projectStruHelper = projectStruHelper;
            deviceObjectHelper = devObjHelper;
        }

        public bool Match(int projectHandle, Guid objectGuid)
        {
            // Unlike a false result, an empty GUID is treated as a caller error and throws.
            if (objectGuid.Equals(Guid.Empty))
            {
                throw new ArgumentException("Guid Empty!");
            }

            var rootGuid = ProjectStruHelper.GetRootControllerGuid(objectGuid, projectHandle); // controller root guid
            var controllerDeviceObj = DeviceObjectHelper.GetDeviceObject(rootGuid, projectHandle); // device object of controller

            if (Constants.SUPPORT_CONTROLLER_ID_LIST.Any(id => DeviceTypeHelper.IsSameDevice(controllerDeviceObj, id)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Create view.
        /// </summary>
        /// <returns>View.</returns>
        public UserControl Create()
        {
            // Reflection finds the instance constructor whether or not it is public; Single throws
            // unless AxisGroupView has exactly one.
            var ctor = typeof(AxisGroupView).GetTypeInfo().GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Single();
            // Invokes it with no arguments, so that one constructor must take no parameters or
            // Invoke throws.
            return ctor.Invoke(new object[] { }) as UserControl;
        }

        /// <summary>
        /// IDeviceTypeHelper.
        /// </summary>
        protected IDeviceTypeHelper DeviceTypeHelper => devTypeHelper ?? APEnvironment.UtilityAllocator.GetUtility<IDeviceTypeHelper>();

        /// <summary>
        /// IProjectStructureHelper.
        /// </summary>
        protected IProjectStructureHelper ProjectStruHelper => projectStruHelper ?? APEnvironment.PSHelper;

        /// <summary>
        /// IDeviceObjectHelper.
        /// </summary>
        protected IDeviceObjectHelper DeviceObjectHelper => deviceObjectHelper ?? APEnvironment.DeviceObjectHelper;
        /// <summary>
        /// Set only by the test constructor; under the MEF constructor all three stay null and the
        /// properties use APEnvironment.
        /// </summary>
        private readonly IDeviceTypeHelper devTypeHelper;
        private readonly IProjectStructureHelper projectStruHelper;
        private readonly IDeviceObjectHelper deviceObjectHelper;
    }
}
