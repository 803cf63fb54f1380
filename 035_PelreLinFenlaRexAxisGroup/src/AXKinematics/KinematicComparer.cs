/*
 * Supplies the kinematic part of a project comparison for axis groups. Match finds the root
 * controller of the object and checks it against the supported controller ID list.
 * CreateKinematicContents builds a Kinematic title node holding an Axis Mapping node, with one
 * numbered child per entry of the axis list, followed by a Parameters node for the remaining
 * parameters. Each value node carries a setter that writes a merged value into a target axis group
 * by removing and re-adding the parameter.
 */
#region using

using System;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.AxisGroup.AxisGroupComparer;
using PelreLin.FenlaRex.AxisGroup.AxisGroupObject;
using PelreLin.FenlaRex.AxisGroup.AXKinematics;
using PelreLin.FenlaRex.AxisGroup.Itf;
using PelreLin.FenlaRex.AxisGroup.Resources;
using PelreLin.FenlaRex.Core.Utilities;

#endregion

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics
{
    [TypeGuid("{454CAABA-C6A9-46FE-A991-92C36E99CEC2}")]
    public class KinematicComparer : IDiaKinematicComparer
    {
        private readonly IDeviceTypeHelper _devTypeHelper;

        public KinematicComparer()
        {
        }

        public KinematicComparer(IDeviceTypeHelper deviceTypeHelper)
        {
            _devTypeHelper = deviceTypeHelper;
        }

        public bool Match(int projectHandle, System.Guid objectGuid)
        {
            if (objectGuid.Equals(System.Guid.Empty))
            {
                // An empty guid is rejected with ArgumentException before any project lookup.
                throw new System.ArgumentException("Guid Empty!");
            }

            System.Guid rootControllerGuid = APEnvironment.PSHelper.GetRootControllerGuid(objectGuid, projectHandle);
            IDeviceObject controllerDeviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(rootControllerGuid, projectHandle);

            // True when the root controller matches any supported ID, compared through
            // IsSameDevice.
            return Constants.SUPPORT_CONTROLLER_ID_LIST.Any(id => DeviceTypeHelper.IsSameDevice(controllerDeviceObj, id));
        }

        public IDiffGenericNode CreateKinematicContents(IDiaAxisGroupObject agObject)
        {
            DiffNodeTitle nodeKinematic = new DiffNodeTitle(Resource.KINEMATIC);
            DiffNodeTitle nodeAM = null; // Axis Mapping (Axis Mapping 需要有下一層節點)
            DiffNodeTitle nodeParams = null;
            DiffNodeTitle nodeAxis = null;
            DiffNodeTitle nodeParam = null;

            bool hasAM = false;
            bool hasParams = false;
            int nAxisCount = 0;

            // All six axis slots are listed whether or not the group defines them, so every
            // comparison gets children labelled "0" to "5" in list order.
            foreach (string axisName in Constants.AXIS_LIST)
            {
                // 新增 Axis Mapping 的 Node
                if (!hasAM)
                {
                    nodeAM = new DiffNodeTitle(Resource.PRINT_AXIS_MAPPING);
                    hasAM = true;
                }

                nodeAxis = new DiffNodeTitle(nAxisCount.ToString(NumberFormatInfo.InvariantInfo));

                // The name match ignores case; a null agObject also ends in the placeholder
                // branch.
                IDiaParameterValue axisParameter = agObject?.Kinematic.Params.Find((param) => param.Name.Equals(axisName, System.StringComparison.OrdinalIgnoreCase));

                if (null == axisParameter)
                {
                    // A missing axis gets a placeholder with TEMP_ID and an empty value; if that
                    // node is merged, the parameter is written with TEMP_ID as its id.
                    IDiaParameterValue tempParameter = new ParameterValue(axisName, Constants.TEMP_ID, string.Empty);
                    nodeAxis.AddChild(DiffNodeValueAxisMapping(tempParameter));
                }
                else
                {
                    nodeAxis.AddChild(DiffNodeValueAxisMapping(axisParameter));
                }

                nodeAM.AddChild(nodeAxis);

                nAxisCount++;
            }

            // 如果 kinematic 是由 FBD 帶進去的，return 直接會是 null
            if (agObject != null)
            {
                // Sorting by Id gives a fixed order for the parameter nodes.
                foreach (var parameter in agObject.Kinematic.Params.OrderBy((param) => param.Id))
                {
                    // Skips parameters with Id 0 and any whose name is an axis slot, since those
                    // are already under Axis Mapping.
                    if (!parameter.Id.Equals(0) && !Constants.AXIS_LIST.Any(axis => axis.Equals(parameter.Name, System.StringComparison.OrdinalIgnoreCase)))
                    {
                        // 新增 Parameter 的 Node
                        if (!hasParams)
                        {
                            nodeParams = new DiffNodeTitle(Resource.PRINT_PARAMETERS);
                            hasParams = true;
                        }

                        nodeParam = new DiffNodeTitle(parameter.Name);
                        nodeParam.AddChild(DiffNodeValueParameters(parameter));
                        nodeParams.AddChild(nodeParam);
                    }
                }
            }

            nodeKinematic.AddChild(nodeAM);
            nodeKinematic.AddChild(nodeParams);

            return nodeKinematic;
        }

        private DiffNodeValue<IDiaAxisGroupObject, string> DiffNodeValueAxisMapping(IDiaParameterValue parameter)
        {
            // Axis values are shown unchanged and compared ignoring case, so "Drive1" and "DRIVE1"
            // count as equal.
            return new DiffNodeValue<IDiaAxisGroupObject, string>(parameter.Value, Fun.Id<string>, System.StringComparer.InvariantCultureIgnoreCase, AssignParameter(parameter));
        }

        private DiffNodeValue<IDiaAxisGroupObject, string> DiffNodeValueParameters(IDiaParameterValue parameter)
        {
            return new DiffNodeValue<IDiaAxisGroupObject, string>(parameter.Value, ParameterValueToStr, StringComparer.InvariantCultureIgnoreCase, AssignParameter(parameter));
        }

        private string ParameterValueToStr(string stValue)
        {
            // E.g. a value of 100 is shown as the localized value label followed by " = '100'".
            return string.Format("{0} = '{1}'", Resource.COMPARER_VALUE, stValue);
        }

        private Action<IDiaAxisGroupObject, string> AssignParameter(IDiaParameterValue parameter)
        {
            // The closure captures the source parameter, so its name and id are reused when the
            // value is applied to another axis group.
            return (agObject, stValue) => UpdateParameterDelegate(agObject, parameter, stValue);
        }

        private void UpdateParameterDelegate(IDiaAxisGroupObject agObject, IDiaParameterValue parameter, string stValue)
        {
            // Removing first means the re-added entry replaces the old one, keeping the original
            // id with the new value.
            agObject.Kinematic.RemoveParameter(parameter.Name);
            agObject.Kinematic.AddParameterValue(parameter.Name, parameter.Id, stValue);
        }

        protected IDeviceTypeHelper DeviceTypeHelper
        {
            get
            {
                // An injected helper takes precedence; otherwise the environment utility is
                // fetched on each access.
                if (_devTypeHelper != null)
                {
                    return _devTypeHelper;
                }

                return APEnvironment.UtilityAllocator.GetUtility<IDeviceTypeHelper>();
            }
        }
    }
}
