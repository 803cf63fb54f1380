namespace CodeBase
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Core.Devices.Custom;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;

	using CodeBase.Extensions;
	using CodeBase.Guids;

	using NetExtensions;

	/// <summary>
	/// Provide helper methods to deal with ELREVIA Device API. Device API is the API to deal with stuff that is inserted in device repository.
	/// Device Repository can accessed thru SystemInstances
	/// </summary>
	public static class DeviceHelper
	{
		/// <summary>
		/// ALT_0EDD.GSD - 4.10 (DEV10)
		/// </summary>
		private const string ProfibusVersion0Pattern = @"ALT_0EDD\.GSD - (?<version>(\d+\.){1,3}\d+) \(.*";

		/// <summary>
		/// Revision=2.7, HW=0, ProfileNo=0x0, SerialNo=Siemens-NoAdress
		/// </summary>
		private const string ProfibusVersion1Pattern = @"Revision=(?<version>(\d+\.){1,3}\d+), HW.*";

		/// <summary>
		/// Revision=16#0002, FileVersion=0.7.5 , ESI Number=Eltra Inc. - COD File
		/// </summary>
		private const string CanopenVersionPattern = @"Revision=16#(?<hexversion>[A-Za-z0-9_]+), FileVersion=(\d+\.)+\d+(\s*,.+)?";

		/// <summary>
		/// Revision=16#10001
		/// </summary>
		private const string EthercatVersionPattern = @"Revision=16#(?<hexversion>[A-Za-z0-9_]+)";

		/// <summary>
		/// 1.0.2.123 => to regex format (?<version>(\d+\.)+\d+)
		/// </summary>
		private const string NormalVersionPattern = @"(?<version>(\d+\.)+\d+)";

		/// <summary>
		/// 1 => to regex format (?<version>[0-9])
		/// </summary>
		private const string EthercatSlaveVersionPattern = @"(?<version>[0-9])";

		/// <summary>
		/// Created on the first use of Factory and reused afterwards.
		/// </summary>
		private static IObjectFactory _factory;

		/// <summary>
		/// Null means the cache must be rebuilt; ClearCache sets it back to null.
		/// </summary>
		private static IDeviceDescription[] _devicesCache;

		/// <summary>
		/// Regex used to extract a valid version to get a parseable number that contains dots
		/// * None should not have
		/// </summary>
		public static readonly Regex DevIdentificationVersionRegex = new Regex(
			$"^({ProfibusVersion0Pattern}|{ProfibusVersion1Pattern}|{CanopenVersionPattern}|{EthercatVersionPattern}|{NormalVersionPattern}|{EthercatSlaveVersionPattern})$",
			RegexOptions.Compiled);

		/// <summary>
		/// Gets the default factory to create device objects
		/// </summary>
		public static IObjectFactory Factory => _factory ?? (_factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(ObjectGuids.DeviceObjectFactoryGuid));

		/// <summary>
		/// Gets the device identification stored in the properties of the given stub
		/// </summary>
		/// <param name="stub">Stub of the device</param>
		/// <returns>The device identification, null if not found</returns>
		[Obsolete("Old API. Use CodeObject.Devicer.GetDeviceIdentification()")]
		public static IDeviceIdentification GetDeviceIdentification(IMetaObjectStub stub)
		{
			if (stub == null)
			{
				return null;
			}

			// The first device property found supplies the identification; a stub without one
			// gives null.
			return stub.Properties.OfType<IDeviceProperty>().FirstOrDefault()?.DeviceIdentification;
		}

		/// <summary>
		/// Gets the vendor ID (first word of the device ID) of the given device stub
		/// </summary>
		/// <param name="deviceStub">Stub of the device</param>
		/// <returns>The vendor ID, null if not found</returns>
		public static string GetDeviceVendorId(IMetaObjectStub deviceStub) => GetDeviceVendorId(GetDeviceIdentification(deviceStub));

		/// <summary>
		/// Gets the vendor ID (first word of the device ID) of the given device identification
		/// </summary>
		/// <param name="deviceIdentification">device identification</param>
		/// <returns>The vendor ID, null if not found</returns>
		public static string GetDeviceVendorId(IDeviceIdentification deviceIdentification)
		{
			if (deviceIdentification == null)
			{
				return null;
			}

			// Split always yields at least one element, so an ID without spaces returns the whole
			// ID.
			return deviceIdentification.Id.Split(' ').FirstOrDefault();
		}

		/// <summary>
		/// Gets the PLC device of the active application
		/// </summary>
		/// <param name="projectHandle">Handle of the project</param>
		/// <param name="isToModify">True to get the object to modify it</param>
		/// <returns>The PLC device, null if not found</returns>
		[Obsolete("Old API. Use CodeObject.Finder.GetPlcDeviceFrom().To<IDeviceObject>()")]
		public static IDeviceObject GetPlcDevice(int projectHandle, bool isToModify = false)
		{
			var plcStub = GetPlcDeviceStub(projectHandle);
			if (plcStub == null)
			{
				return null;
			}

			return plcStub.ToObject<IDeviceObject>(isToModify);
		}

		/// <summary>
		/// Gets the stub of the PLC device of the active application
		/// </summary>
		/// <param name="projectHandle">Handle of the project</param>
		/// <returns>The PLC device stub, null if not found</returns>
		[Obsolete("Old API. Use CodeObject.Finder.GetPlcDeviceFrom().")]
		public static IMetaObjectStub GetPlcDeviceStub(int projectHandle)
			=> CodeObject.Finder.GetPlcDeviceFrom(CodeObject.Finder.GetActiveApplication(projectHandle));

		/// <summary>
		/// Gets the stub of the PLC device that holds the given object
		/// </summary>
		/// <param name="projectHandle">Handle of the project</param>
		/// <param name="childObjectGuid">Guid of the child object</param>
		/// <returns>The PLC device stub, null if not found</returns>
		[Obsolete("Old API. Use CodeObject.Finder.GetPlcDeviceFrom().")]
		public static IMetaObjectStub GetPlcDeviceStubFromChild(int projectHandle, Guid childObjectGuid)
		{
			if (!AP.ObjectMgr.ExistsObject(projectHandle, childObjectGuid))
			{
				return null;
			}

			return GetPlcDeviceStubFromChild(AP.ObjectMgr.GetMetaObjectStub(projectHandle, childObjectGuid));
		}

		/// <summary>
		/// Gets the stub of the PLC device that holds the given object
		/// </summary>
		/// <param name="project">The project</param>
		/// <param name="childObjectGuid">Guid of the child object</param>
		/// <returns>The PLC device stub, null if not found</returns>
		[Obsolete("Old API. Use CodeObject.Finder.GetPlcDeviceFrom().")]
		public static IMetaObjectStub GetPlcDeviceStubFromChild(PELTELOR.ElreVia.Core.IProject project, Guid childObjectGuid)
		{
			if (project == null)
			{
				return null;
			}

			return GetPlcDeviceStubFromChild(project.Handle, childObjectGuid);
		}

		/// <summary>
		/// Gets the stub of the PLC device that holds the given object
		/// </summary>
		/// <param name="childStub">Stub of the child object</param>
		/// <returns>The PLC device stub, null if not found</returns>
		[Obsolete("Old API. Use CodeObject.Finder.GetPlcDeviceFrom().")]
		public static IMetaObjectStub GetPlcDeviceStubFromChild(IMetaObjectStub childStub)
		{
			if (childStub == null)
			{
				return null;
			}

			// Returns the first ancestor reported that is a PLC device, or null if none is.
			return AP.ObjectMgr.GetAncestors(childStub, true)
				.Where(ancestor => CodeObject.Devicer.IsPlcDevice(ancestor))
				.FirstOrDefault();
		}

		/// <summary>
		/// Gets the stub of the PLC device that holds the given object
		/// </summary>
		/// <param name="childMeta">Meta object of the child</param>
		/// <returns>The PLC device stub, null if not found</returns>
		[Obsolete("Old API. Use CodeObject.Finder.GetPlcDeviceFrom().")]
		public static IMetaObjectStub GetPlcDeviceStubFromChild(IMetaObject childMeta)
		{
			if (childMeta == null)
			{
				return null;
			}

			return GetPlcDeviceStubFromChild(childMeta.ProjectHandle, childMeta.ObjectGuid);
		}

		/// <summary>
		/// Gets the stub of the PLC device that holds the given object
		/// </summary>
		/// <param name="childObject">The child object</param>
		/// <returns>The PLC device stub, null if not found</returns>
		[Obsolete("Old API. Use CodeObject.Finder.GetPlcDeviceFrom().")]
		public static IMetaObjectStub GetPlcDeviceStubFromChild(IObject childObject)
		{
			if (childObject == null)
			{
				return null;
			}

			return GetPlcDeviceStubFromChild(childObject.MetaObject);
		}

		/// <summary>
		/// Gets the stub of the PLC device that holds the given object
		/// </summary>
		/// <param name="projectHandle">Handle of the project</param>
		/// <param name="childStub">Stub of the child object</param>
		/// <returns>The PLC device stub, null if not found</returns>
		[Obsolete("Old API. Use CodeObject.Finder.GetPlcDeviceFrom().")]
		public static IMetaObjectStub GetPlcDeviceStubFromChild(int projectHandle, IMetaObjectStub childStub)
		{
			if (childStub == null)
			{
				return null;
			}

			return GetPlcDeviceStubFromChild(projectHandle, childStub.ObjectGuid);
		}

		/// <summary>
		/// Gets the device identification of the PLC device of the active application
		/// </summary>
		/// <param name="projectHandle">Handle of the project</param>
		/// <returns>The device identification, null if not found</returns>
		[Obsolete("Old API. Use CodeObject.Finder.GetPlcDeviceIdentificationFrom().")]
		public static IDeviceIdentification GetPlcDeviceIdentification(int projectHandle)
			=> CodeObject.Finder.GetPlcDeviceIdentificationFrom(CodeObject.Finder.GetActiveApplication(projectHandle));

		/// <summary>
		/// Checks if the active application has a PLC device
		/// </summary>
		/// <param name="projectHandle">Handle of the project</param>
		/// <returns>True if a PLC device is found</returns>
		[Obsolete("Old API. Use CodeObject.Finder.HasPlcDevice().")]
		public static bool HasPlcDevice(int projectHandle) => GetPlcDeviceStub(projectHandle) != null;

		/// <summary>
		/// Gets the parent stub of the given stub if the parent is a device
		/// </summary>
		/// <param name="childStub">Stub of the child object</param>
		/// <returns>The parent device stub, null if the parent is not a device</returns>
		[Obsolete("Old API. Use childStub.GetParent().")]
		public static IMetaObjectStub GetParentDeviceStub(IMetaObjectStub childStub)
		{
			if (childStub == null)
			{
				return null;
			}

			// Existence is checked before GetMetaObjectStub is asked for the parent GUID.
			if (AP.ObjectMgr.ExistsObject(childStub.ProjectHandle, childStub.ParentObjectGuid))
			{
				IMetaObjectStub parentStub = AP.ObjectMgr.GetMetaObjectStub(childStub.ProjectHandle, childStub.ParentObjectGuid);
				// Only a parent whose object type is a device object is returned; any other parent
				// gives null.
				if (typeof(IDeviceObject).IsAssignableFrom(parentStub.ObjectType))
				{
					return parentStub;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the device identification of the parent device of the given stub
		/// </summary>
		/// <param name="childStub">Stub of the child object</param>
		/// <returns>The device identification, null if not found</returns>
		[Obsolete("Old API. Use CodeObject.Devicer.GetDeviceIdentification(childStub.GetParent()).")]
		public static IDeviceIdentification GetParentDeviceIdentification(IMetaObjectStub childStub)
			=> GetDeviceIdentification(GetParentDeviceStub(childStub));

		/// <summary>
		/// Checks if the device manager info is a device with the expected IDs
		/// </summary>
		/// <param name="deviceMgrInfo">Device manager info</param>
		/// <param name="expectedDeviceId">Expected device ID</param>
		/// <param name="expectedModuleId">Expected module ID</param>
		/// <returns>True if it matches</returns>
		[Obsolete("Old API. Use class CodeObject.DeviceObjectCache.")]
		public static bool IsMatch(IDeviceManagerInfo deviceMgrInfo, string expectedDeviceId, string expectedModuleId = "")
			=> deviceMgrInfo.IsDevice && IsMatch((IDeviceObject)deviceMgrInfo.Object, expectedDeviceId, expectedModuleId);

		/// <summary>
		/// Checks if the object is a device with the expected IDs
		/// </summary>
		/// <param name="projectHandle">Handle of the project</param>
		/// <param name="objectGuid">Guid of the object</param>
		/// <param name="expectedDeviceId">Expected device ID</param>
		/// <param name="expectedModuleId">Expected module ID</param>
		/// <returns>True if it matches</returns>
		[Obsolete("Old API. Use class CodeObject.Devicer.IsDevice().")]
		public static bool IsMatch(int projectHandle, Guid objectGuid, string expectedDeviceId, string expectedModuleId = "")
		{
			// A GUID not present in the project returns false without looking up a stub.
			if (!AP.ObjectMgr.ExistsObject(projectHandle, objectGuid))
			{
				return false;
			}

			return IsMatch(AP.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid), expectedDeviceId, expectedModuleId);
		}

		/// <summary>
		/// Checks if the stub is a device with the expected IDs
		/// </summary>
		/// <param name="stub">Stub of the object</param>
		/// <param name="expectedDeviceId">Expected device ID</param>
		/// <param name="expectedModuleId">Expected module ID</param>
		/// <returns>True if it matches</returns>
		[Obsolete("Old API. Use class CodeObject.Devicer.IsDevice().")]
		public static bool IsMatch(IMetaObjectStub stub, string expectedDeviceId, string expectedModuleId = "")
		{
			if (stub == null)
			{
				return false;
			}

			return IsMatch(GetDeviceIdentification(stub), expectedDeviceId, expectedModuleId);
		}

		/// <summary>
		/// Checks if the stub is a device with the expected type and IDs
		/// </summary>
		/// <param name="stub">Stub of the object</param>
		/// <param name="expectedDeviceType">Expected device type</param>
		/// <param name="expectedDeviceId">Expected device ID</param>
		/// <param name="expectedModuleId">Expected module ID</param>
		/// <returns>True if it matches</returns>
		[Obsolete("Old API. Use class CodeObject.Devicer.IsDevice().")]
		public static bool IsMatch(IMetaObjectStub stub, int expectedDeviceType, string expectedDeviceId, string expectedModuleId = "")
		{
			if (stub == null)
			{
				return false;
			}

			return IsMatch(GetDeviceIdentification(stub), expectedDeviceType, expectedDeviceId, expectedModuleId);
		}

		/// <summary>
		/// Checks if the stub is a device with the expected type
		/// </summary>
		/// <param name="stub">Stub of the object</param>
		/// <param name="expectedDeviceType">Expected device type</param>
		/// <returns>True if it matches</returns>
		[Obsolete("Old API. Use class CodeObject.Devicer.IsDevice().")]
		public static bool IsMatch(IMetaObjectStub stub, int expectedDeviceType)
		{
			// The object type is checked before the identification is read, so stubs of non-device
			// objects return false.
			if (stub == null || !typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
			{
				return false;
			}

			return GetDeviceIdentification(stub).Type == expectedDeviceType;
		}

		/// <summary>
		/// Checks if the meta object is a device with the expected IDs
		/// </summary>
		/// <param name="metaObject">The meta object</param>
		/// <param name="expectedDeviceId">Expected device ID</param>
		/// <param name="expectedModuleId">Expected module ID</param>
		/// <returns>True if it matches</returns>
		[Obsolete("Old API. Use class CodeObject.Devicer.IsDevice().")]
		public static bool IsMatch(IMetaObject metaObject, string expectedDeviceId, string expectedModuleId = "")
		{
			if (metaObject == null)
			{
				return false;
			}

			return IsMatch(metaObject.Object as IDeviceObject, expectedDeviceId, expectedModuleId);
		}

		/// <summary>
		/// Checks if the device object has the expected IDs
		/// </summary>
		/// <param name="deviceObject">The device object</param>
		/// <param name="expectedDeviceId">Expected device ID</param>
		/// <param name="expectedModuleId">Expected module ID</param>
		/// <returns>True if it matches</returns>
		[Obsolete("Old API. Use class CodeObject.Devicer.IsDevice().")]
		public static bool IsMatch(IDeviceObject deviceObject, string expectedDeviceId, string expectedModuleId = "")
		{
			if (deviceObject == null)
			{
				return false;
			}

			return IsMatch(deviceObject.DeviceIdentification, expectedDeviceId, expectedModuleId);
		}

		/// <summary>
		/// Checks if the device identification has the expected type and IDs
		/// </summary>
		/// <param name="identification">device identification</param>
		/// <param name="expectedType">Expected device type</param>
		/// <param name="expectedDeviceId">Expected device ID</param>
		/// <param name="expectedModuleId">Expected module ID</param>
		/// <returns>True if it matches</returns>
		[Obsolete("Old API. Use class CodeObject.Devicer.IsDevice().")]
		public static bool IsMatch(IDeviceIdentification identification, int expectedType, string expectedDeviceId, string expectedModuleId = "")
		{
			if (identification == null)
			{
				return false;
			}

			if (identification.Type != expectedType)
			{
				return false;
			}

			if (!IsMatch(identification, expectedDeviceId, expectedModuleId))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks if the device identification has the expected IDs (case insensitive)
		/// </summary>
		/// <param name="deviceIdentification">device identification</param>
		/// <param name="expectedDeviceId">Expected device ID</param>
		/// <param name="expectedModuleId">Expected module ID, empty if no module is expected</param>
		/// <returns>True if it matches</returns>
		[Obsolete("Old API. Use class CodeObject.Devicer.IsDevice().")]
		public static bool IsMatch(IDeviceIdentification deviceIdentification, string expectedDeviceId, string expectedModuleId = "")
		{
			if (deviceIdentification == null)
			{
				return false;
			}

			var comparer = StringComparer.OrdinalIgnoreCase;
			// The device ID compares case-insensitively. A module identification matches only when
			// a module ID is expected and equal, ignoring case. A plain device matches only when
			// none is expected. The mixed cases return false.
			if (comparer.Equals(deviceIdentification.Id, expectedDeviceId))
			{
				var moduleIdentification = deviceIdentification as IModuleIdentification;
				var isModule = moduleIdentification != null;
				var isModuleExpected = !string.IsNullOrEmpty(expectedModuleId);

				if (isModule && isModuleExpected)
				{
					return comparer.Equals(moduleIdentification.ModuleId, expectedModuleId);
				}

				if (!isModule && !isModuleExpected)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Tries to get version of given devIdentification, return null if it's failed
		///
		/// Parse from:
		/// - ALT_0EDD.GSD - 4.10 (DEV10)
		/// - Revision=2.7, HW=0, ProfileNo=0x0, SerialNo=Siemens-NoAdress
		/// - Revision=16#0002, FileVersion=0.7.5 , ESI Number=Eltra Inc. - COD File
		/// - Revision=16#10001
		/// - 1.0.1.37182
		/// - 1
		/// </summary>
		/// <param name="version">any valid format version</param>
		/// <returns>Version from the identification, null if not found</returns>
		[SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
		public static string GetDeviceVersionNumber(string version)
		{
			// The regex is anchored at both ends, so the whole trimmed string must fit one
			// alternative. Anything else leaves both groups empty, and the method returns an empty
			// string. A bare number matches only as a single digit: "1" yields "1", but "12"
			// yields "".
			Match match = DevIdentificationVersionRegex.Match(version.Trim());
#pragma warning disable SA1305 // FieldNamesMustNotBeHungarianNotation
			var versionNr = match.Groups["version"].Value;
#pragma warning restore SA1305 // FieldNamesMustNotBeHungarianNotation

			if (string.IsNullOrEmpty(versionNr))
			{
				// Hex revisions become decimal text, with underscores dropped first:
				// "Revision=16#0100" gives "256" and "Revision=16#1_0" gives "16". For CANopen
				// strings only the revision is used, never FileVersion, so "Revision=16#0002,
				// FileVersion=0.7.5" gives "2". int.Parse throws when the digits exceed the int
				// range or contain letters past F.
				var hexVersion = match.Groups["hexversion"].Value.Replace("_", string.Empty);
				if (!string.IsNullOrEmpty(hexVersion))
				{
					versionNr = int.Parse(hexVersion, NumberStyles.HexNumber).ToString();
				}
			}

			return versionNr;
		}

		/// <summary>
		/// Cache the items and update when the devices are modified equal if it's installed or not.
		/// </summary>
		/// <returns>See above</returns>
		[SuppressMessage(
			"Microsoft.Design",
			"CA1024:UsePropertiesWhereAppropriate",
			Justification = "It's better this way")]
		public static IEnumerable<IDeviceDescription> GetAllDevices()
		{
			// The cache holds every description together with the variants the repository returns
			// for each description's own identification, with duplicates removed by Distinct. The
			// repository events drop the cache, so the next call rebuilds it from the current
			// installation.
			if (_devicesCache == null)
			{
				// repo => init
				var devicesRepo = AP.DeviceRepository;
				devicesRepo.DescriptionInstalled += (s, e) => ClearCache();
				devicesRepo.DescriptionUninstalled += (s, e) => ClearCache();
				devicesRepo.DescriptionUpdated += (s, e) => ClearCache();

				_devicesCache = devicesRepo.GetAllDevices().Cast<IDeviceDescription>()
					.SelectMany(
						devDesc => devicesRepo.GetAllDevices(devDesc.DeviceIdentification).Cast<IDeviceDescription>(),
						(devDesc, devDescContexted) => devDescContexted).Distinct().ToArray();
			}

			return _devicesCache;
		}

		/// <summary>
		/// The arguments to batch-install the device
		/// </summary>
		/// <param name="deviceId">Device ID of the requested device</param>
		/// <param name="moduleId">Optional Module ID of device</param>
		/// <returns>The arguments or null is a IOModule batch installation isn't available</returns>
		public static string[] CreateBatchArguments(string deviceId, string moduleId = null)
		{
			// Always the newest installed version is used; the result is null when nothing
			// installed matches.
			var devDesc = GetNewestDeviceDescription(deviceId, moduleId);

			if (devDesc == null)
			{
				return null;
			}

			var devId = devDesc.DeviceIdentification;

			// Argument order is Type, Id, Version and, for modules, ModuleId. The type is
			// formatted with the invariant culture, so type 2 is always written as "2".
			if (devId is IModuleIdentification moduleId1)
			{
				return new[]
				{
					moduleId1.Type.ToString(CultureInfo.InvariantCulture), moduleId1.Id, moduleId1.Version, moduleId1.ModuleId
				};
			}

			return new[] { devId.Type.ToString(CultureInfo.InvariantCulture), devId.Id, devId.Version };
		}

		/// <summary>
		/// Get IDeviceObject from a device description.
		/// </summary>
		/// <param name="deviceId">Device ID of the IDeviceObject</param>
		/// <param name="moduleId">Module ID of the IDeviceObject</param>
		/// <returns>see above; null if the device is not installed</returns>
		public static IDeviceObject CreateDeviceObject(string deviceId, string moduleId = null)
		{
			string[] args = CreateBatchArguments(deviceId, moduleId);

			if (args == null)
			{
				return null;
			}

			// Factory.Create receives the positional strings built by CreateBatchArguments.
			return (IDeviceObject)Factory.Create(args);
		}

		public static Guid CreateAddDeviceToProject(int projectHandle, Guid parentObjectId, string deviceName, string deviceId, string moduleId = null)
		{
			var device = CreateDeviceObject(deviceId, moduleId);

			if (device == null)
			{
				return Guid.Empty;
			}

			// A blank or whitespace-only name is replaced by one derived from the device info and
			// made unique among the devices of the project.
			if (string.IsNullOrWhiteSpace(deviceName))
			{
				deviceName = GetObjectName(device.DeviceInfo, projectHandle);
			}

			// The GUID returned by AddObject is the one passed to ObjectCreated and returned, not
			// necessarily the one generated for the call.
			Guid newDeviceGuid = SystemInstances.ObjectMgr.AddObject(projectHandle, parentObjectId, Guid.NewGuid(), device, deviceName, -1);
			Factory.ObjectCreated(projectHandle, newDeviceGuid);

			return newDeviceGuid;
		}

		/// <summary>
		/// Get newest device description from device identification
		/// </summary>
		/// <param name="match">validation of the device</param>
		/// <returns>The newest (max version) that we have for this identification, null if not found</returns>
		public static IDeviceDescription GetNewestDeviceDescription(Func<IDeviceIdentification, bool> match)
			=> GetNewestDeviceDescription(GetAllDevices().Where(devDesc => match(devDesc.DeviceIdentification)));

		/// <summary>
		/// Get newest device description from (2 level) device identification
		///
		/// {static, IO, Remote} x {Profibus, CANOpen, ...} x {module}
		/// </summary>
		/// <param name="type">Type of device (1: static, 2: IO, 4: Remote)</param>
		/// <param name="id">Primary ID of device</param>
		/// <param name="moduleId">Optional Module ID of device</param>
		/// <returns>The newest (for the given constraints) that we have, null if not found</returns>
		public static IDeviceDescription GetNewestDeviceDescription(int type, string id, string moduleId = null)
		{
			// The module is looked up only among the contexts of the newest base device. A module
			// offered only under an older base version is therefore not found.
			var isFilterNeededModuleId = !string.IsNullOrEmpty(moduleId);

			var devDesc = GetNewestDeviceDescription(GetDeviceDescriptions(type, id));

			if (isFilterNeededModuleId && devDesc != null)
			{
				devDesc = GetNewestDeviceDescription(GetDeviceDescriptions(devDesc.DeviceIdentification, moduleId));
			}

			return devDesc;
		}

		/// <summary>
		/// Get newest device description set using device primary ID and Optional Module ID
		/// </summary>
		/// <param name="id">Primary ID of the device</param>
		/// <param name="moduleId">Optional Module ID of the device</param>
		/// <returns>Newest description for a given device, null if not found</returns>
		public static IDeviceDescription GetNewestDeviceDescription(string id, string moduleId = null)
		{
			// As in the typed overload, the module search runs only under the newest base device
			// found by primary ID.
			var isFilterNeededModuleId = !string.IsNullOrEmpty(moduleId);

			var devDesc = GetNewestDeviceDescription(GetDeviceDescriptions(id));

			if (isFilterNeededModuleId && devDesc != null)
			{
				devDesc = GetNewestDeviceDescription(GetDeviceDescriptions(devDesc.DeviceIdentification, moduleId));
			}

			return devDesc;
		}

		/// <summary>
		/// Gets set of device description from installed object.
		/// </summary>
		/// <param name="type">Type is an integer constant used to define which type of device is requested. Static = 1, InputOutput = 2, Remote = 4 are examples of existing integer types.</param>
		/// <param name="id">Primary ID of the device</param>
		/// <returns>Set of devices that corresponding to definition</returns>
		public static IEnumerable<IDeviceDescription> GetDeviceDescriptions(int type, string id) => GetDeviceDescriptions(id).Select(devDesc => new { devDesc, devId = devDesc.DeviceIdentification }).Where(a => a.devId.Type == type).Select(a => a.devDesc);

		/// <summary>
		/// Gets set of device descriptions with a given Primary ID.
		/// </summary>
		/// <param name="id">Primary ID of the device</param>
		/// <returns>Set of devices that corresponding to definition</returns>
		public static IEnumerable<IDeviceDescription> GetDeviceDescriptions(string id) => PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>()
					.GetAllDevices()
					.Cast<IDeviceDescription>()
					.Select(devDesc => new { devDesc, devId = devDesc.DeviceIdentification })
					.Where(a => a.devId.Id == id).Select(a => a.devDesc);

		/// <summary>
		/// Get Available installed variants from devices.
		/// If previous device is an module/submodule, submodule will hold the module description.
		/// </summary>
		/// <param name="contextDeviceId">ContextDeviceId is a DeviceIdenification.</param>
		/// <param name="moduleId">The Module ID can have any string, because it is vendor specific.</param>
		/// <returns>A IEnumerable of IDeviceDescription</returns>
		public static IEnumerable<IDeviceDescription> GetDeviceDescriptions(IDeviceIdentification contextDeviceId, string moduleId = null)
		{
			IDeviceRepository repository = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>();

			var isRequiredModule = !string.IsNullOrEmpty(moduleId);

			foreach (IDeviceDescription installedDescription in repository.GetAllDevices(contextDeviceId))
			{
				IDeviceIdentification potentialDevice = installedDescription.DeviceIdentification;

				// Repository entries returned for this context with a different type or primary ID
				// are skipped.
				if (potentialDevice.Type != contextDeviceId.Type
				    || potentialDevice.Id != contextDeviceId.Id)
				{
					continue;
				}

				var potentialModuleDevice = installedDescription.DeviceIdentification as IModuleIdentification;

				// With a module ID, only module identifications whose ModuleId matches exactly,
				// case-sensitively, are returned. Without one, only plain device identifications
				// are returned.
				if (isRequiredModule)
				{
					if (potentialModuleDevice != null && potentialModuleDevice.ModuleId == moduleId)
					{
						yield return installedDescription;
					}
				}

				// no module IDs allowed hiere
				else if (!isRequiredModule && potentialModuleDevice == null)
				{
					yield return installedDescription;
				}
			}
		}

		/// <summary>
		/// Compare version of deviceA and deviceB
		/// </summary>
		/// <param name="deviceIdentificationA">devide identification A</param>
		/// <param name="deviceIdentificationB">devide identification B</param>
		/// <returns> Return equal to 0 = A is equal version to B,
		/// negative = A is lower version than B
		/// positive = A is higher version than B</returns>
		public static int CompareVersion(IDeviceIdentification deviceIdentificationA, IDeviceIdentification deviceIdentificationB) => CompareVersion(deviceIdentificationA?.Version, deviceIdentificationB?.Version);

		/// <summary>
		/// Compare version of deviceA and deviceB
		/// </summary>
		/// <param name="versionA">version A</param>
		/// <param name="versionB">version B</param>
		/// <returns> Return equal to 0 = A is equal version to B,
		/// negative = A is lower version than B
		/// positive = A is higher version than B</returns>
		public static int CompareVersion(string versionA, string versionB)
		{
			int[] splittedVersionA = GetVersionSplitted(versionA);
			int[] splittedVersionB = GetVersionSplitted(versionB);

			return CompareVersion(splittedVersionA, splittedVersionB);
		}

		/// <summary>
		/// Compare version of deviceA and deviceB
		/// </summary>
		/// <param name="versionA">version A</param>
		/// <param name="versionB">version B</param>
		/// <returns> Return equal to 0 = A is equal version to B,
		/// negative = A is lower version than B
		/// positive = A is higher version than B</returns>
		public static int CompareVersion(int[] versionA, int[] versionB)
		{
			if (versionA == null && versionB == null)
			{
				return 0;
			}

			if (versionA == null)
			{
				return -1;
			}

			if (versionB == null)
			{
				return 1;
			}

			int lengthA = versionA.Length;
			int lengthB = versionB.Length;

			var lengthMax = Math.Max(lengthA, lengthB);
			// Missing trailing parts count as zero, so {1, 2} and {1, 2, 0} compare equal. A null
			// array ranks below any non-null one.
			for (int i = 0; i < lengthMax; i++)
			{
				var vA = i < lengthA ? versionA[i] : 0;
				var vB = i < lengthB ? versionB[i] : 0;
				var compare = vA.CompareTo(vB);

				if (compare != 0)
				{
					return compare;
				}
			}

			// A == B
			return 0;
		}

		/// <summary>
		/// Check if device versions are equal
		/// </summary>
		/// <param name="versionA">First device version</param>
		/// <param name="versionB">Second device version</param>
		/// <returns>True if the device versions are equal, otherwise false</returns>
		public static bool EqualVersion(string versionA, string versionB)
		{
			int[] splittedVersionA = GetVersionSplitted(versionA);
			int[] splittedVersionB = GetVersionSplitted(versionB);

			return EqualVersion(splittedVersionA, splittedVersionB);
		}

		/// <summary>
		/// Check if device versions are equal
		/// </summary>
		/// <param name="versionA">First device version</param>
		/// <param name="versionB">Second device version</param>
		/// <returns>True if the device versions are equal, otherwise false</returns>
		public static bool EqualVersion(int[] versionA, int[] versionB)
		{
			if (versionA == null && versionB == null)
			{
				return true;
			}

			if (versionA == null ^ versionB == null)
			{
				return false;
			}

			int lengthA = versionA.Length;
			int lengthB = versionB.Length;

			// Unlike CompareVersion, different lengths are never equal here. "1.2" and "1.2.0"
			// give false, although CompareVersion returns 0 for them.
			if (lengthA != lengthB)
			{
				return false;
			}

			for (int i = 0; i < lengthA; i++)
			{
				var vA = versionA[i];
				var vB = versionB[i];

				if (vA != vB)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Gets version string of IDeviceIdentification and split by dot ('.').
		///
		/// example of 1.0.0.2 => {1, 0, 0, 2}
		/// example of "" => {}
		/// example of "1" => {1}
		/// </summary>
		/// <param name="deviceIdentification">device identification</param>
		/// <returns>The parsed array of numbers, null if invalid format</returns>
		public static int[] GetVersionSplitted(IDeviceIdentification deviceIdentification) => GetVersionSplitted(deviceIdentification?.Version);

		/// <summary>
		/// Gets version string and split by dot ('.').
		///
		/// example of 1.0.0.2 => {1, 0, 0, 2}
		/// example of "" => {}
		/// example of "1" => {1}
		/// </summary>
		/// <param name="version">device version (can't be null)</param>
		/// <exception cref="ArgumentException">Version can't be null</exception>
		/// <returns>The parsed array of numbers, null if invalid format and version is null</returns>
		[SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
		public static int[] GetVersionSplitted(string version)
		{
			if (version == null)
			{
				return null;
			}

			var versionRaw = GetDeviceVersionNumber(version);

			// An unrecognised format throws instead of returning null; only a null input yields
			// null.
			if (string.IsNullOrEmpty(versionRaw))
			{
				throw new ArgumentException($"Invalid version format: '{version}'", nameof(version));
			}

			// Each dotted part goes through int.Parse, so a part beyond the int range throws.
			// Example: "Revision=2.7, HW=0, ProfileNo=0x0" splits to {2, 7}, and
			// "Revision=16#0100" to {256}.
			return versionRaw.Split('.').Select(c => int.Parse(c)).ToArray();
		}

		/// <summary>
		/// Get newest device description between IDeviceDescription in devDescs
		///
		/// example of inputs
		///  - 1.0.1.37182
		///  - Revision=2.8, HW=0, ProfileNo=0x0, SerialNo=Siemens-NoAdress => 2.8
		///  -  Revision=16#0003, FileVersion=1.2.3, ESI Number=Beckhoff (FoE) => 3
		///  - Revision=16#0100 => 256
		/// </summary>
		/// <param name="devDescs">Collection of device descriptions that have same ID but IDeviceIdentification can be different (version)</param>
		/// <returns>
		/// Newest (max version) IDeviceDescription of a given IDeviceIdentification collection
		/// null if invalid input
		/// </returns>
		public static IDeviceDescription GetNewestDeviceDescription(IEnumerable<IDeviceDescription> devDescs)
		{
			IDeviceDescription retDevDesc = null;
			int[] retVersionSplitted = null;

			foreach (var devDesc in devDescs)
			{
				string version = devDesc.DeviceIdentification.Version;

				if (retDevDesc == null)
				{
					retDevDesc = devDesc;
					// This is null when the version string is null, and CompareVersion then ranks
					// it below any parsed version.
					retVersionSplitted = GetVersionSplitted(version);
				}
				else
				{
					int[] splitted = GetVersionSplitted(version);

					// Only a strictly higher version replaces the current pick, so among equal
					// versions the first one enumerated wins. An empty sequence returns null. A
					// version string that no pattern recognises makes GetVersionSplitted throw
					// here.
					if (CompareVersion(splitted, retVersionSplitted) == 1)
					{
						retDevDesc = devDesc;
						retVersionSplitted = splitted;
					}
				}
			}

			return retDevDesc;
		}

		/// <summary>
		/// Gets newest device description from devices that has specific range in version.
		///
		/// example
		/// - GetNewestDeviceDescriptionByVersionRange(0x2, "DEVICEID", ">= 2.3.9");
		/// - GetNewestDeviceDescriptionByVersionRange(0x2, "DEVICEID", "4.x");
		/// </summary>
		/// <param name="type">Device type</param>
		/// <param name="id">ID of device</param>
		/// <param name="rangeVersion">Regex of range version (using '~' => 1.2.3 ~1.2 => &gt;=1.2.3 &lt;1.3.0 supported with syntax semver) check SemVerExtensions class</param>
		public static IDeviceDescription GetNewestDeviceDescriptionByVersionRange(int type, string id, string rangeVersion) => GetNewestDeviceDescription(GetDeviceDescriptionsByVersionRange(type, id, rangeVersion));

		/// <summary>
		/// Gets set of device descriptions from devices that has specific range in version.
		/// </summary>
		/// <param name="type">Device type</param>
		/// <param name="id">ID of device</param>
		/// <param name="rangeVersion">Regex of range version (using '~' => 1.2.3 ~1.2 => &gt;=1.2.3 &lt;1.3.0 supported with syntax semver) check SemVerExtensions class</param>
		public static IEnumerable<IDeviceDescription> GetDeviceDescriptionsByVersionRange(int type, string id, string rangeVersion) => GetAllDevices().Where(devDesc => IsDeviceAllowedByVersionRange(devDesc.DeviceIdentification, type, id, rangeVersion));

		/// <summary>
		/// Satisfies runs only for identifications that IsDevice has already accepted.
		/// </summary>
		private static bool IsDeviceAllowedByVersionRange(IDeviceIdentification deviceIdentification, int type, string id, string rangeVersion) => CodeObject.Devicer.IsDevice(deviceIdentification, type, id) && deviceIdentification.Version.Satisfies(rangeVersion);

		private static void ClearCache() => _devicesCache = null;

		private static string CreateUniqueIdentifier(int projectHandle, string baseName)
		{
			var uniqueName = baseName;
			var i = 1;
			// Each retry is built from baseName, not from the previous candidate. A counter
			// starting at 1 is padded to two digits: "Dev" tries Dev, Dev_01, Dev_02, and "Dev_"
			// tries Dev_, Dev_01. From 100 on, the number simply grows to three digits.
			while (!CheckUniqueIdentifier(projectHandle, uniqueName))
			{
				uniqueName =
					string.Format(
						CultureInfo.InvariantCulture,
						"{0}{1}{2}",
						baseName,
						baseName.EndsWith("_", StringComparison.OrdinalIgnoreCase) ? string.Empty : "_",
						((i++).ToString(CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture).PadLeft(2, '0'));
			}

			return uniqueName;
		}

		/// <summary>
		/// The cast yields null when the device info does not implement IDeviceInfo2.
		/// </summary>
		private static string GetObjectName(IDeviceInfo deviceInfo, int projectHandle) => CreateUniqueIdentifier(projectHandle, CreateInstanceNameBase(deviceInfo as IDeviceInfo2));

		private static bool CheckUniqueIdentifier(int projectHandle, string identifier)
			=> CheckUniqueIdentifier(projectHandle, identifier, Guid.Empty);

		private static bool CheckUniqueIdentifier(int projectHandle, string identifier, Guid ownObjectGuid)
		{
			if (string.IsNullOrEmpty(identifier))
			{
				return false;
			}

			// Only device objects with the same name count as a clash. Other objects sharing the
			// identifier are ignored, and so is the object given as ownObjectGuid.
			foreach (Guid objectGuid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle, identifier))
			{
				if (objectGuid.Equals(ownObjectGuid))
				{
					continue;
				}

				IMetaObjectStub metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
				if (typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
				{
					return false;
				}
			}

			// The name must also scan as a single Id token. A name that does not is reported as
			// not unique, and the caller moves on to the next suffixed variant.
			SystemInstances.LanguageModelMgr.CreateScanner(identifier, false, false, false, false)
				.GetNext(out var token);

			return token.Type.Equals(PELTELOR.ElreVia.Core.LanguageModel.TokenType.Id);
		}

		private static string CreateInstanceNameBase(IDeviceInfo2 info)
		{
			// DefaultInstanceName is preferred over Name when it is set.
			if (info?.DefaultInstanceName != null)
			{
				return BuildIecIdentifier(info.DefaultInstanceName);
			}

			return BuildIecIdentifier(info.Name);
		}

		private static string BuildIecIdentifier(string baseName)
		{
			var unvalid = false;
			var id = new StringBuilder();

			// Identifier must never start with a digit
			if ("0123456789".IndexOf(baseName[0]) >= 0)
			{
				// A leading digit gets an underscore in front, so "4Port" becomes "_4Port".
				id.Append('_');
				unvalid = true;
			}

			for (var i = 0; i < baseName.Length; i++)
			{
				var c = baseName[i];

				// For valid characters, use the name as it is
				if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
				{
					id.Append(c);
					// Resetting after a kept character lets the next run of other characters add
					// its own single underscore.
					unvalid = false;
				}
				else
				{
					// For series of unvalid characters, append one underscore.
					// Also avoid to produce series of underscores, because this may break extended BCD addressing.
					if (!unvalid)
					{
						// Only ASCII letters and digits are kept. Any run of other characters,
						// including spaces and non-ASCII letters, collapses to one underscore:
						// "Remote I/O  Rack" becomes "Remote_I_O_Rack".
						id.Append('_');
						unvalid = true;
					}
				}
			}

			var name = id.ToString();

			// If the scanner does not read the result as a plain identifier, for instance because
			// it is a keyword, one underscore is appended below.
			SystemInstances.LanguageModelMgr.CreateScanner(name, false, false, false, false).GetNext(out var token);

			if (token.Type == PELTELOR.ElreVia.Core.LanguageModel.TokenType.Id)
			{
				// All fine
				return name;
			}

			// Use an underscore as suffix to avoid keywords
			return name + '_';
		}
	}
}
