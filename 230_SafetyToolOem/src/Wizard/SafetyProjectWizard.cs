/*
 * Creates a project, then inside one undoable compound action shows a dialog of target devices,
 * adds the chosen target, adds its paired CPU under the target's first descendant device of type
 * 40064, and adds two units under that CPU, each with an address parameter taken from a slot
 * number. The target-to-CPU pairs come from grouping every repository device description by
 * identification type, reducing the type 4096 and 40065 lists to one entry per Id and Type, and
 * matching the two lists by name and vendor. After the units are added, the first application
 * found under the second unit becomes the active application. If the user cancels or the CPU
 * cannot be added, the new project is closed and null is returned.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using SafetyToolOem.DeviceEditors;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace SafetyToolOem.Wizard {

    [TypeGuid("{14e68ccd-9734-456b-a4b0-5c9c272869ea}")]
    public class SafetyProjectWizard : IProjectWizard {
        /// <summary>
        /// Read from the class attribute, so the public GUID and the attribute value cannot drift
        /// apart.
        /// </summary>
        public static readonly Guid TypeGuid = TypeGuidAttribute.FromType(typeof(SafetyProjectWizard)).Guid;

        /// <summary>
        /// Slot numbers passed to the address callback, which stores them as invariant-culture
        /// text, so 4 becomes "4".
        /// </summary>
        private static int _defaultNX5001RackSlot = 4;
        private static int _defaultNX3810RackSlot = 6;

        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", Justification = "The original parameter names was renamed because of Hungarian notation constraints.")]
        public IProject Execute(string projectName, string projectLocation) {
            // Create a new project based on the the given project name and location.
            IProject project = AP.Projects.CreateProject(projectLocation, projectName, ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel);

            // A null project ends the wizard before any prompt, undo action or device work.
            if (project == null)
                return null;

            // The prompt only appears when a file already exists at the project path; its default
            // is No, and any answer other than Yes closes the new project.
            if (System.IO.File.Exists(project.Path) && AP.MessageService.Prompt(Strings.Wizard_ProjectAlreadyExists, PromptChoice.YesNo, PromptResult.No) != PromptResult.Yes) {
                project.Close();
                return null;
            }

            // Every device added below belongs to one compound undo action, so the whole setup
            // undoes as a single step.
            var undoManager = AP.ObjectMgr.GetUndoManager(project.Handle);
            var forceClose = false;

            try {
                undoManager.BeginCompoundAction(string.Empty);

                // Add a device to the given project and set the active application if needed.
                if (InitializateProject(project))
                    return project;

                // Marks the failure so the finally block closes the project, and the close happens
                // only after the compound action has ended.
                forceClose = true;
                return null;

            } finally {
                // Runs on every exit path, including both returns, so the compound action is never
                // left open.
                undoManager.EndCompoundAction();

                if (forceClose)
                    project.Close();
            }
        }


        /// <summary>
        /// Holds a device description's identification and info fields plus a parsed version, and
        /// orders wrappers by type, then Id, then version.
        /// </summary>
        class DeviceWrapper : IComparable<DeviceWrapper> {
            readonly Version _deviceVersion;

            DeviceWrapper(IDeviceDescription deviceDescription) {
                IDeviceIdentification di = deviceDescription.DeviceIdentification;
                var info = deviceDescription.DeviceInfo;
                Version temp;

                // An unparsable version is stored as null, which Comparer<Version>.Default ranks
                // below any real version.
                if (Version.TryParse(di.Version, out temp))
                    _deviceVersion = temp;
                else
                    _deviceVersion = null;

                DeviceDescription = deviceDescription;
                Id = di.Id;
                Type = di.Type;
                Name = info.Name;
                Vendor = info.Vendor;
            }

            public int Type { get; private set; }
            public string Id { get; private set; }
            public string Name { get; private set; }
            public string Vendor { get; private set; }
            public IDeviceDescription DeviceDescription { get; private set; }

            /// <summary>
            /// Lazily sorts the wrappers in descending order and yields only the first of each run
            /// sharing Id and Type, which is the highest version. For example, A 1.0, A 1.2 and B
            /// 2.0 of one type sort to B 2.0, A 1.2, A 1.0, and the method yields B 2.0 and A 1.2.
            /// </summary>
            public static IEnumerable<DeviceWrapper> ConvertFrom(IEnumerable<IDeviceDescription> descriptions) {
                // Remove duplicated CPU devices.
                // Duplicated devices is because of the different groups name.
                // For instance, "NX1P2-9024DT(-Lite)(CPU)" app be "NJ(-Lite)(CPU)(CPU)",
                // "NXP(-Lite)(CPU)(CPU)" and "NXP(-Lite)(CPU)(CPU)(Safety)".

                DeviceWrapper previous = null;

                foreach (var p in descriptions
                                    .Select(desc => new { wrapper = new DeviceWrapper(desc)})
                                    .OrderByDescending(e => e.wrapper)
                                    .Select(e => e.wrapper)) {
                    // On the first item previous is null, so the comparison is false and the first
                    // wrapper is always yielded.
                    if (EqualsWithoutVersion(p, previous))
                        continue;

                    yield return p; 

                    previous = p;
                }
            }

            /// <summary>
            /// Compares only name and vendor, both case-insensitively; Id, Type and version are
            /// ignored, which lets a target be paired with a device of another type.
            /// </summary>
            public static bool EqualsByName(DeviceWrapper x, DeviceWrapper y) {
                var nameEquals = StringComparer.OrdinalIgnoreCase.Equals(x.Name, y.Name);
                var vendorEquals = StringComparer.OrdinalIgnoreCase.Equals(x.Vendor, y.Vendor);

                return nameEquals && vendorEquals; 
            }

            /// <summary>
            /// Version is compared ascending here; the descending sort in ConvertFrom reverses all
            /// three keys, putting the newest version first within each type and Id.
            /// </summary>
            public int CompareTo(DeviceWrapper other) {
                // Device Type ascending
                // Device Id ascending
                // Device Version descending

                int typeResult = Type.CompareTo(other.Type);
                // Ordinal comparison, so Ids that differ only in case sort as different keys.
                int idResult = StringComparer.Ordinal.Compare(Id, other.Id);
                int versionResult = Comparer<Version>.Default.Compare(_deviceVersion, other._deviceVersion);

                if (typeResult == 0) {
                    if (idResult == 0)
                        return versionResult;

                    return idResult;
                }

                return typeResult;
            }

            static bool EqualsWithoutVersion(DeviceWrapper x, DeviceWrapper y) {
                // Types and Ids of devices are the same.
                // Versions may be different. 
                if (x == null && y == null) return true;
                if (x == null || y == null) return false;

                // Case-sensitive, matching the ordinal Id ordering used by the sort, so equal Ids
                // always end up next to each other.
                var idEquals = x.Id.Equals(y.Id);
                var typeEquals = x.Type.Equals(y.Type);

                return idEquals && typeEquals;
            }

        }

        /// <summary>
        /// Returns true once the CPU is added, even if no application is found under the second
        /// unit; false means cancel or no CPU.
        /// </summary>
        private static bool InitializateProject(IProject project) {
            // Create a dictionary renge from the target to its cpu.
            var targetCpuPairs = GetTargetCpuPairs();

            // Select a NX target.
            var target = GetSelectedTarget(targetCpuPairs.Keys);

            // If the cancel button has pressed.
            if (target == null) return false;

            // Create target object.
            var targetObject = DeviceHelper.AddDevice(project.Handle, Guid.Empty, target, null);

            // Search NX batch build device in target object.
            var batchs = ObjectHelper.GetDescendants(project.Handle, targetObject, false)
                                    .Where(stub => DeviceHelper.IsDevice(stub.Properties, 40064));
            // Only the first descendant device of type 40064 gets the CPU.
            var firstBatch = batchs.FirstOrDefault();

            if (firstBatch != null) {
                // Getting the CPU device by a given target.
                var cpu = targetCpuPairs[target];
                var cpuObject = DeviceHelper.AddDevice(project.Handle, firstBatch.ObjectGuid, cpu, null);

                // Guid.Empty from AddDevice means the CPU was not created, so no units are added
                // and the wizard reports failure.
                if (cpuObject != Guid.Empty) {
                    // Adding NX5001 and NX3810 units into CPU and set their Ethercat address.
                    DeviceHelper.AddDevice(project.Handle, cpuObject, "00CE 5001", GetSetupEthercatAddressCallBack(_defaultNX5001RackSlot));
                    // The returned object of this second unit is kept because the active
                    // application is looked up beneath it.
                    var cytatroObject = DeviceHelper.AddDevice(project.Handle, cpuObject, "00CE 3810", GetSetupEthercatAddressCallBack(_defaultNX3810RackSlot));

                    // Search a safety application in described cytatro object.
                    var cytatroApp = ObjectHelper.GetDescendants(project.Handle, cytatroObject, false)
                                                .Where(stub => typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType));
                    // If no application object is found, the active application is left as it was.
                    var lastApp = cytatroApp.FirstOrDefault();

                    if (lastApp != null)
                        project.ActiveApplication = lastApp.ObjectGuid;

                    return true;

                }
            }

            return false;
        }

        /// <summary>
        /// The dialog is owned by the main frame form and disposed on return; any result other than
        /// OK is treated as a cancel and yields null.
        /// </summary>
        private static IDeviceDescription GetSelectedTarget(IEnumerable<IDeviceDescription> targets) {
            using (var form = new SafetyProjectWizardForm()) {
                form.LoadTargets(targets);

                if (form.ShowDialog(SystemInstances.FrameForm) == DialogResult.OK) {
                    var target = form.SelectedTarget;

                    return target;
                }

                return null;
            }

        }

        private static Dictionary<IDeviceDescription, IDeviceDescription> GetTargetCpuPairs() {
            // Getting all device descriptions.
            var devices = AP.DeviceRepository.GetAllDevices().Cast<IDeviceDescription>();

            var deviceGroups = from description in devices
                               group description by description.DeviceIdentification.Type into g
                               select g;

            // Keys are identification types and values are the matching groups, which are indexed
            // directly by the types 4096 and 40065 below.
            var deviceIdentificationTypeDictionary = deviceGroups.ToDictionary(g => g.Key);

            //  Sorting the CPU by Ethercat address mapping.
            var targetList = DeviceWrapper.ConvertFrom(deviceIdentificationTypeDictionary[4096]);
            // Materialized once so the per-target search below does not rerun the sort and
            // deduplication for every target.
            var cytatroSlavesList = DeviceWrapper.ConvertFrom(deviceIdentificationTypeDictionary[40065]).ToList();

            // Each deduplicated target is paired with the first slave of matching name and vendor
            // in sorted order; targets without a match are dropped, so the dialog only lists
            // targets that have a CPU.
            var filteredPairs = from target in targetList
                                let cytatroSlave =(from s in cytatroSlavesList.Cast<DeviceWrapper>()
                                                      where DeviceWrapper.EqualsByName(target, s)
                                                      select s).FirstOrDefault()
                                where cytatroSlave != null
                                select new { target = target, cpu = cytatroSlave };

            // Keyed by the original descriptions, which is why the dialog's selected description
            // can be looked up directly in InitializateProject.
            var result = filteredPairs.ToDictionary(p => p.target.DeviceDescription, p => p.cpu.DeviceDescription);

            return result;
        }

        /// <summary>
        /// The slot value is captured by the closure and applied whenever the returned action runs
        /// on a device object.
        /// </summary>
        private static Action<IDeviceObject> GetSetupEthercatAddressCallBack(int ethercatAddressValue) {
            Action<IDeviceObject> action = (IDeviceObject deviceObject) => {
                var connectors = from conn in deviceObject.Connectors.Cast<IConnector>()
                                 where CytatroConnectorEditorFactory.IsMatch(conn)
                                 select conn;

                // Only the first connector accepted by the editor factory is updated; a device
                // with none is left unchanged.
                var first = connectors.FirstOrDefault();

                if (first != null) {
                    var param = first.HostParameterSet.GetParameter(1074855936L);
                    param.Value = ethercatAddressValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            };

            return action;
        }

    }

}
