/*
 * Appends an "_MTS" suffix to devices added below a device identified as "00CE 5001". It follows
 * the primary project: each switch moves the Changed subscription from the old project structure
 * to the new one, so only one structure is watched at a time. Every added device object whose name
 * does not already end in the suffix pattern, and that DeviceHelper.IsDevice matches with 33 or
 * 36, is checked against its parent and grandparent. A match is renamed to the first free name
 * built from its current name.
 */
namespace SafetyToolOem
{
    using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    [TypeGuid("{41aa7114-3fa1-4e4d-aee4-0b72ba6c3a15}")]
    [SystemInterface("SafetyToolOem.RenameDevices")]
    public sealed class RenameDevices
    {
        private static readonly Guid _deviceNamespaceGuid = new Guid("{1ee21fdd-5562-44a0-a3ce-665d74916d50}");

	    private const string MtsDeviceSuffix = "_MTS";

	    private IProjectStructure6 _projectStructure;

	    /// <summary>
	    /// Matches names ending in "_MTS" optionally followed by "_&lt;digits&gt;" groups, in any
	    /// case, such as "Valve_MTS" or "valve_mts_2"; such devices are skipped, so an already
	    /// suffixed name is not suffixed again.
	    /// </summary>
	    private static Regex MtsDeviceNameRegex = new Regex("_MTS(_[0-9]+)*$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public RenameDevices()
        {
            ComponentManager.Singleton.AllSystemInstancesCreated += (s, e) =>
            {
                AP.Projects.AfterPrimaryProjectSwitched += 
                    this.OnAfterPrimaryProjectSwitched;                
            };
        }

        private void OnAfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Changed is subscribed on the structure of whichever project is currently primary.
            if (this._projectStructure != null)
            {
                this._projectStructure.Changed -= this.OnChanged;
                this._projectStructure = null;
            }
            if (newProject != null)
            {
                var projectStructure = (IProjectStructure6)AP.ObjectMgr.GetProjectStructure(newProject.Handle);
                projectStructure.Changed += this.OnChanged;
                this._projectStructure = projectStructure;
            } 
        }

        private void OnChanged(object sender, PSChangedEventArgs e)
        {
            foreach (IPSChange change in e.Changes)
            {
                var stub = change.AffectedNode;
                if (change.Action == PSChangeAction.Add 
                    && typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType)
                    && !MtsDeviceNameRegex.IsMatch(stub.GetName(false)))
                {
                    bool isMtsOrMtsFblkDevice = DeviceHelper.IsDevice(stub, 33) ||
                                                DeviceHelper.IsDevice(stub, 36);
                    if (isMtsOrMtsFblkDevice)
                    {
                        bool isMultipleFunctionEncodingPlugin =
                            DeviceHelper.IsDevice(stub.ParentNode, "00CE 5001")
                            || DeviceHelper.IsDevice(stub.ParentNode.ParentNode, "00CE 5001");
                        if (isMultipleFunctionEncodingPlugin)
                        {
                            // Trailing underscores are trimmed first, so "Sensor__" gives the base
                            // "Sensor_MTS" rather than "Sensor___MTS".
                            string deviceName = GetUniqueDeviceName(stub.ProjectHandle, stub.GetName(false).TrimEnd('_') + MtsDeviceSuffix);
                            stub.Rename(deviceName);
                        }
                    }
                }
            }
        }

        private static string GetUniqueDeviceName(int projectHandle, string baseDeviceName)
        {
            for (int i = 0; i <= int.MaxValue; i++)
            {
                // Example: for the base "Sensor_MTS" the candidates are "Sensor_MTS", then
                // "Sensor_MTS_1", "Sensor_MTS_2" and so on; the first one with no device of that
                // name is returned.
                string deviceSafeName = i == 0
                                            ? baseDeviceName
                                            : string.Format(CultureInfo.InvariantCulture, "{0}_{1}", baseDeviceName, i);

                // Objects sharing the name count only when their stub is in the device namespace,
                // so a non-device object with the same name does not force a numbered suffix.
                var sameNameDevices = from objectGuid in AP.ObjectMgr.GetAllObjects(projectHandle, deviceSafeName)
                                      select new { objectGuid, stub = AP.ObjectMgr.GetMetaObjectStub(
                                          projectHandle, 
                                          objectGuid) } into e
                                      where e.stub.Namespace == _deviceNamespaceGuid
                                      select e.stub;
                if (!sameNameDevices.Any())
                {
                    return deviceSafeName;
                }
            }

            throw new IndexOutOfRangeException("The index reachs the limits.");
        }
    }
}
