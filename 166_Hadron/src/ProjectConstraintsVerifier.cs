/*
 * Checks a project against platform constraints and reports every violation as an error message
 * added to CompilationMessageStore. Before a compile, for projects whose PLC device passes the
 * NextoHX target check, it runs the redundancy, Nexto rack count, ProtTask, license and IO mapping
 * output checks, and only then calls the base handler. After location, the same kind of project
 * gets its redundant memory and event routing cross settings verified. The _isCompiling flag is
 * set in OnBeforeCompile and cleared in OnAfterCompile, and it gates the registered-area check
 * that runs when a redundancy object is modified, so that check reports only between those two
 * events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using CodeBase;
using CodeBase.CommonInterfaces;
using CodeBase.Enuns;
using CodeBase.Extensions;
using CodeBase.Messages;
using CodeBase.Objects;
using Hadron.Devices.DeviceData.Modules.PowerSupply;
using Hadron.ProjectConstraintsVerifiers.EventsRountingCrossSetting;
using Key;
using Evsatro.Devices.Configurations.Helpers;
using Evsatro.Utilities;
using ShapeMakerManager;
using Waa.Devices;
using Waa.Devices.Configurations.Helpers;
using Waa.Devices.ElreViaDevices;
using Waa.Devices.DeviceData;
using Waa.Devices.DeviceData.DevicesBase;
using Waa.Devices.DeviceData.Modules;
using Waa.Devices.ShapeControllers.DevicesBase;
using Waa.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.TaskConfig;

namespace Hadron
{   
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{5C2BB38A-4A22-4f0c-A9A2-E52644CEE6FC}")]
    [PELTELOR.ElreVia.Core.Components.SystemInterface("Hadron.ProjectConstraintsVerifier")]
    public class ProjectConstraintsVerifier : BaseProjectConstraintsVerifier
    {
        /// <summary>
        /// Upper limit on Nexto family racks, counted over all available configurations; 15 racks
        /// pass and 16 give one error.
        /// </summary>
        private const int MaximumNumberNextoRacks = 15;
        /// <summary>
        /// Slot in rack 0 that must hold a power supply in a redundant pair;
        /// SecondaryPowerSupplyValidSlot must also be filled.
        /// </summary>
        private const int PrimaryPowerSupplyValidSlot = 0;
        private const int SecondaryPowerSupplyValidSlot = 1;
        /// <summary>
        /// Category id passed to GetDevicesByCategory to list the power supply devices of the
        /// project.
        /// </summary>
        private const int PowerSupplyCategoryId = 48000;
        /// <summary>
        /// True from OnBeforeCompile until OnAfterCompile; VerifyRegisteredAreas reports nothing
        /// while it is false.
        /// </summary>
        private bool _isCompiling;

        public ProjectConstraintsVerifier()
        {
            _isCompiling = false;
        }

        #region Overriden Methods

        public override void OnAllSystemInstancesAvailable()
        {
            base.OnAllSystemInstancesAvailable();
            // Sends every modified object to OnObjectModified, which acts only on redundancy
            // objects of matching targets.
            AP.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
        }

        protected override void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            // Set before the target check, so the flag is true for the whole compile even when the
            // checks below are skipped.
            _isCompiling = true;
            var primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            var deviceIdentification = CodeObject.Finder.GetPlcDeviceIdentificationFrom
                                            (CodeObject.Stubber.ToStub(primaryProject, e.ApplicationGuid));
            // Other targets skip all checks below, including the base handler.
            if (!AP.NextoHX.Looks.Target.IsDevice(deviceIdentification))
                return;

            // Runs first because it also refreshes the IO redundancy area before checking
            // redundancy constraints.
            VerifyRedundancy(primaryProject, e.ApplicationGuid);
            VerifyNumberNextoRacks(primaryProject.Handle);
            VerifyProtTask();
            VerifyLicense(primaryProject.Handle);
            CommonCode.VerifyIoMappingOutputConflicts(primaryProject.Handle, GetType().Assembly);
            // The base checks run only after this class has added its own messages.
            base.OnBeforeCompile(sender, e);
        }

        protected override void AttachEventManager()
        {
            var eventManager = AP.EventMgr;
            // AfterCompile clears _isCompiling; AfterLocation runs the checks that need the
            // located project.
            eventManager.AfterCompile += OnAfterCompile;
            eventManager.AfterLocation += OnAfterLocation;
            base.AttachEventManager();
        }
        #endregion

        #region Verify Code

        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private static void VerifyRedundancy(IProject project, Guid applicationGuid)
        {
            // Computed once here and shared by both redundancy checks below.
            var redundancyInfo = RedundancyHelper.GetRedundancyInfo(project.Handle);

            var redundancyObject = ObjectMgrHelper.FindObject<IRedundancyObject>(project.Handle, null);
            var projectHandle = project.Handle;

            // redundancyObject may be null here, as VerifyRedundancyConstraints checks for that
            // case.
            IORedundancyArea.Update(projectHandle, applicationGuid, redundancyObject);

            VerifyRedundancyConstraints(projectHandle, redundancyObject, redundancyInfo);
            VerifyRedudantPowerSupplies(projectHandle, redundancyInfo);
        }

        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private static void VerifyRedundancyConstraints(int projectHandle, IRedundancyObject redundancyObject, RedundancyInfoEnum redundancyInfo)
        {
            // The profile name is compared ignoring case, so "rtuprofile" also counts as an RTU
            // project.
            var isRtuProject = ProjectInformation.GetProfile(projectHandle).Equals("RtuProfile", StringComparison.OrdinalIgnoreCase);

            // Without a redundancy object nothing is reported. With one, a NotRedundantProject
            // value gives an error, and any other value gives an error unless the project uses the
            // RTU profile.
            if (redundancyObject != null)
            {   
                var cpuDevice = ElreViaDeviceHelper.GetCpuDevice(projectHandle);
                var cpuDevMetaObject = cpuDevice.MetaObject;

                if (redundancyInfo == RedundancyInfoEnum.NotRedundantProject)
                {
                    var message = new Message(projectHandle, Guid.Empty, Strings.ProjectConstraintsVerifier_RedundancyObjectInNonRedundantProject, Severity.Error, false);
                    CompilationMessageStore.AddMessage(message);
                }
                else
                {
                    if (!isRtuProject)
                    {
                        var message = new Message(projectHandle, Guid.Empty, Strings.ProjectConstraintsVerifier_RedundancyProjectShouldBeRTUProfile, Severity.Error, false);
                        CompilationMessageStore.AddMessage(message);
                    }
                }
            }
        }

        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private static void VerifyRedudantPowerSupplies(int projectHandle, RedundancyInfoEnum redundancyInfo)
        {
            // Only a RedundantPair needs both supplies; every other redundancy value skips the
            // check.
            if (redundancyInfo == RedundancyInfoEnum.RedundantPair)
            {
                const int rackNum = 0;
                var existValidSlotPSU0 = false;
                var existValidSlotPSU1 = false;

                var powerSupplies = ElreViaDeviceHelper.GetDevicesByCategory(projectHandle, PowerSupplyCategoryId);

                // A supply counts only if its module data is found, it sits in rack 0 and it is in
                // slot 0 or 1. For example, supplies in rack 0 slot 0 and rack 1 slot 1 leave
                // existValidSlotPSU1 false and give the error.
                foreach (IDeviceObject supplies in powerSupplies)
                {
                    var powerSupplyModule = Configuration.FindDevice(supplies.MetaObject) as ModuleDataBase;
                    if (powerSupplyModule != null 
                        && powerSupplyModule.RackNum == rackNum)
                    {
                        if (powerSupplyModule.RackSlot == PrimaryPowerSupplyValidSlot)
                        {
                          existValidSlotPSU0 = true;  
                        }
                        if (powerSupplyModule.RackSlot == SecondaryPowerSupplyValidSlot)
                        {
                            existValidSlotPSU1 = true;  
                        }
                    }

                    // Stops early once both slots are known to be filled.
                    if (existValidSlotPSU0 && existValidSlotPSU1)
                        break;
                }

                if (!existValidSlotPSU0 || !existValidSlotPSU1)
                {
                    // The message names both required slot numbers, 0 and 1.
                    var powerSupplyRedundancyMessage = string.Format(CultureInfo.CurrentCulture,
                        Strings.ProjectConstraintsVerifier_RedundancyProjectRequiresPowerSupplyRedundancy,
                        PrimaryPowerSupplyValidSlot, SecondaryPowerSupplyValidSlot);
                    var message = new Message(projectHandle, Guid.Empty, powerSupplyRedundancyMessage, Severity.Error, false);
                    CompilationMessageStore.AddMessage(message);
                }
            }
        }

        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private static void VerifyProtTask()
        {
            // Works on the primary project and does not take a handle like the other checks.
            var projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

            var protPrg = SystemInstances.ObjectMgr
                .GetFirstObject<IPOUObject>(projectHandle, "ProtPrg");
            // Reduced to a bool because only the task's presence matters.
            var protTask = SystemInstances.ObjectMgr.GetFirstObject<ITaskObject>
                (projectHandle, "ProtTask") != null;

            // A ProtPrg POU without a ProtTask task is an error; if ProtPrg is absent, the missing
            // task is allowed here.
            if (protPrg != null && !protTask)
            {
                var protMessage = string.Format(CultureInfo.InvariantCulture, Strings.ProjectConstraintsVerifier_TaskNotFound,
                    "ProtPrg", "ProtTask");
                var message = new Message(projectHandle, Guid.Empty, protMessage, Severity.Error, false);
                CompilationMessageStore.AddMessage(message);
            }

            var iec61850GenInstance = Iec61850.GenerateCode.Iec61850ServerInstance;
            // When there is no ProtTask, an IEC 61850 server instance is also checked through a
            // parameter read with its DeviceEditor.
            if (iec61850GenInstance != null && !protTask)
            {
                var deviceEditor = new DeviceEditor(iec61850GenInstance);
                var iec61850GenSetting = deviceEditor.GetParameter(0, 10, false);

                var iecGenIntance = iec61850GenSetting;
                if (iecGenIntance != null)
                {
                    foreach (var item in iecGenIntance.SubElements.OfType<IDataElement>())
                    {
                        int gcbInfo;
                        // GCBInfo values that do not parse as integers, or that parse to zero, are
                        // ignored.
                        if (int.TryParse(item["GCBInfo"].Value, out gcbInfo) && gcbInfo != 0)
                        {
                            var fastGooseMessage = new Message(projectHandle, iec61850GenInstance.ObjectGuid, Strings.ProjectConstraintsVerifier_FastGoose, Severity.Error);
                            CompilationMessageStore.AddMessage(fastGooseMessage);
                            // Returns after the first match, so at most one FastGoose error is
                            // reported per compile.
                            return;
                        }
                    }
                }
            }

        }

        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Can be safely ignored")]
        private static void VerifyLicense(int projectHandle)
        {
            // Every check below applies only in the "Lite" operation mode; other modes return
            // without messages.
            if (SoftwareInformation.Instance.License.ProductCode.OperationMode == "Lite")
            {
                // Each presence check adds one error however many devices of that type exist.
                bool dnp3ClientPresent = SystemInstances.ObjectMgr.GetAllDevices(projectHandle, "1026 8002").Any();
                bool dnp3ServerPresent = SystemInstances.ObjectMgr.GetAllDevices(projectHandle, "1026 8001").Any();
                bool iec61850ServerPresent = SystemInstances.ObjectMgr.GetAllDevices(projectHandle, "160E 0001").Any();

                if (dnp3ClientPresent)
                {
                    var message = new Message(projectHandle, Guid.Empty, Strings.ProjectConstraintsVerifier_Dnp3ClientNotAllowed, Severity.Error);
                    CompilationMessageStore.AddMessage(message);
                }
                if (dnp3ServerPresent)
                {
                    var message = new Message(projectHandle, Guid.Empty, Strings.ProjectConstraintsVerifier_Dnp3ServerNotAllowed, Severity.Error);
                    CompilationMessageStore.AddMessage(message);
                }
                if (iec61850ServerPresent)
                {
                    var message = new Message(projectHandle, Guid.Empty, Strings.ProjectConstraintsVerifier_Iec61850ServerNotAllowed, Severity.Error);
                    CompilationMessageStore.AddMessage(message);
                }
                // GetNumberOfRacks counts only racks with a qualifying bus expansion module, so a
                // single counted rack is allowed.
                if (GetNumberOfRacks(projectHandle) > 1)
                {
                    var message = new Message(projectHandle, Guid.Empty, Strings.ProjectConstraintsVerifier_BusExpensionNotAllowed, Severity.Error);
                    CompilationMessageStore.AddMessage(message);
                }
                var cpuDevice = ElreViaDeviceHelper.GetCpuDevice(projectHandle);
                if (cpuDevice != null)
                {
                    // Each Ethernet connector of the CPU is checked on its own and gets its own
                    // error, tied to the connector's object guid.
                    foreach (var ethernetConnector in EthernetHelper.EthernetConnectors(cpuDevice))
                    {
                        var redundantLinkEnabledParameter = ParameterHelper.GetConnectorParameter(6, ethernetConnector);
                        // A missing parameter becomes "False", which parses to false; an
                        // unparsable value also leaves the flag false because TryParse sets it to
                        // false.
                        var redundantLinkEnabledValueStr = redundantLinkEnabledParameter == null ? false.ToString() : redundantLinkEnabledParameter.Value;
                        var redundantLinkEnabledBoolValue = false;
                        bool.TryParse(redundantLinkEnabledValueStr, out redundantLinkEnabledBoolValue);

                        var parallelRedundancyProtocolSupportParameter = ParameterHelper.GetConnectorParameter(15, ethernetConnector);
                        var parallelRedundancyProtocolSupportValueStr = parallelRedundancyProtocolSupportParameter == null ? false.ToString() : parallelRedundancyProtocolSupportParameter.Value;
                        var parallelRedundancyProtocolSupportBoolValue = false;
                        bool.TryParse(parallelRedundancyProtocolSupportValueStr, out parallelRedundancyProtocolSupportBoolValue);

                        if (redundantLinkEnabledBoolValue || parallelRedundancyProtocolSupportBoolValue)
                        {
                            var message = new Message(projectHandle, ethernetConnector.MetaObject.ObjectGuid, Strings.ProjectConstraintsVerifier_RedundancyEthernetInterfaceOverLiteVersion, Severity.Error);
                            CompilationMessageStore.AddMessage(message);
                        }
                    }
                }
            }
        }

        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private static int GetNumberOfRacks(int projectHandle)
        {
            // Only the first available configuration is examined; with none the count is 0.
            var configuration = Configuration.GetAvailableConfigurations(projectHandle).FirstOrDefault();

            var result = 0;
            if (configuration == null)
                return result;

            // A rack counts at most once, and only if one of its devices is a bus expansion that
            // is either an NX4000Data in slot TotalSlots - 2 (slot 8 when TotalSlots is 10) or an
            // HX8320Data whose VerifyPowerSupplyPosition returns true.
            foreach (var rack in configuration.GetRacks())
            {
                if (rack.HasConnectedDevices)
                {
                    foreach (var deviceGuid in rack.GetDeviceList())
                    {
                        var deviceDataBase = configuration.GetDevice(deviceGuid);

                        if (deviceDataBase is IBusExpansion)
                        {
                            var nx400 = deviceDataBase as NX4000Data;
                            if (nx400 != null && nx400.RackSlot == nx400.Rack.TotalSlots - 2)
                            {
                                result++;
                                // Leaves the device loop so that the same rack is not counted
                                // twice.
                                break;
                            }

                            var hx8320 = deviceDataBase as HX8320Data;
                            if (hx8320 != null && hx8320.VerifyPowerSupplyPosition())
                            {
                                result++;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private static void VerifyNumberNextoRacks(int projectHandle)
        {
            // Unlike GetNumberOfRacks, this counts racks over every available configuration.
            var configurations = Configuration.GetAvailableConfigurations(projectHandle);
            var count = 0;

            foreach (var configuration in configurations)
            {
                foreach (var rack in configuration.GetDevicesByType(typeof(RackDataBase)))
                {
                    // A rack counts only if its shape device is found and belongs to the Nexto
                    // family.
                    var shapeRack = DeviceBuilder.FindDevice(rack) as RackBase;
                    if (shapeRack != null && shapeRack.Family == DeviceCategories.NextoFamilyId)
                    {
                        count++;
                    }
                }
            }
            if (count > MaximumNumberNextoRacks)
            {
                // A single message is added however far the count exceeds the limit.
                var limitString = string.Format(CultureInfo.InvariantCulture, Strings.LimitNextoRack_Message, MaximumNumberNextoRacks);
                var message = new Message(projectHandle, Guid.Empty, limitString, Severity.Error);
                CompilationMessageStore.AddMessage(message);
            }
        }
        #endregion

        #region Event Handlers
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        { 
            // Reads the modified object so that its PLC target can be checked before anything
            // else.
            var objMetaObject = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);

            var deviceIdentification = CodeObject.Finder.GetPlcDeviceIdentificationFrom
                                               (CodeObject.Stubber.ToStub(objMetaObject));

            if (AP.NextoHX.Looks.Target.IsDevice(deviceIdentification))
            {
                var redundancyObject = objMetaObject.Object as IRedundancyObject;

                // Modifications to objects other than redundancy objects are ignored.
                if (redundancyObject == null)
                    return;

                // This does nothing unless a compile is in progress.
                VerifyRegisteredAreas(e.ProjectHandle, redundancyObject);
            }
        }

        private void OnAfterCompile(object sender, CompileEventArgs e)
        {
            // Ends the window in which VerifyRegisteredAreas reports.
            _isCompiling = false;
        }

        private void OnAfterLocation(object sender, CompileEventArgs e)
        {
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            var deviceIdentification = CodeObject.Finder.GetPlcDeviceIdentificationFrom
                                            (CodeObject.Stubber.ToStub(project, e.ApplicationGuid));
            // Other targets skip both post-location checks.
            if (!AP.NextoHX.Looks.Target.IsDevice(deviceIdentification))
                return;

            var redundancyInfo = RedundancyHelper.GetRedundancyInfo(project.Handle);

            // Redundant memory is verified for RedundantPair and RedundantSingle projects alike.
            if (redundancyInfo == RedundancyInfoEnum.RedundantPair ||
                redundancyInfo == RedundancyInfoEnum.RedundantSingle)
            {
                RedundantMemoryUtils.VerifyRedundantMemory(project);
            }

            // The event routing cross-setting check runs for every matching project, whether
            // redundant or not.
            new EventsRountingCrossSettingVerifier(project.Handle).Verify();            

        }

        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private void VerifyRegisteredAreas(int projectHandle, IRedundancyObject redundancyObject)
        {
            // Outside a compile the method returns without messages.
            if (_isCompiling)
            {
                // Six fixed objects looked up by name; any that does not exist in the project is
                // null and is filtered out below.
                List<IObject> globalVariablesList = new List<IObject>
                {
                    SystemInstances.ObjectMgr.GetFirstObject<IGVLObject>(projectHandle, "Module_Diagnostics"),
                    SystemInstances.ObjectMgr.GetFirstObject<IGVLObject>(projectHandle, "Qualities"),
                    SystemInstances.ObjectMgr.GetFirstObject<IGVLObject>(projectHandle, "Disables"),
                    SystemInstances.ObjectMgr.GetFirstObject<IGVLObject>(projectHandle, "IOQualities"),
                    SystemInstances.ObjectMgr.GetFirstObject<IPOUObject>(projectHandle, "UserProtPrg"),
                    SystemInstances.ObjectMgr.GetFirstObject<IPOUObject>(projectHandle, "UserPrg")
                };

                var definedGVLObjects = globalVariablesList.Where(deviceObject => deviceObject != null)
                  .Select(deviceObject => deviceObject.MetaObject.ObjectGuid);

                // Leaves the guids of the defined objects that are not in the redundancy object's
                // registered areas; Except also drops duplicate guids.
                var unregisterObjectGuids = definedGVLObjects.Except(redundancyObject.OrderedRegisteredAreas);

                // Maps the unregistered guids back to their objects so that each message can name
                // the object.
                var unregisteredDeviceObjects = globalVariablesList.Where
                    (deviceObject => deviceObject != null && unregisterObjectGuids.Contains(deviceObject.MetaObject.ObjectGuid));

                foreach (var deviceObject in unregisteredDeviceObjects)
                {
                    // GVLs and POUs get different message texts, both formatted with the object's
                    // name.
                    var message = deviceObject is IGVLObject ? 
                        string.Format(CultureInfo.InvariantCulture, Strings.RedundancyConfiguration_UnregisteredGvl, deviceObject.MetaObject.Name):
                        string.Format(CultureInfo.InvariantCulture, Strings.RedundancyConfiguration_UnregisteredPou, deviceObject.MetaObject.Name);

                    // The error is tied to the redundancy object, not to the unregistered object.
                    var message2Send = new Message(projectHandle, redundancyObject.MetaObject.ObjectGuid, message, Severity.Error);
                    CompilationMessageStore.AddMessage(message2Send);
                }
            }

        }
        #endregion
    }
}
