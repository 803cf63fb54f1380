using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AxisGroup.AxisGroupObject;
using PelreLin.FenlaRex.AxisGroup.Itf;
using PelreLin.FenlaRex.AxisGroup.Resources;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.ControlLib;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics
{
    /// <summary>
    /// KinematicProvider.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{CBC4AC91-A511-47FD-B206-48614738F372}")]
    public partial class KinematicProvider : IDiaKinematicProvider
    {
        /// <summary>
        /// Motion Parameter Displayed Name Mapping.
        /// </summary>
        private static readonly Dictionary<string, string> MOTION_PARAMETERS =
            new Dictionary<string, string>
            {
                { Constants.MAX_VELOCITY_LIMIT, Resource.MAX_VELOCITY_LIMIT },
                { Constants.MAX_ACCELERATION_LIMIT, Resource.MAX_ACCELERATION_LIMIT },
                { Constants.MAX_DECELERATION_LIMIT, Resource.MAX_DECELERATION_LIMIT },
                { Constants.MAX_JERK_LIMIT, Resource.MAX_JERK_LIMIT },
            };

        /// <summary>
        /// GVL to implement --global-init-slot.
        /// </summary>
        private readonly string GVL_INIT_SLOT = "{attribute 'global_init_slot' := '60001'}\n";

        /// <summary>
        /// interface Template.
        /// </summary>
        private readonly string INTERFACE_TEMPLATE_FB =
                        "FUNCTION_BLOCK {0} EXTENDS DMC_AXIS_GROUP_REF\r\n" +
                        "VAR_INPUT\r\n    " +
                        "{1}\r\n" +
                        "END_VAR";

        /// <summary>
        /// Posison pragma(Intellisense_Between_IEC_VariableDeclaration).
        /// </summary>
        private readonly string GVL_ATTRIBUTE_GENERATED_INTELLISENSE = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{{attribute '{0}' := '{1}'}}", "generated_intellisense_item", GuidsHelper.FromType<InputAssistantItemProvider>());

        /// <summary>
        /// 'Linkalways' attribute with GVL template(Axis List Exists).
        /// </summary>
        private readonly string GVL_ATTRIBUTE_LINK_ALWAYS_PRECOMPILE_COMPLETE_TEMPLATE =
            "{{attribute 'linkalways'}}\n" +
            "{0}\n" +
            "VAR_GLOBAL\n    " +
            "{0}\n    " +
            "{1} : {2} := ({3}) ;\r\n" +
            "{4}\n" +
            "END_VAR";

        /// <summary>
        /// 'Linkalways' attribute with GVL template(Axis list not exists).
        /// </summary>
        private readonly string GVL_ATTRIBUTE_LINK_ALWAYS_PRECOMPILE_INCOMPLETE_TEMPLATE =
            "{{attribute 'linkalways'}}\n" +
            "{0}\n" +
            "VAR_GLOBAL\n    " +
            "{0}\n    " +
            "{1} : DMC_AXIS_GROUP_REF ;\n" +
            "END_VAR";

        /// <summary>
        /// 'Linkalways' attribute with ErrorGVL template.
        /// </summary>
        private readonly string GVL_ERROR_ATTRIBUTE_LINK_ALWAYS_TEMPLATE =
            "{{attribute 'linkalways'}}\n" +
            "VAR_GLOBAL\n    " +
            "{0}\n" +
            "END_VAR";

        /// <summary>
        /// Injected services. Each one is null when the parameterless constructor is used, and the
        /// matching protected property below then falls back to an APEnvironment service.
        /// </summary>
        private readonly IDiaLanguageModelService _lmSvc;
        private readonly IDeviceTypeHelper _devTypeHelper;
        private readonly IProjectStructureHelper _projectStruHelper;
        private readonly IDeviceObjectHelper _deviceObjectHelper;

        /// <summary>
        /// Leaves every injected field null, so every service lookup goes through the APEnvironment
        /// fallbacks.
        /// </summary>
        public KinematicProvider()
        {
        }

        /// <summary>
        /// Stores the given helpers. Passing null for any argument keeps that property's
        /// APEnvironment fallback.
        /// </summary>
        public KinematicProvider(IDiaLanguageModelService lmService, IDeviceTypeHelper deviceTypeHelper, IProjectStructureHelper mockProjectStruHelper, IDeviceObjectHelper devObjHelper)
        {
            _lmSvc = lmService;
            _devTypeHelper = deviceTypeHelper;
            _projectStruHelper = mockProjectStruHelper;
            _deviceObjectHelper = devObjHelper;
        }

        /// <inheritdoc/>
        public bool Match(int projectHandle, Guid objectGuid)
        {
            // An empty guid is rejected before any project lookup is made.
            if (objectGuid.Equals(Guid.Empty))
            {
                throw new ArgumentException("Guid Empty!");
            }

            // Resolves the controller at the root of the object's tree and then its device object,
            // so the check is made against the controller and not against the object itself.
            var root = ProjectStruHelper.GetRootControllerGuid(objectGuid, projectHandle);
            var controllerDeviceObj = DeviceObjectHelper.GetDeviceObject(root, projectHandle);

            // True when the controller is the same device as any id in SUPPORT_CONTROLLER_ID_LIST;
            // an empty list gives false.
            if (Constants.SUPPORT_CONTROLLER_ID_LIST.Any(id =>
            {
                return DeviceTypeHelper.IsSameDevice(controllerDeviceObj, id);
            }))
                return true;
            return false;
        }

        /// <inheritdoc/>
        public IDiaKinematic CreateKinematic(IDiaAxisGroupObject ag)
        {
            // A null group raises ArgumentException, not ArgumentNullException.
            if (ag == null)
            {
                throw new ArgumentException("ag is null!");
            }

            // Delegates creation to the axis group itself, keyed by its FB instance name.
            return ag.CreateKinematic(ag.FBInstanceName);
        }

        /// <inheritdoc/>
        public ILMPOU CreatePOU(ILanguageModelBuilder3 lmBuilder, IDiaAxisGroupObject ag)
        {
            // Derives the FB type name from the instance name, so "1" becomes
            // "_DeltaAxisGroupFB_ag1". CreateGVL builds the same string as the GVL variable's
            // type, so the two prefixes must change together.
            var fbInstanceName = "_DeltaAxisGroupFB_ag" + ag.FBInstanceName;

            string interfaceDec = string.Format(CultureInfo.InvariantCulture, INTERFACE_TEMPLATE_FB, fbInstanceName, Pragma.MessageGuid(ag.MetaObject.ObjectGuid));

            return LMService.CreatePOU(lmBuilder, false, fbInstanceName, ag.MetaObject.ObjectGuid, interfaceDec, string.Empty);
        }

        /// <inheritdoc/>
        public ILMGlobVarlist CreateGVL(ILanguageModelBuilder3 lmBuilder, IDiaAxisGroupObject ag, Guid gvlGuid)
        {
            // GVL name from the same instance name; "1" becomes "DeltaAxisGroupGVL_ag1".
            string gvlName = "DeltaAxisGroupGVL_ag" + ag.FBInstanceName;
            string fbName = "_DeltaAxisGroupFB_ag" + ag.FBInstanceName;
            // The initializing template is used only while a project is loaded. Otherwise the
            // variable is declared as a plain DMC_AXIS_GROUP_REF with no initializer.
            bool isProjectLoaded = Utility.IsProjectLoaded();
            string gvlInterface = string.Empty;
            if (isProjectLoaded)
            {
                StringBuilder paramInit = new StringBuilder();
                // Builds a comma-separated initializer list in Params order. The separator goes
                // before every entry except the first, so three parameters give "a, b, c"; with no
                // parameters the parentheses stay empty.
                foreach (var parameterValue in ag.Kinematic.Params)
                {
                    if (paramInit.Length != 0)
                    {
                        paramInit.Append(", ");
                    }

                    // Parameters whose names match AXIS_LIST case-insensitively get axis-reference
                    // init code; the continue keeps them out of the constant-value branch that
                    // handles all other parameters.
                    if (Constants.AXIS_LIST.Any((axis) => { return axis.Equals(parameterValue.Name, StringComparison.OrdinalIgnoreCase); }))
                    {
                        paramInit.Append(LMService.ParamInitCode(AxisGroupPositionPart.AXIS_REF_4I, parameterValue));
                        continue;
                    }

                    paramInit.Append(LMService.ParamInitCode(AxisGroupPositionPart.CONSTANT_VALUE, parameterValue));
                }

                gvlInterface = string.Format(
                                    CultureInfo.InvariantCulture,
                                    GVL_ATTRIBUTE_LINK_ALWAYS_PRECOMPILE_COMPLETE_TEMPLATE,
                                    GVL_ATTRIBUTE_GENERATED_INTELLISENSE,
                                    ag.FBInstanceName,
                                    fbName,
                                    paramInit,
                                    Pragma.MessageGuid(ag.MetaObject.ObjectGuid));
            }
            else
            {
                gvlInterface = string.Format(
                                   CultureInfo.InvariantCulture,
                                   GVL_ATTRIBUTE_LINK_ALWAYS_PRECOMPILE_INCOMPLETE_TEMPLATE,
                                   GVL_ATTRIBUTE_GENERATED_INTELLISENSE,
                                   ag.FBInstanceName);
            }

            // The init-slot attribute is put in front of both template variants, so it always
            // heads the GVL text.
            gvlInterface = GVL_INIT_SLOT + gvlInterface;
            return LMService.CreateGVL(lmBuilder, false, gvlName, gvlGuid, gvlInterface, ag.MetaObject.ObjectGuid);
        }

        /// <inheritdoc/>
        public ILMGlobVarlist CreateErrorGVL(ILanguageModelBuilder3 lmBuilder, IDiaAxisGroupObject ag, Guid gvlGuid)
        {
            // Distinct from the main GVL name by its leading underscore and "_Error" part, so both
            // lists can exist for one group.
            string gvlName = "_DeltaAxisGroupGVL_Error_ag" + ag.FBInstanceName;
            // Collects messages in a fixed order: axis errors first, then motion parameters in
            // MOTION_PARAMETERS order.
            var msgList = new List<Msg>();

            // Validate required axis
            var errorMsgList = CheckAxesErrors(ag);
            if (errorMsgList.Count > 0)
            {
                msgList.AddRange(errorMsgList);
            }

            // Validate motion parameters
            foreach (var param in MOTION_PARAMETERS)
            {
                // Appends to msgList through the ref argument; parameters that are absent add
                // nothing.
                ValidateMotionParameter(ag, param.Key, param.Value, ref msgList);
            }

            var stringBuilder = new StringBuilder();
            foreach (var msg in msgList)
            {
                stringBuilder.AppendFormat("{0}\n", Pragma.Message(msg));
            }

            var gvlInterface = string.Format(CultureInfo.InvariantCulture, GVL_ERROR_ATTRIBUTE_LINK_ALWAYS_TEMPLATE, stringBuilder);

            // Registered under the same owner object guid as the main GVL.
            return LMService.CreateGVL(lmBuilder, false, gvlName, gvlGuid, gvlInterface, ag.MetaObject.ObjectGuid);
        }

        private List<Msg> CheckAxesErrors(IDiaAxisGroupObject ag)
        {
            var msgList = new List<Msg>();

            // Axis X, Y and Z should exist at least one.
            if (!ag.Kinematic.Params.Any((param) =>
                    param.Name.Equals(Constants.AXIS_X) || param.Name.Equals(Constants.AXIS_Y) || param.Name.Equals(Constants.AXIS_Z)))
            {
                msgList.Add(new Msg(Msg.ESeverity.ERROR, Resource.ERROR_GVL_SHOULD_MAP_ONE_AXIS_AT_LEAST, ag.MetaObject.ObjectGuid, 0));
            }

            // Validate Axes when kinematic contains parameters.
            if (ag.Kinematic.Params.Count > 0)
            {
                ValidateAxes(ag, ref msgList);
                ValidateBusTasks(ag, ref msgList);
            }

            return msgList;
        }

        /// <summary>
        /// Validate Axes.
        /// </summary>
        /// <param name="ag">AxisGroupObject.</param>
        /// <param name="msgList">msgList.</param>
        internal void ValidateAxes(IDiaAxisGroupObject ag, ref List<Msg> msgList)
        {
            // Each axis is checked on its own, so one call can add several messages.
            foreach (var axis in Constants.AXIS_LIST)
            {
                ValidateSpecificAxis(ag, axis, ref msgList);
            }
        }

        /// <summary>
        /// Validate specific axis.
        /// </summary>
        /// <param name="ag">AxisGroupObject.</param>
        /// <param name="axisToValidate">axisName.</param>
        /// <param name="msgList">msgList.</param>
        /// <returns>Validate specific axis result.</returns>
        internal bool ValidateSpecificAxis(IDiaAxisGroupObject ag, string axisToValidate, ref List<Msg> msgList)
        {
            // Find returns the first parameter with this name. An axis that is not mapped is not
            // an error here.
            var parameter = ag.Kinematic.Params.Find((param) =>
            {
                return param.Name.Equals(axisToValidate);
            });

            if (parameter == null)
            {
                return true;
            }

            // Position of this parameter's axis-reference part, so messages are attached to that
            // parameter.
            long position = new AxisGroupPosition(AxisGroupPositionPart.AXIS_REF_4I, parameter.Id, 0).PositionLM;

            // Treats the parameter value as an object name and looks it up under the axis group's
            // parent.
            var axisRef = ObjectHelper.FindObjByName(ag.MetaObject.ProjectHandle, ag.MetaObject.ParentObjectGuid, parameter.Value);
            // Fails if the name is unresolved, is not an axis device or is not a supported type.
            // The checks short-circuit in that order, and all three give the same not-identifier
            // message containing the value.
            if (axisRef == null || !ObjectHelper.IsAxisDevice(axisRef) || !IsSupportedType(axisRef))
            {
                // Not Axis Identifier.
                var message = string.Format(CultureInfo.CurrentCulture, Resource.ERROR_MESSAGE_NOT_IDENTIFIER, parameter.Value);
                msgList.Add(new Msg(Msg.ESeverity.ERROR, message, ag.MetaObject.ObjectGuid, position));
                return false;
            }

            // Multiple axes mapping to the same identifier.
            var otherAxisList = new List<string>(Constants.AXIS_LIST);
            otherAxisList.Remove(axisToValidate);
            foreach (var axis in otherAxisList)
            {
                var otherParameter = ag.Kinematic.Params.Find((param) =>
                {
                    return param.Name.Equals(axis);
                });

                if (otherParameter == null)
                {
                    continue;
                }

                var otherAxisRef = ObjectHelper.FindObjByName(ag.MetaObject.ProjectHandle, ag.MetaObject.ParentObjectGuid, otherParameter.Value);

                // Compares by object guid. When X and Y both name "Axis1", validating X flags X's
                // position and validating Y flags Y's, so each side gets its own message. Only the
                // first clash per axis is reported.
                if ((otherAxisRef != null) && otherAxisRef.ObjectGuid == axisRef.ObjectGuid)
                {
                    msgList.Add(new Msg(Msg.ESeverity.ERROR, Resource.ERROR_MESSAGE_MAPPING_MULTIPLE, ag.MetaObject.ObjectGuid, position));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Validate Motion parameters.
        /// </summary>
        /// <param name="ag">AxisGroupObject.</param>
        /// <param name="parameterName">Parameter Name.</param>
        /// <param name="parameterDisplayName">Parameter Displayed Name.</param>
        /// <param name="msgList">Message List.</param>
        /// <returns>Validate motion parameter result.</returns>
        internal bool ValidateMotionParameter(IDiaAxisGroupObject ag, string parameterName, string parameterDisplayName, ref List<Msg> msgList)
        {
            var parameter = ag.Kinematic.Params.Find((param) =>
            {
                return param.Name.Equals(parameterName);
            });

            if (parameter == null)
            {
                return true;
            }

            // Position of the constant-value part of this parameter.
            long position = new AxisGroupPosition(AxisGroupPositionPart.CONSTANT_VALUE, parameter.Id, 0).PositionLM;

            // Only null or empty values are rejected; any non-empty text passes this check.
            if (string.IsNullOrEmpty(parameter.Value))
            {
                // Invalid Motion parameters, only double value can be used. Value = xxx
                var message = $"{parameterDisplayName} {PelreLin.FenlaRex.ControlLib.Resources.DOUBLE_VALUE_SCOPE}";
                msgList.Add(new Msg(Msg.ESeverity.ERROR, message, ag.MetaObject.ObjectGuid, position));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false as soon as any non-null FB instance in any required library is
        /// unsupported. Null libraries and FBs are skipped, and no libraries gives true.
        /// </summary>
        private bool IsSupportedType(IDeviceObject2 devObj, IConnector2 conn2)
        {
            // Get library list
            foreach (IRequiredLib lib in conn2.DriverInfo.RequiredLibs)
            {
                if (lib == null)
                {
                    continue;
                }

                // Get fb list
                foreach (IFbInstance fb in lib.FbInstances)
                {
                    if (fb == null)
                    {
                        continue;
                    }

                    if (!IsSupportedType(devObj, fb))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private bool IsSupportedType(IDeviceObject2 devObj, IFbInstance fbInstance)
        {
            // Get fb item name of Axis
            var fbName = fbInstance.FbName;

            // Check diagnostics fb
            if (devObj.DriverInfo is IDriverInfo8 driverInfo && driverInfo.EnableDiagnosis)
            {
                var diagConverter = (fbInstance as IFbInstance3).FbNameDiag;
                if (!string.IsNullOrEmpty(diagConverter))
                {
                    fbName = diagConverter;
                }
            }

            // Can NOT exist unsupported axis type
            return !Constants.AXIS_TYPE_FILTER_LIST.Any((item) => item.Contains(fbName));
        }

        /// <inheritdoc/>
        public BusTask DetermineBusTask(IDiaAxisGroupObject ag)
        {
            // Starts empty. The first axis that resolves to a device fills it, and later axes are
            // compared against it.
            BusTask consistencyTask = new BusTask()
            {
                axisName = string.Empty,
                busName = string.Empty,
                busGuid = Guid.Empty,
            };

            var msgList = new List<Msg>();

            foreach (var axis in Constants.AXIS_LIST)
            {
                // On the first mismatch, returns a hint naming the offending axis with an empty
                // guid. The local msgList is discarded; only the returned BusTask matters.
                if (!ValidateBusTask(ag, axis, ref consistencyTask, ref msgList))
                {
                    return new BusTask()
                    {
                        axisName = axis,
                        busName = Resource.TASK_HINT_TEXT,
                        busGuid = Guid.Empty,
                    };
                }
            }

            // An empty axis name means no mapped axis resolved to a bus-capable device, so only
            // the hint text is returned.
            if (string.IsNullOrEmpty(consistencyTask.axisName))
            {
                // Bus task hint without axis name
                return new BusTask()
                {
                    axisName = consistencyTask.axisName,
                    busName = Resource.TASK_HINT_TEXT,
                    busGuid = Guid.Empty,
                };
            }
            else
            {
                // Existing axis bus task
                return new BusTask()
                {
                    axisName = consistencyTask.axisName,
                    busName = consistencyTask.busName,
                    busGuid = consistencyTask.busGuid,
                };
            }
        }

        /// <summary>
        /// Validate Bus Tasks.
        /// </summary>
        /// <param name="ag">Axis Group Object.</param>
        /// <param name="msgList">msgList.</param>
        internal void ValidateBusTasks(IDiaAxisGroupObject ag, ref List<Msg> msgList)
        {
            // Each axis in turn serves as the reference for the others.
            foreach (var axis in Constants.AXIS_LIST)
            {
                ValidateSpecificBusTask(ag, axis, ref msgList);
            }
        }

        /// <summary>
        /// Validate specific bus task.
        /// </summary>
        /// <param name="ag">Axis Group Object.</param>
        /// <param name="axisToValidate">Axis Name.</param>
        /// <param name="msgList">msgList.</param>
        /// <returns>Validate specific bus task result.</returns>
        internal bool ValidateSpecificBusTask(IDiaAxisGroupObject ag, string axisToValidate, ref List<Msg> msgList)
        {
            // Validation task
            var otherAxisList = new List<string>(Constants.AXIS_LIST);
            // Copy of the list without the reference axis; AXIS_LIST itself stays unchanged.
            otherAxisList.Remove(axisToValidate);

            BusTask busTask = new BusTask()
            {
                axisName = string.Empty,
                busName = string.Empty,
                busGuid = Guid.Empty,
            };

            // With busTask still empty, this call can only fill it, so its result is ignored. If
            // the reference axis is unmapped or unresolved, busTask stays empty and there is
            // nothing to compare.
            ValidateBusTask(ag, axisToValidate, ref busTask, ref msgList);
            if (string.IsNullOrEmpty(busTask.axisName))
            {
                return true;
            }

            // Other axis analysis
            foreach (var otherAxis in otherAxisList)
            {
                // Stops at the first other axis on a different task. With X on task A and Y on
                // task B, seeding X reports at Y and seeding Y reports at X, giving two messages.
                if (!ValidateBusTask(ag, otherAxis, ref busTask, ref msgList))
                {
                    return false;
                }
            }

            return true;
        }

        private bool ValidateBusTask(IDiaAxisGroupObject ag, string axisToValidate, ref BusTask busTask, ref List<Msg> msgList)
        {
            // Unmapped axes and unresolved names pass here; unresolved names are reported by
            // ValidateSpecificAxis instead.
            var parameter = ag.Kinematic.Params.Find((param) =>
            {
                return param.Name.Equals(axisToValidate);
            });

            if (parameter == null)
            {
                return true;
            }

            var axisRef = ObjectHelper.FindObjByName(ag.MetaObject.ProjectHandle, ag.MetaObject.ParentObjectGuid, parameter.Value);
            if (axisRef == null)
            {
                return true;
            }

            // Only devices exposing IDeviceObject16 take part. Others pass without changing
            // busTask.
            var devObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(axisRef.ObjectGuid, axisRef.ProjectHandle) as IDeviceObject16;
            if (devObj != null)
            {
                var txpdoTask = devObj.GetBusTask(out long taskAssignmentType);

                if (!string.IsNullOrEmpty(busTask.axisName))
                {
                    // Judge consistent condition
                    if (!ObjectHelper.GetStub(ag.MetaObject.ProjectHandle, txpdoTask).Name.Equals(busTask.busName, StringComparison.Ordinal))
                    {
                        // Inconsistent error msg.
                        long position = new AxisGroupPosition(AxisGroupPositionPart.AXIS_REF_4I, parameter.Id, 0).PositionLM;
                        // The message names the reference axis and this axis, and is positioned at
                        // this axis's reference parameter.
                        msgList.Add(new Msg(Msg.ESeverity.ERROR, string.Format(CultureInfo.CurrentCulture, Resource.ERROR_MESSAGE_BUSTASK_DIFFERENT, busTask.axisName, axisToValidate), ag.MetaObject.ObjectGuid, position));
                        return false;
                    }
                }
                else
                {
                    // The first resolved axis becomes the reference, recording its task name and
                    // guid.
                    busTask = new BusTask()
                    {
                        axisName = axisToValidate,
                        busName = ObjectHelper.GetStub(ag.MetaObject.ProjectHandle, txpdoTask).Name,
                        busGuid = txpdoTask,
                    };
                }
            }

            return true;
        }

        /// <summary>
        /// The injected service wins, otherwise the APEnvironment one is used. Being virtual, it
        /// can be overridden by subclasses.
        /// </summary>
        protected virtual IDiaLanguageModelService LMService
        {
            get
            {
                return _lmSvc ?? APEnvironment.LanguageModelService;
            }
        }

        /// <summary>
        /// Has no injected field; it always returns the APEnvironment axis group helper unless
        /// overridden.
        /// </summary>
        protected virtual IDiaObjectHelperProvider ObjectHelper
        {
            get
            {
                return APEnvironment.AxisGroupObjectHelper;
            }
        }

        protected IDeviceTypeHelper DeviceTypeHelper
        {
            get
            {
                // The injected helper if present, otherwise one obtained from the utility
                // allocator on each access.
                return _devTypeHelper ?? APEnvironment.UtilityAllocator.GetUtility<IDeviceTypeHelper>();
            }
        }

        protected IProjectStructureHelper ProjectStruHelper
        {
            get
            {
                // The injected helper if present, otherwise the environment's project structure
                // helper.
                return _projectStruHelper ?? APEnvironment.PSHelper;
            }
        }

        protected IDeviceObjectHelper DeviceObjectHelper
        {
            get
            {
                // The injected helper if present, otherwise the environment's device object
                // helper. ValidateBusTask calls APEnvironment directly instead of using this
                // property.
                return _deviceObjectHelper ?? APEnvironment.DeviceObjectHelper;
            }
        }
    }
}
