/*
 * Produces print lines for the tasks and kinematic sections of an axis group. Match uses the same
 * root-controller test as the comparer, through helpers that can be injected, each falling back to
 * the application environment when null. CreateLinesKinematic sorts the parameters by Id and
 * splits them into an Axis Mapping group and a Parameters group, each with a header only when it
 * has entries, and returns the axis group first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AxisGroup.AxisGroupEditor;
using PelreLin.FenlaRex.AxisGroup.AXKinematics;
using PelreLin.FenlaRex.AxisGroup.Itf;
using PelreLin.FenlaRex.AxisGroup.Resources;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics
{
    [TypeGuid("{1889C955-D0CB-4691-AF55-CC70E734EE86}")]
    public class KinematicPrinter : IDiaKinematicPrinter
    {
        private readonly IDeviceTypeHelper devTypeHelper;

        private readonly IProjectStructureHelper projectStruHelper;

        private readonly IDeviceObjectHelper deviceObjectHelper;

        public KinematicPrinter()
        {
        }

        /// <summary>
        /// Lets callers supply the helpers directly; any null argument falls back to the
        /// environment helper when used.
        /// </summary>
        public KinematicPrinter(IDeviceTypeHelper deviceTypeHelper, IProjectStructureHelper mockProjectStruHelper, IDeviceObjectHelper devObjHelper)
        {
            devTypeHelper = deviceTypeHelper;
            projectStruHelper = mockProjectStruHelper;
            deviceObjectHelper = devObjHelper;
        }

        public bool Match(int projectHandle, Guid objectGuid)
        {
            if (objectGuid.Equals(Guid.Empty))
            {
                throw new ArgumentException("Guid Empty!");
            }

            Guid rootControllerGuid = ProjectStruHelper.GetRootControllerGuid(objectGuid, projectHandle);
            IDeviceObject controllerDeviceObj = DeviceObjectHelper.GetDeviceObject(rootControllerGuid, projectHandle);

            if (Constants.SUPPORT_CONTROLLER_ID_LIST.Any(id => DeviceTypeHelper.IsSameDevice(controllerDeviceObj, id)))
            {
                return true;
            }

            return false;
        }

        public IList<IPrintLine> CreateLinesTask(IDiaAxisGroupTask task)
        {
            // Two lines: the tasks category header at indent 1 and the bus task name under it at
            // indent 2.
            return new List<IPrintLine>
            {
                new PrintLine(Resource.CATEGORY_NAME_TASKS, string.Empty, Utility.Indent(1)),
                new PrintLine(Resource.AXIS_GROUP_BUS_TASKS, task.BusTaskName, Utility.Indent(2))
            };
        }

        public IList<IPrintLine> CreateLinesKinematic(IDiaKinematic kinematic)
        {
            List<IPrintLine> printLines = new List<IPrintLine>();
            List<IPrintLine> axisMapping = new List<IPrintLine>();
            List<IPrintLine> parameters = new List<IPrintLine>();

            bool hasAM = false;
            bool hasX = false;

            int nAxisCount = 0;

            foreach (var parameter in kinematic.Params.OrderBy((param) => param.Id))
            {
                // Axis slots are recognised by name ignoring case. Unlike the comparer, parameters
                // with Id 0 are not skipped and land under Parameters.
                if (Constants.AXIS_LIST.Any(axis => axis.Equals(parameter.Name, System.StringComparison.OrdinalIgnoreCase)))
                {
                    // 新增 Axis Mapping 的 Node
                    if (!hasAM)
                    {
                        axisMapping.Add(new PrintLine(Resource.PRINT_AXIS_MAPPING, string.Empty, Utility.Indent(1)));
                        hasAM = true;
                    }

                    // Axes are numbered by position among the axis parameters present, not by
                    // slot. If only AxisX and AxisZ exist, they print as 0 and 1, with their
                    // values in double quotes.
                    axisMapping.Add(new PrintLine(nAxisCount.ToString(NumberFormatInfo.InvariantInfo), $"\"{parameter.Value}\"", Utility.Indent(2)));

                    nAxisCount++;
                }
                else
                {
                    // 新增 Parameter 的 Node
                    if (!hasX)
                    {
                        parameters.Add(new PrintLine(Resource.PRINT_PARAMETERS, string.Empty, Utility.Indent(1)));
                        hasX = true;
                    }

                    // Other parameters print under their own name, e.g. lrMaxVelocityLimit_INPUT
                    // with value 100 prints that name and "100" with the quotes.
                    parameters.Add(new PrintLine(parameter.Name, $"\"{parameter.Value}\"", Utility.Indent(2)));
                }
            }

            // Axis lines come before parameter lines whatever their Ids; a kinematic with no
            // parameters gives an empty list.
            printLines.AddRange(axisMapping);
            printLines.AddRange(parameters);

            return printLines;
        }

        protected IDeviceTypeHelper DeviceTypeHelper
        {
            get
            {
                if (devTypeHelper == null)
                {
                    // Without an injected helper the environment utility is fetched on each
                    // access.
                    return APEnvironment.UtilityAllocator.GetUtility<IDeviceTypeHelper>();
                }

                return devTypeHelper;
            }
        }

        protected IProjectStructureHelper ProjectStruHelper => projectStruHelper ?? APEnvironment.PSHelper;

        protected IDeviceObjectHelper DeviceObjectHelper => deviceObjectHelper ?? APEnvironment.DeviceObjectHelper;
    }
}
