/*
 * Registers device-binding classes and uses reflection over their attributes to move values
 * between instances of those classes and the parameters of device and connector objects in a
 * project. Each type passed to AddDeviceBindType, from a constructor or later, is validated and
 * stored as a matcher in deviceMatchesRepo, and its IO-mapping, list-header, property-binding,
 * everything-or-nothing and verifier data are cached in per-type dictionaries. Loading walks the
 * registered types that match a meta object, creates binding instances (one per list index, one
 * per mapped IO channel, or a single one) and fills them through value access providers. Saving
 * writes properties back through device editors, resizes parameter lists and then saves the
 * editors. Verification gathers messages from device-properties verifiers, type-level verifiers
 * and per-property verifiers into CompilationMessageStore, so types must be registered before any
 * load, save or verify call.
 */
#pragma warning disable CA1014
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.DeviceBinding.DefaultAccessProviders;
using CodeBase.DeviceBinding.DefaultDeviceVerifiers;
using CodeBase.DeviceBinding.ParameterBinding;
using CodeBase.DeviceBinding.Properties;
using CodeBase.DeviceBinding.SavingDevices;
using CodeBase.DeviceBinding.Verifiers;
using CodeBase.Extensions;
using CodeBase.Helper;
using CodeBase.Mappings;
using CodeBase.Messages;
using CodeBase.Verifiers;
using CodeObject;
using NetExtensions;
using static NetExtensions.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Devicer = CodeObject.Devicer;

namespace CodeBase.DeviceBinding
{
    /// <summary>
    /// Device adapter that provides methods to simplify work with libraries configurator editors, device objects and their parameters.
    /// </summary>
    public class DeviceAdapter : IDeviceAdapter
    {
        /// <summary>
        /// The list of accepted type codes when working with numeric values.
        /// </summary>
        private readonly TypeCode[] _typeCodesAcceptedNumericValue;

        /// <summary>
        /// Names of properties marked with InterfaceNameBindAttribute, per binding type; LoadValues
        /// writes the connector's visible interface name into each of them. A HashSet is used so
        /// that building the property bindings more than once never adds a name twice.
        /// </summary>
        private readonly Dictionary<Type, HashSet<string>> interfaceNamesByType;
        /// <summary>
        /// Property definitions are built with a reference to this adapter and supply the
        /// PropertyDescription used by verification and by SetDefaultRangeVerifier.
        /// </summary>
        private readonly PropertyDefinitions propertyDefinitions;
        /// <summary>
        /// Property bindings created for each registered type; every load, save and verify call
        /// reads its per-property work from here.
        /// </summary>
        private readonly PropertyBindingRepository propertyBindingRepo;
        /// <summary>
        /// Maps each registered binding type to its match collection, which decides whether a
        /// device or meta object belongs to the type and finds the connector that carries its
        /// parameters.
        /// </summary>
        private readonly DeviceMatchesRepository deviceMatchesRepo;

        /// <summary>
        /// Types marked with EverythingOrNothingAttribute: for them a missing list header or a
        /// missing required parameter makes the whole binding load fail instead of loading only
        /// part of it.
        /// </summary>
        private List<Type> _everythingOrNothingTypes;
        /// <summary>
        /// A type with an entry here has its parameters in an indexed list; properties without a
        /// fixed parameter id become indexed binds over this header, and SaveDevices resizes the
        /// list.
        /// </summary>
        private Dictionary<Type, ParametersListHeaderAttribute> _parameterListHeaderAttributes;
        /// <summary>
        /// Presence of a type here selects the IO-mapping load path (one binding per mapped
        /// channel) and the IO-mapping restore step on save.
        /// </summary>
        private Dictionary<Type, IOMappingBindAttribute> _ioMappingBindAttributes;
        /// <summary>
        /// Default value access providers keyed by exact property type, with typeof(Enum) standing
        /// for every enum type.
        /// </summary>
        private Dictionary<Type, IValueAccessProvider> _valueAccessProviderAttributes;
        /// <summary>
        /// Type-level verifiers; only types with at least one verifier attribute get an entry, so
        /// Verifier reads it with TryGetValue.
        /// </summary>
        private Dictionary<Type, DeviceVerifierAttributeList> _deviceVerifierAttributes;
        /// <summary>
        /// Verifier types from DevicePropertiesVerifierAttribute. Every registered type gets an
        /// entry, possibly an empty array, and a fresh verifier instance is created for each
        /// VerifyDeviceProperties call.
        /// </summary>
        private Dictionary<Type, Type[]> devicePropertiesVerifierTypesByType;
        /// <summary>
        /// Registered binding types in registration order, as returned by GetDeviceTypes().
        /// </summary>
        private List<Type> _deviceTypeList;
        /// <summary>
        /// Set by each LoadDevices(projectHandle, ...) and LoadDevicesFrom call and read by
        /// LoadValues, so it also governs ReloadDevice and any later enumeration of lazily loaded
        /// bindings. When false, IPropertyReload bindings are suspended while they are filled.
        /// </summary>
        private bool _isReloadProperties;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAdapter"/> class.
        /// </summary>
        public DeviceAdapter()
        {
            propertyBindingRepo = new PropertyBindingRepository();
            deviceMatchesRepo = new DeviceMatchesRepository();
            // Type codes for which SetDefaultRangeVerifier adds a range verifier. String is
            // included, so string-typed properties whose description is a range type are
            // range-checked as well.
            _typeCodesAcceptedNumericValue = new[]
                                                {
                                                    TypeCode.Byte,
                                                    TypeCode.Decimal,
                                                    TypeCode.Double,
                                                    TypeCode.Int16,
                                                    TypeCode.Int32,
                                                    TypeCode.Int64,
                                                    TypeCode.SByte,
                                                    TypeCode.Single,
                                                    TypeCode.UInt16,
                                                    TypeCode.UInt32,
                                                    TypeCode.UInt64,
                                                    TypeCode.String,
                                                };
            _everythingOrNothingTypes = new List<Type>();
            _parameterListHeaderAttributes = new Dictionary<Type, ParametersListHeaderAttribute>();
            _ioMappingBindAttributes = new Dictionary<Type, IOMappingBindAttribute>();
            _valueAccessProviderAttributes = new Dictionary<Type, IValueAccessProvider>();
            _deviceVerifierAttributes = new Dictionary<Type, DeviceVerifierAttributeList>();
            _deviceTypeList = new List<Type>();
            // Defaults to true, so bindings reload normally until a load call passes false.
            _isReloadProperties = true;
            interfaceNamesByType = new Dictionary<Type, HashSet<string>>();
            // The definitions receive this adapter, after which the adapter's collections are all
            // in place.
            propertyDefinitions = new PropertyDefinitions(this);
            devicePropertiesVerifierTypesByType = new Dictionary<Type, Type[]>();

            // These defaults are used when a property has a ParameterBind attribute but no
            // provider attribute of its own. The lookup uses the exact property type: an int
            // property gets DefaultInt32AccessProvider, any enum gets the Enum entry, but a short
            // or double property has no default and is rejected with an ArgumentException. The
            // IEnumerable<string> key only matches properties declared exactly as that type, not
            // List<string>.
            _valueAccessProviderAttributes.Add(typeof(bool), new DefaultBooleanAccessProvider());
            _valueAccessProviderAttributes.Add(typeof(byte), new DefaultByteAccessProvider());
            _valueAccessProviderAttributes.Add(typeof(ushort), new DefaultUInt16AccessProvider());
            _valueAccessProviderAttributes.Add(typeof(int), new DefaultInt32AccessProvider());
            _valueAccessProviderAttributes.Add(typeof(uint), new DefaultUInt32AccessProvider());
            _valueAccessProviderAttributes.Add(typeof(long), new DefaultInt64AccessProvider());
            _valueAccessProviderAttributes.Add(typeof(float), new DefaultSingleAccessProvider());
            _valueAccessProviderAttributes.Add(typeof(Enum), new DefaultEnumAccessProvider());
            _valueAccessProviderAttributes.Add(typeof(string), new DefaultStringAccessProvider());
            _valueAccessProviderAttributes.Add(typeof(IEnumerable<string>), new DefaultCollectionStringAccessProvider());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAdapter"/> class.
        /// </summary>
        /// <param name="deviceBindTypes">The device types.</param>
        public DeviceAdapter(params Type[] deviceBindTypes)
            : this((IEnumerable<Type>)deviceBindTypes)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAdapter"/> class.
        /// </summary>
        /// <param name="deviceBindTypes">The device types.</param>
        public DeviceAdapter(IEnumerable<Type> deviceBindTypes)
            : this()
        {
            // Registration runs in the constructor, so a type that fails validation makes
            // construction throw an ArgumentException.
            AddDeviceBindType(deviceBindTypes);
        }

        /// <summary>
        /// Gets the property info based on its position id and offset.
        /// If not found a property with the given position id and offset, it returns null.
        /// </summary>
        /// <param name="deviceBindingType">The type.</param>
        /// <param name="positionId">The position id.</param>
        /// <param name="offset">The offset optional parameter.</param>
        /// <returns>
        /// The property info.
        /// If not found a property with the given position id and offset, it returns null.
        /// </returns>
        public static PropertyInfo GetPropertyInfo(Type deviceBindingType, long positionId, short? offset = null)
        {
            // Scans public, non-public, instance and static properties and returns the first one
            // whose PositionIdAttribute has both this position and this offset. The offset is
            // compared with nullable semantics, so a null argument never equals a non-null
            // attribute offset.
            foreach (PropertyInfo propertyInfo in deviceBindingType.GetProperties(BindingFlags.Public
                | BindingFlags.NonPublic
                | BindingFlags.Instance
                | BindingFlags.Static))
            {
                // Only the first PositionIdAttribute of a property is considered; properties
                // without one are skipped.
                object[] positionIdAttributesInfo = propertyInfo.GetCustomAttributes(typeof(PositionIdAttribute), false);
                PositionIdAttribute positionIdInfo = positionIdAttributesInfo.FirstOrDefault() as PositionIdAttribute;

                if (positionIdInfo != null)
                {
                    if (positionIdInfo.Position == positionId && positionIdInfo.Offset == offset)
                    {
                        return propertyInfo;
                    }
                }
            }

            // AddPointToVerify relies on this null to leave the point's variable null or its size
            // at zero.
            return null;
        }

        /// <summary>
        /// Reload all mapping variables from the specified Device Binding.
        /// Ensure that it has a default value.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        public static void ReloadMappingVariables(IDeviceBinding deviceBinding)
        {
            // Every property and field of exactly type MappingVariable (subclasses are not
            // matched) has its VariableName read through reflection and written back, with null
            // replaced by an empty string. The name is written back in both cases, so its setter
            // runs for every mapping variable and not only for null names.
            const BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

            foreach (PropertyInfo propertyInfo in deviceBinding.GetType().GetProperties(bindingFlags))
            {
                if (propertyInfo.PropertyType == typeof(MappingVariable))
                {
                    object mappingVariable = propertyInfo.GetValue(deviceBinding, null);
                    // VariableName is looked up on the runtime type of the stored object, not on
                    // the declared type.
                    PropertyInfo variableNamePropertyInfo = mappingVariable.GetType().GetProperty("VariableName");
                    object variableNameValue = variableNamePropertyInfo.GetValue(mappingVariable, null);

                    if (variableNameValue == null)
                    {
                        variableNameValue = string.Empty;
                    }

                    variableNamePropertyInfo.SetValue(mappingVariable, variableNameValue, null);
                }
            }

            // The non-public field scan also returns compiler-generated backing fields, so an
            // auto-property of type MappingVariable is visited a second time here; the second pass
            // repeats the same write on the same object.
            foreach (FieldInfo fieldInfo in deviceBinding.GetType().GetFields(bindingFlags))
            {
                if (fieldInfo.FieldType == typeof(MappingVariable))
                {
                    object mappingVariable = fieldInfo.GetValue(deviceBinding);
                    PropertyInfo variableNamePropertyInfo = mappingVariable.GetType().GetProperty("VariableName");
                    object variableNameValue = variableNamePropertyInfo.GetValue(mappingVariable, null);

                    if (variableNameValue == null)
                    {
                        variableNameValue = string.Empty;
                    }

                    variableNamePropertyInfo.SetValue(mappingVariable, variableNameValue, null);
                }
            }
        }

        /// <summary>
        /// Adds the type of the device bind.
        /// </summary>
        /// <param name="deviceBindTypes">The type.</param>
        public void AddDeviceBindType(params Type[] deviceBindTypes)
        {
            // The cast selects the IEnumerable overload, so the call does not recurse into this
            // params overload.
            AddDeviceBindType((IEnumerable<Type>)deviceBindTypes);
        }

        /// <summary>
        /// Adds the type of the device bind.
        /// </summary>
        /// <param name="deviceBindTypes">The type.</param>
        public void AddDeviceBindType(IEnumerable<Type> deviceBindTypes)
        {
            // Types are registered one by one, so if one throws, the types before it stay
            // registered and the ones after it are not.
            foreach (Type deviceBindType in deviceBindTypes)
            {
                AddDeviceBindType(deviceBindType);
            }
        }

        /// <summary>
        /// Gets the device types.
        /// </summary>
        /// <returns>The device types.</returns>
        public IEnumerable<Type> GetDeviceTypes()
        {
            // This is a lazy iterator over the live list, so registering a type while a caller is
            // still enumerating makes List throw InvalidOperationException.
            foreach (Type type in this._deviceTypeList)
            {
                yield return type;
            }
        }

        /// <summary>
        /// Gets the device types that match the specified object guid and project handle.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object guid.</param>
        /// <returns>The device types.</returns>
        public IEnumerable<Type> GetDeviceTypes(int projectHandle, Guid objectGuid)
        {
            // A guid that does not exist in the project yields an empty sequence instead of an
            // error.
            if (SystemInstances.ObjectMgr.ExistsObject(projectHandle, objectGuid))
            {
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                return GetDeviceTypes(stub);
            }

            return Enumerable.Empty<Type>();
        }

        /// <summary>
        /// Gets the device types.
        /// </summary>
        /// <param name="mos">The meta object stub.</param>
        /// <returns>The device types.</returns>
        public IEnumerable<Type> GetDeviceTypes(IMetaObjectStub mos)
        {
            IDeviceProperty deviceProperty;

            // Two kinds of objects are resolved. A device object is matched through the first
            // IDeviceProperty among the stub's properties. An explicit connector is read so that
            // its device object can be reached. A null stub, any other object type, or a connector
            // without a device gives an empty sequence.
            if (mos is not null && typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                deviceProperty = mos.Properties.OfType<IDeviceProperty>().FirstOrDefault();
                if (deviceProperty is not null)
                {
                    return GetDeviceTypes(deviceProperty.DeviceIdentification);
                }
            }
            else if (mos is not null && typeof(IExplicitConnector).IsAssignableFrom(mos.ObjectType))
            {
                // A read copy of the object is fetched so the connector's device object can be
                // reached from it.
                IMetaObject readObject = SystemInstances.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);

                if (readObject.Object is IExplicitConnector connector && connector.GetDeviceObject() is IDeviceObject deviceObject)
                {
                    return GetDeviceTypes(deviceObject);
                }
            }

            return Enumerable.Empty<Type>();
        }

        /// <summary>
        /// Gets the device types.
        /// </summary>
        /// <param name="device">The device object.</param>
        /// <returns>The device types.</returns>
        public IEnumerable<Type> GetDeviceTypes(IDeviceObject device)
        {
            if (device is not null)
            {
                return GetDeviceTypes(device.DeviceIdentification);
            }

            return Enumerable.Empty<Type>();
        }

        /// <summary>
        /// Gets the device types.
        /// </summary>
        /// <param name="deviceIdentification">The device identification.</param>
        /// <returns>The device types.</returns>
        public IEnumerable<Type> GetDeviceTypes(IDeviceIdentification deviceIdentification)
        {
            // Because this is an iterator, neither the null check nor the matching runs until the
            // result is enumerated, and the repository is read at that moment, so types registered
            // after the call are still taken into account.
            if (deviceIdentification is null)
            {
                yield break;
            }

            // Several registered types can match the same identification; each matching type is
            // yielded once, in the repository's order.
            foreach ((Type type, DeviceMatchCollection matchers) in deviceMatchesRepo.GetCollections())
            {
                if (matchers.IsMatch(deviceIdentification))
                {
                    yield return type;
                }
            }
        }

        /// <summary>
        /// Load all devices used in project.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="isTryUseEditor">If the editor editor will be open, the device property will be retrieved from it. Default is false.</param>
        /// <param name="isReloadProperties">If on load properties will be not updated. Default is true.</param>
        /// <returns>The list of all devices instances.</returns>
        [Obsolete("Old API. Use LoadDevicesFrom()")]
        public IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, bool isTryUseEditor = false, bool isReloadProperties = true)
        {
            // The flag is stored before the lazy pipeline is returned, but LoadValues reads it
            // only during enumeration, so a later load call that changes the flag before this
            // result is enumerated decides the reload behaviour.
            _isReloadProperties = isReloadProperties;
            return LoadDevices(projectHandle, SystemInstances.ObjectMgr.GetAllObjects(projectHandle), isTryUseEditor);
        }

        /// <summary>
        /// Loads the devices starting from the specified reference stub inside the PLC object.
        /// If the reference is a device, it will get the devices inside that device (if there are some) and outside the PLC (if there are some).
        /// If it is a connector, it will get the devices inside it (if there are some) and outside the PLC (if there are some).
        /// If it is DeviceSerialNumberPropertyList (DSPL), it will get the devices inside DSPL (if there are some) and inside the PLC (if there are some). Also the method will get every node that is inside DSPL.
        /// It is possible that it returns an empty enumerable.
        /// </summary>
        /// <param name="referenceStub">The reference stub inside the PLC object.</param>
        /// <param name="isTryUseEditor">If the editor editor will be open, the device property will be retrieved from it. Default is false.</param>
        /// <param name="isReloadProperties">If on load properties will be not updated. Default is true.</param>
        /// <returns>The list of devices instances.</returns>
        public IEnumerable<IDeviceBinding> LoadDevicesFrom(IMetaObjectStub referenceStub, bool isTryUseEditor = false, bool isReloadProperties = true)
        {
            // Finder supplies the stubs reachable from the reference stub; they are then filtered
            // and loaded like any other stub list.
            _isReloadProperties = isReloadProperties;

            return LoadDevices(Finder.GetPlcObjectsFrom(referenceStub), isTryUseEditor);
        }

        /// <summary>
        /// Determines whether specified meta object is a valid device.
        /// </summary>
        /// <param name="metaObject">The meta object.</param>
        /// <returns>
        ///   <c>true</c> if the specified meta object is a valid device; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValidDevice(IMetaObject metaObject)
        {
            // The object is reduced to its stub and judged by device identification only.
            return IsValidDevice(metaObject.ToStub());
        }

        /// <summary>
        /// Determines whether the specified meta object stub has a valid device.
        /// </summary>
        /// <param name="mos">The meta object stub.</param>
        /// <returns>
        ///   <c>true</c> if specified meta object stub has a valid device; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValidDevice(IMetaObjectStub mos)
        {
            // A null identification makes GetDeviceTypes yield nothing, so the result is false.
            IDeviceIdentification deviceIdentification = Devicer.GetDeviceIdentification(mos);
            return GetDeviceTypes(deviceIdentification).Any();
        }

        /// <summary>
        /// Determines whether [is valid meta object].
        /// </summary>
        /// <param name="metaObject">The meta object.</param>
        /// <returns><c>True</c> if it is a valid meta object; <c>false</c> otherwise.</returns>
        public static bool IsValidMetaObject(IMetaObject metaObject)
        {
            // A null meta object or a missing object gives false; only device objects and explicit
            // connectors can carry bindings.
            IObject obj = metaObject?.Object;
            return obj is IDeviceObject || obj is IExplicitConnector;
        }

        /// <summary>
        /// Loads the device identified by the project handle and the object unique id.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuids">The list of object unique id.</param>
        /// <param name="isTryUseEditor">if set to <c>true</c> [is try use editor].</param>
        /// <returns>The list of devices instances.</returns>
        public IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, IEnumerable<Guid> objectGuids, bool isTryUseEditor = false)
        {
            // A lazy pipeline: a stub is fetched for each guid, only device objects and explicit
            // connectors are kept, a read copy is taken (from an open editor if requested) and
            // each copy is expanded into its bindings. Every enumeration repeats all of these
            // reads.
            return objectGuids
                .Select(objectGuid => new { objectGuid, mos = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid) })
                .Where(a => typeof(IDeviceObject).IsAssignableFrom(a.mos.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(a.mos.ObjectType))
                .Select(a => GetReadableCopy(projectHandle, a.objectGuid, isTryUseEditor))
                .SelectMany(metaObject => LoadDevices(metaObject), (metaObject, deviceBinding) => deviceBinding);
        }

        /// <summary>
        /// Loads the device identified by the project handle and the object unique id.
        /// </summary>
        /// <param name="stubs">The list of OMS stubs. If the list or one of its item is null, it will generate a runtime error.</param>
        /// <param name="isTryUseEditor">if set to <c>true</c> [is try use editor].</param>
        /// <returns>The list of devices instances.</returns>
        public IEnumerable<IDeviceBinding> LoadDevices(IEnumerable<IMetaObjectStub> stubs, bool isTryUseEditor = false)
        {
            // Same pipeline as the guid overload, except the stubs are taken as given and the type
            // test is done by IsAnyTypes.
            return stubs
                .Where(stub => stub.IsAnyTypes<IDeviceObject, IExplicitConnector>())
                .Select(stub => GetReadableCopy(stub.ProjectHandle, stub.ObjectGuid, isTryUseEditor))
                .SelectMany(metaObject => LoadDevices(metaObject), (metaObject, deviceBinding) => deviceBinding);
        }

        /// <summary>
        /// Loads the device identified by the project handle and the device object unique id.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectId">The device object unique id.</param>
        /// <param name="isTryUseEditor">if set to <c>true</c> [is try use editor].</param>
        /// <returns>The list of devices instances.</returns>
        public IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, Guid objectId, bool isTryUseEditor = false)
        {
            // Wraps the single guid so the multi-guid pipeline and its filtering are reused.
            return LoadDevices(projectHandle, new Guid[] { objectId }, isTryUseEditor);
        }

        /// <summary>
        /// Loads the device identified by the project handle and the device object unique id.
        /// </summary>
        /// <param name="stub">The OMS stub.</param>
        /// <param name="isTryUseEditor">if set to <c>true</c> [is try use editor].</param>
        /// <returns>The list of devices instances.</returns>
        public IEnumerable<IDeviceBinding> LoadDevices(IMetaObjectStub stub, bool isTryUseEditor = false)
        {
            // Only the stub's handle and guid are used, so the object manager fetches the stub
            // again.
            return LoadDevices(stub.ProjectHandle, stub.ObjectGuid, isTryUseEditor);
        }

        /// <summary>
        /// Loads the device object parameters values.
        /// </summary>
        /// <param name="metaObject">The meta object.</param>
        /// <returns>The instance of the device binding.</returns>
        public virtual IEnumerable<IDeviceBinding> LoadDevices(IMetaObject metaObject)
        {
            // For each registered type whose matcher finds a connector on this object, bindings
            // are loaded. IO-mapped types yield one binding per mapped channel and its
            // sub-elements; other types yield one per list index, or a single one. A type whose
            // connector is not found contributes nothing. The method is virtual, so derived
            // adapters can change how an object is expanded.
            if (IsValidMetaObject(metaObject))
            {
                foreach ((Type deviceBindType, DeviceMatchCollection matchers) in deviceMatchesRepo.GetCollections())
                {
                    // The connector found here is passed on only to the IO-mapping path; the other
                    // path looks it up again inside LoadValues.
                    var device = matchers.FindConnector(metaObject);

                    if (device != null)
                    {
                        if (_ioMappingBindAttributes.ContainsKey(deviceBindType))
                        {
                            foreach (IDeviceBinding deviceBinding in LoadIoMappingValuesToDeviceBindings(deviceBindType, metaObject, device))
                            {
                                yield return deviceBinding;
                            }
                        }
                        else
                        {
                            foreach (IDeviceBinding deviceBinding in LoadValuesToDevicesBindings(deviceBindType, metaObject))
                            {
                                yield return deviceBinding;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the device binding using the save mode specified.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <param name="saveMode">The save mode.</param>
        /// <param name="groupId">Group id to save all parameters with the same id. If null, it will save all parameters.</param>
        public void SaveDevice(IDeviceBinding deviceBinding, SaveMode saveMode = SaveMode.UseObjectManager, int? groupId = null)
        {
            // Saving a single binding is never a complete-list save, so list headers keep or grow
            // their count and are not shrunk by this call.
            SaveDevices(new IDeviceBinding[] { deviceBinding }, saveMode, groupId: groupId);
        }

        /// <summary>
        /// Saves the device bindings using the save mode specified.
        /// </summary>
        /// <param name="deviceBindings">The device bindings.</param>
        /// <param name="saveMode">The save mode.</param>
        public void SaveDevices(IEnumerable<IDeviceBinding> deviceBindings, SaveMode saveMode = SaveMode.UseObjectManager, bool isSavingCompleteList = false, int? groupId = null)
        {
            // The repository hands out a SavingDevice with its DeviceEditor and per-type counters
            // for each binding; the second loop walks everything it collected to finish the list
            // headers and save the editors.
            var repo = new SavingDeviceRepository();

            foreach (IDeviceBinding deviceBinding in deviceBindings)
            {
                Type deviceBindType = deviceBinding.GetType();

                bool isIndex = deviceBinding is IDeviceIndexed;
                // Bindings whose meta object no longer exists are skipped silently: nothing is
                // written and no verification point is added.
                if (SystemInstances.ObjectMgr.ExistsObject(deviceBinding.MetaObject))
                {
                    SavingDevice savingDevice = repo.GetSavingDevice(deviceBinding, saveMode);
                    SavingDeviceBinding savingDeviceBinding = savingDevice.GetSavingDeviceBinding(deviceBindType);
                    DeviceEditorWrapper deviceEditor = savingDevice.DeviceEditor;

                    // The binding is rebound to the editor's read object, so its parameter
                    // references and lookups during this save refer to the edited copy.
                    deviceBinding.SetDeviceBinding(deviceEditor.GetObjectToRead());
                    // With a complete list, the existing verification points for this type are
                    // cleared when the per-type count shows this is the first binding of its type
                    // for the device, so the points from this save replace the old ones.
                    if (savingDeviceBinding.Count == 1 && isSavingCompleteList)
                    {
                        PointsVerifier.ClearPoints(deviceBinding.MetaObject.ObjectGuid, deviceBindType);
                    }

                    // A complete-list save renumbers indexed bindings by their running count minus
                    // one, so three bindings that had indices 4, 0 and 7 are saved at 0, 1 and 2
                    // in the order they are passed.
                    if (isIndex && isSavingCompleteList)
                    {
                        ((IDeviceIndexed)deviceBinding).Index = savingDeviceBinding.Count - 1;
                    }

                    // Each property binding writes its current property value to the parameter
                    // reference that its bind resolves for this binding, so indexed binds land on
                    // the entry given by the binding's index.
                    foreach (var propertyBinding in GetPropertyBindings(deviceBinding))
                    {
                        ParameterBindAbstract parameterBind = propertyBinding.ParameterBind;

                        if (propertyBinding.ValueAccessProvider == null)
                        {
                            continue;
                        }

                        // With a group id, only properties whose bind has that same GroupId are
                        // written; for example, groupId 3 skips properties in group 2 and those
                        // with no group, because 3 != null is true.
                        if (groupId != null && groupId != propertyBinding.ParameterBind.GroupId)
                        {
                            continue;
                        }

                        ParameterReference deviceReference = parameterBind.GetParameterReference(deviceBinding);
                        object val = propertyBinding.PropertyInfo.GetValue(deviceBinding, null);

                        // A required indexed parameter that is missing in the editor is created
                        // first, which is how saving an index past the end of the list adds new
                        // entries.
                        if (parameterBind is ParameterIndexedBind bind1 && deviceEditor.ContainsDataElement(deviceReference) == false && parameterBind.IgnoreWhenNonExistent == false)
                        {
                            bind1.AddParameter(deviceEditor, deviceReference.ParameterId);
                        }

                        // The value is written when the element exists or the parameter is
                        // required; an optional parameter that is missing stays absent.
                        if (deviceEditor.ContainsDataElement(deviceReference) || parameterBind.IgnoreWhenNonExistent == false)
                        {
                            propertyBinding.ValueAccessProvider.SetValue(deviceEditor, deviceReference, val);
                        }
                    }

                    if (isIndex)
                    {
                        // MaxIndex keeps the highest index seen for this type and device; a
                        // partial save uses it to grow the list header.
                        savingDeviceBinding.MaxIndex = Math.Max(savingDeviceBinding.MaxIndex, ((IDeviceIndexed)deviceBinding).Index);
                    }

                    // For IO-mapped types, the variable, address and description held by the
                    // binding are written onto the matching data element of the editor's
                    // modifiable object.
                    if (_ioMappingBindAttributes.ContainsKey(deviceBindType))
                    {
                        IConnector connector = deviceMatchesRepo.FindConnector(deviceBindType, deviceEditor.GetObjectToModify());
                        RestoreIoMappingValuesToDeviceBinding(deviceBinding, connector);
                    }

                    // A verification point is registered for each saved binding whose type carries
                    // a PointAttribute.
                    AddPointToVerify(deviceBinding);
                }
            }

            foreach (SavingDevice savingDevice in repo)
            {
                foreach (Type deviceBindType in savingDevice.GetAllDeviceBindingTypes())
                {
                    SavingDeviceBinding savingDeviceBinding = savingDevice.GetSavingDeviceBinding(deviceBindType);
                    ParametersListHeaderAttribute parameterListHeaderAttrib;

                    // The second phase only adjusts types with a list header; other types need no
                    // count change.
                    bool hasParameterListHeaderAttribute = _parameterListHeaderAttributes.TryGetValue(
                        deviceBindType,
                        out parameterListHeaderAttrib);

                    if (hasParameterListHeaderAttribute)
                    {
                        var startingParameterHeader =
                            GetParametersListHeader(
                                deviceBindType,
                                savingDevice.DeviceEditor.GetObjectToRead());

                        // A complete save sets the count to the number of bindings saved; a
                        // partial save only grows it. With a stored count of 5: a complete save of
                        // 3 gives 3; a partial save with MaxIndex 6 gives max(5, 7) = 7; a partial
                        // save with MaxIndex 2 keeps 5.
                        int newCount = isSavingCompleteList
                            ? savingDeviceBinding.Count
                            : Math.Max(
                                    startingParameterHeader.Count,
                                    savingDeviceBinding.MaxIndex + 1);

                        // Parameters are removed only when the list shrinks to a count above zero;
                        // with a new count of 0 the header count is set to 0 here but no
                        // parameters are removed.
                        if (newCount > 0 && newCount < startingParameterHeader.Count)
                        {
                            var connector =
                                deviceMatchesRepo.FindConnector(
                                    deviceBindType,
                                    savingDevice.DeviceEditor.GetObjectToModify());

                            for (int i = newCount; i < startingParameterHeader.Count; i++)
                            {
                                // List entries have consecutive ids from FirstParameterId: with
                                // first id 1000, an old count of 5 and a new count of 3, the ids
                                // 1003 and 1004 are removed.
                                long parameterId = startingParameterHeader.FirstParameterId + i;
                                connector.HostParameterSet.RemoveParameter(parameterId);
                            }
                        }

                        startingParameterHeader.Count = newCount;

                        // The header is stored through the editor; the editor itself is saved in
                        // the step below.
                        startingParameterHeader.Save(savingDevice.DeviceEditor);
                    }
                }

                // The editor is saved only when the saving device reports MustSave; otherwise the
                // changes stay in the editor without a save here.
                if (savingDevice.MustSave)
                {
                    savingDevice.DeviceEditor.Save(true);
                }
            }
        }

        /// <summary>
        /// Reloads the values into the device binding.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        public void ReloadDevice(IDeviceBinding deviceBinding)
        {
            // The boolean result of LoadValues is discarded. When loading stops early, for example
            // on a missing required parameter of an everything-or-nothing type, the properties
            // handled before that point have already been overwritten. The reload behaviour
            // follows the flag left by the most recent load call.
            LoadValues(deviceBinding);
        }

        /// <summary>
        /// Cleans the parameters list.
        /// </summary>
        /// <param name="deviceBindingType">The type.</param>
        /// <param name="deviceEditor">The device editor.</param>
        public void CleanParametersList(Type deviceBindingType, DeviceEditorWrapper deviceEditor)
        {
            // Removes every entry of the type's parameter list, resets the header count to zero
            // and stores it in the editor, then clears the type's verification points. The editor
            // itself is not saved here.
            IMetaObject metaObject = deviceEditor.GetObjectToRead();
            var parametersListHeader = GetParametersListHeader(deviceBindingType, metaObject);

            long startingIndex = parametersListHeader.FirstParameterId;
            // The last id is inclusive: with first id 200 and count 3, the ids 200, 201 and 202
            // are removed.
            long lastIndex = (parametersListHeader.FirstParameterId + parametersListHeader.Count) - 1;

            // The connector is chosen by the header's ConnectorId rather than through the type's
            // matcher.
            var connector = DeviceBindHelper.GetConnector(metaObject, (c) => c.ConnectorId == parametersListHeader.ConnectorId);

            for (long parameterIndex = startingIndex; parameterIndex <= lastIndex; parameterIndex++)
            {
                connector.HostParameterSet.RemoveParameter(parameterIndex);
            }

            parametersListHeader.Count = 0;

            parametersListHeader.Save(deviceEditor);

            // Points are cleared so that verification does not check entries that no longer exist.
            PointsVerifier.ClearPoints(metaObject.ObjectGuid, deviceBindingType);
        }

        /// <summary>
        /// Cleans the parameters list.
        /// </summary>
        /// <param name="deviceBindingType">The type.</param>
        /// <param name="metaObject">The meta object.</param>
        public void CleanParametersList(Type deviceBindingType, IMetaObject metaObject)
        {
            // This overload creates its own editor and saves it once cleaning is done; callers
            // that already hold an editor use the other overload and save it themselves.
            DeviceEditorWrapper deviceEditor = new DeviceEditorWrapper(metaObject);

            CleanParametersList(deviceBindingType, deviceEditor);

            deviceEditor.Save(true);
        }

        /// <summary>
        /// Verifiers the specified device binding.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <param name="isInsertMessage">if set to <c>true</c> [is insert message].</param>
        /// <returns>True if there was any error, false otherwise.</returns>
        public bool Verifier(IDeviceBinding deviceBinding, bool isInsertMessage = true)
        {
            // Returns true when any of three sources reports a problem: device-properties
            // verifiers, type-level verifiers and per-property verifiers, in that order. With
            // isInsertMessage false, nothing is added to the message store, but all three sources
            // still run.
            var deviceBindType = deviceBinding.GetType();
            bool result = false;

            foreach (var deviceMessage in VerifyDeviceProperties(deviceBinding))
            {
                result = true;
                if (!isInsertMessage)
                {
                    // When messages are not inserted, one message is enough to decide the result,
                    // so the rest are not produced.
                    break;
                }

                CompilationMessageStore.AddMessage(CreateMessage(deviceBinding, deviceMessage));
            }

            // A type-level verifier that returns true passes. A failing one adds a message at
            // position -1, offset 0, length 0. If it is an IMultipleMessagesVerifier, messages are
            // added until MoveNext returns false, so two successful MoveNext calls give three
            // messages in total.
            if (_deviceVerifierAttributes.TryGetValue(deviceBindType, out var deviceVerifierList))
            {
                foreach (var deviceVerifier in deviceVerifierList)
                {
                    if (deviceVerifier.Verifier(deviceBinding))
                    {
                        continue;
                    }

                    var multipleMessageVerifier = deviceVerifier as IMultipleMessagesVerifier;

                    do
                    {
                        if (isInsertMessage)
                        {
                            CompilationMessageStore.AddMessage(CreateMessage(deviceBinding, deviceVerifier, -1, 0, 0));
                        }

                        result = true;
                    }
                    while (multipleMessageVerifier?.MoveNext() == true);
                }
            }

            // The |= runs every property verifier even after an earlier failure, so every message
            // is inserted.
            foreach (PropertyBinding propertyBinding in GetPropertyBindings(deviceBinding))
            {
                result |= VerifyProperty(deviceBinding, propertyBinding, isInsertMessage);
            }

            return result;
        }

        /// <summary>
        /// Verifiers the device binding to the specified property name.
        /// If the property name is null, verifies the first one.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <param name="propertyName">The property name.</param>
        /// <returns>The message.</returns>
        public CodeBase.Messages.Message Verifier(IDeviceBinding deviceBinding, string propertyName)
        {
            // A null name picks the first property binding of the type; an unknown name gives
            // null, and so does a null result.
            PropertyBinding propertyBinding = propertyName == null
                                                  ? GetPropertyBindings(deviceBinding).FirstOrDefault()
                                                  : GetPropertyBinding(deviceBinding, propertyName);

            if (propertyBinding == null)
            {
                return null;
            }

            // Only the first failing verifier's message is returned, and because VerifyProperty is
            // lazy, the verifiers after it are not run. Nothing is added to the message store.
            return VerifyProperty(deviceBinding, propertyBinding, -1, -1, -1).FirstOrDefault();
        }

        /// <summary>
        /// Verifies the device properties.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>A list of device properties messages.</returns>
        public IEnumerable<IDevicePropertyMessage> VerifyDeviceProperties(IDeviceBinding deviceBinding)
        {
            // A null binding, or a type that was never registered, gives no messages; every
            // registered type has an entry here, possibly with no verifier types.
            if (deviceBinding is null)
            {
                return Enumerable.Empty<IDevicePropertyMessage>();
            }

            var deviceType = deviceBinding.GetType();

            if (!devicePropertiesVerifierTypesByType.TryGetValue(deviceType, out var verifierTypes))
            {
                return Enumerable.Empty<IDevicePropertyMessage>();
            }

            // Each call creates new verifier instances, and the result is lazy, so the verifiers
            // only run when the messages are enumerated.
            return verifierTypes
                .Select(verifierType => CreateDevicePropertiesVerifier(verifierType))
                .SelectMany(
                    verifier => verifier.Verify(this, deviceBinding),
                    (verifier, message) => message);
        }

        /// <summary>
        /// Notifies an error through the device binding.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <param name="propertyName">The property name.</param>
        /// <param name="errorMessageFormat">The error message.</param>
        /// <param name="errorMessageArgs">The error message optional arguments.</param>
        public void NotifyError(IDeviceBinding deviceBinding, string propertyName, string errorMessageFormat, params string[] errorMessageArgs)
        {
            // The message is formatted with the invariant culture; a format string that refers to
            // more arguments than are given throws a FormatException.
            string errorMessage = string.Format(CultureInfo.InvariantCulture, errorMessageFormat, errorMessageArgs);

            NotifyError(deviceBinding, propertyName, errorMessage);
        }

        /// <summary>
        /// Notifies an error through the device binding.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <param name="propertyName">The property name.</param>
        /// <param name="errorMessage">The error message.</param>
        public void NotifyError(IDeviceBinding deviceBinding, string propertyName, string errorMessage)
        {
            // An unknown property name is ignored and no message is added.
            PropertyBinding propertyBinding = GetPropertyBinding(deviceBinding, propertyName);
            if (propertyBinding == null)
            {
                return;
            }

            // The position is the property's PositionId plus the binding's index, so position 100
            // on the binding at index 3 is reported at 103. Without an attribute the base is -1.
            var (position, offset) = GetPositionOffset(deviceBinding, propertyBinding);

            // Error messages raised this way do not deny saving and carry a length of -1.
            CompilationMessageStore.AddMessage(
                CreateMessage(deviceBinding, errorMessage, Severity.Error, false, position, offset, -1));
        }

        /// <summary>
        /// Gets the description of the device property.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <param name="propertyName">The property name.</param>
        /// <returns>Returns the property description.</returns>
        public PropertyDescription GetPropertyDescription(IDeviceBinding deviceBinding, string propertyName)
        {
            // Returns null when no definition exists for the property.
            return propertyDefinitions.GetPropertyDefinition(deviceBinding, propertyName)?.Description;
        }

        /// <summary>
        /// Gets the custom tag of a specific property.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <param name="customTagName">Name of the custom tag.</param>
        /// <returns>Returns the custom tag.</returns>
        public string GetCustomTag(IDeviceBinding deviceBinding, string customTagName)
        {
            return GetCustomTag(deviceBinding.GetType(), deviceBinding.MetaObject, customTagName);
        }

        /// <summary>
        /// Gets the custom tag of a specific property.
        /// </summary>
        /// <param name="deviceBindingType">The device binding type.</param>
        /// <param name="deviceObject">The device object.</param>
        /// <param name="customTagName">Name of the custom tag.</param>
        /// <returns>Returns the custom tag.</returns>
        public string GetCustomTag(Type deviceBindingType, IDeviceObject deviceObject, string customTagName)
        {
            // The device object is cast to IObject to reach its meta object, then resolved like
            // the meta-object overload.
            return this.GetCustomTag(deviceBindingType, ((IObject)deviceObject).MetaObject, customTagName);
        }

        /// <summary>
        /// Gets the custom tag of a specific property.
        /// </summary>
        /// <param name="deviceBindingType">The device binding type.</param>
        /// <param name="metaObject">The meta object that contains the device object.</param>
        /// <param name="customTagName">Name of the custom tag.</param>
        /// <returns>Returns the custom tag.</returns>
        public string GetCustomTag(Type deviceBindingType, IMetaObject metaObject, string customTagName)
        {
            // The connector is found through the type's matcher, and the tag is read from that
            // connector.
            return CustomTagHelper.GetCustomTag(this.deviceMatchesRepo[deviceBindingType].FindConnector(metaObject), customTagName);
        }

        /// <summary>
        /// Gets the data element of the device property.
        /// </summary>
        /// <param name="deviceBindingType">The device binding type.</param>
        /// <param name="metaObject">The meta object that contains the device object.</param>
        /// <param name="propertyDescription">The property description.</param>
        /// <returns>Returns the data element.</returns>
        public virtual IDataElement GetDataElement(Type deviceBindingType, IMetaObject metaObject, PropertyDescription propertyDescription)
        {
            // The connector is found through the type's matcher, and the description's parameter
            // bind locates the data element on it.
            var connector = this.deviceMatchesRepo[deviceBindingType].FindConnector(metaObject);
            return propertyDescription.PropertyBinding.ParameterBind.GetDataElement(connector);
        }

        /// <summary>
        /// Gets the ParametersListHeader properties.
        /// </summary>
        /// <param name="deviceBinding">The Device Binding of the device object.</param>
        /// <returns>The ParametersListHeader properties.</returns>
        public ParametersListHeader GetParametersListHeader(IDeviceBinding deviceBinding)
        {
            deviceBinding.RequireArgNotNull("deviceBinding");

            var deviceBindType = deviceBinding.GetType();
            var metaObject = deviceBinding.MetaObject;

            return GetParametersListHeader(deviceBindType, metaObject);
        }

        /// <summary>
        /// Gets the ParametersListHeader properties.
        /// </summary>
        /// <param name="deviceBindingType">The Device Binding type of the device object.</param>
        /// <param name="metaObject">The PCU Project Meta Object.</param>
        /// <returns>The ParametersListHeader properties.</returns>
        public ParametersListHeader GetParametersListHeader(Type deviceBindingType, IMetaObject metaObject)
        {
            // Three cases give null: the type has no list-header attribute, the meta object does
            // not match the type, or no connector is found. Otherwise the header is read from the
            // connector at the attribute's HeaderId.
            deviceBindingType.RequireArgNotNull("deviceBindingType");
            metaObject.RequireArgNotNull("metaObject");

            ParametersListHeaderAttribute attribute;

            if (!_parameterListHeaderAttributes.TryGetValue(deviceBindingType, out attribute))
            {
                return null;
            }

            // The match test on the meta object comes before the connector search, so connectors
            // are only searched on objects the type applies to.
            if (!deviceMatchesRepo[deviceBindingType].IsMatch(metaObject))
            {
                return null;
            }

            var connector = deviceMatchesRepo[deviceBindingType].FindConnector(metaObject);

            if (connector == null)
            {
                return null;
            }

            long headerId = attribute.HeaderId;

            return ParametersListHeader.GetParametersListHeader(connector, headerId);
        }

        /// <summary>
        /// Gets the ParametersListHeader properties.
        /// </summary>
        /// <param name="metaObject">The PCU Project MetaObject.</param>
        /// <returns>The ParametersListHeader properties.</returns>
        public ParametersListHeader GetParametersListHeader(IMetaObject metaObject)
        {
            // Only the first registered type that matches the device is used; any other matching
            // types are ignored here.
            var deviceObject = DeviceBindHelper.GetDeviceObject(metaObject);

            if (deviceObject != null)
            {
                var deviceBindType = this.GetDeviceTypes(deviceObject.DeviceIdentification).FirstOrDefault();

                if (deviceBindType != null)
                {
                    return GetParametersListHeader(deviceBindType, metaObject);
                }
            }

            return null;
        }

        /// <summary>
        /// Determines whether a device has the parameter list header.
        /// </summary>
        /// <param name="deviceObject">The device object.</param>
        /// <returns>
        ///   <c>true</c> if the device has the parameter list header; otherwise, <c>false</c>.
        /// </returns>
        public bool HasParameterListHeader(IDeviceObject deviceObject)
        {
            // True only when the first matching type has a list-header attribute and its connector
            // is found.
            return this.GetParametersListHeader(deviceObject.MetaObject) != null;
        }

        /// <summary>
        /// Gets the position id of a specific property.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Returns the PositionIdAttribute if there is one; otherwise, <c>null</c>.</returns>
        public PositionIdAttribute GetPositionId(IDeviceBinding deviceBinding, string propertyName)
        {
            // Null when the property has no binding or its binding has no PositionId.
            return GetPropertyBinding(deviceBinding, propertyName)?.PositionId;
        }

        /// <summary>
        /// Get the device connector using the device binding type and the device meta object.
        /// </summary>
        /// <param name="deviceBindingType">The type.</param>
        /// <param name="metaObject">The meta object.</param>
        /// <returns><c>Connector</c> object.</returns>
        public IConnector GetDeviceConnector(Type deviceBindingType, IMetaObject metaObject)
        {
            return deviceMatchesRepo[deviceBindingType].FindConnector(metaObject);
        }

        /// <summary>
        /// Get the device connector using the device binding 
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns><c>Connector</c> object.</returns>
        public IConnector GetDeviceConnector(IDeviceBinding deviceBinding)
        {
            return GetDeviceConnector(deviceBinding.GetType(), deviceBinding.MetaObject);
        }

        /// <summary>
        /// Gets the IO mapping bind atribute.
        /// </summary>
        /// <param name="deviceBindingType">The device binding type.</param>
        /// <returns>The io mapping bind atribute.</returns>
        public IOMappingBindAttribute GetIOMappingBindAttribute(Type deviceBindingType)
        {
            // The same membership test decides between the IO-mapping and plain paths in loading
            // and saving.
            if (_ioMappingBindAttributes.ContainsKey(deviceBindingType))
            {
                return _ioMappingBindAttributes[deviceBindingType];
            }

            return null;
        }

        /// <summary>
        /// Gets the parameters references. If it applies, sub elements path is also included.
        /// If the match has no device, all the properties will be retrieved.
        /// However, if it has device, it occurs the following:
        /// When the device binding is mapped as parameter list:
        /// - If it is presented even if is empty, all the properties are retrieved.
        /// - Otherwise, if "EverythingOrNothing" is applied, the properties are not retrieved.
        /// When the device binding is mapped as parameter bind:
        /// - Simply, the properties are retrieved.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="match">Filter for the properties.</param>
        /// <returns>The property bindings that satisfied the match condition.</returns>
        [SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "SA1102:QueryClauseMustFollowPreviousClause", Justification = "Was included white spaces to clean the code.")]
        [Obsolete("Old API. Use GetParametersReferences().")]
        public IEnumerable<ParameterReference2> GetParametersReferences(int projectHandle, Predicate<PropertyInfo> match)
        {
            // For every device in the project and every registered type that matches it, the query
            // expands each property binding that passes the predicate into parameter references
            // with their sub-element paths. A fixed bind gives its single id; an indexed bind
            // gives every id in the list, so a header with first id 500 and count 2 gives 500 and
            // 501. The dictionary caches the filtered bindings per type for as long as the
            // returned enumerable lives.
            var propertyBindingsByBindingType = new Dictionary<Type, PropertyBinding[]>();

            return from deviceObject in SystemInstances.ObjectMgr.GetAllDevices(projectHandle)
                   from matchPair in this.deviceMatchesRepo.GetCollections()
                   where matchPair.Item2.IsMatch(deviceObject)
                   let deviceBindType = matchPair.Item1
                   where this.propertyBindingRepo.ContainsDeviceBinding(deviceBindType)
                   let connector = GetConnector(deviceBindType, deviceObject)
                   from property in GetPropertyBindings(deviceBindType)
                   from parameterId in GetParametersIdsRange(deviceBindType, connector.Item1, property.ParameterBind)
                   select new ParameterReference2(projectHandle, connector.Item1.ObjectGuid, connector.Item2.ConnectorId, parameterId, property.ParameterBind.SubElementPath);

            (IMetaObject, IConnector) GetConnector(Type bindType, IDeviceObject device)
            {
                // For an explicit connector, the reference must point at the connector object, so
                // the device's sub-objects are searched for the IExplicitConnector with the same
                // ConnectorId and its meta object is returned. Otherwise the device's own meta
                // object and connector are used.
                IMetaObject mo = ((IObject)device).MetaObject;
                IConnector deviceConnector = GetDeviceConnector(bindType, mo);

                if (deviceConnector.IsExplicit)
                {
                    var parent = SystemInstances.ObjectMgr.GetAllObjects<IExplicitConnector>(projectHandle, mo.SubObjectGuids)
                        .Where(c => c.ConnectorId == deviceConnector.ConnectorId)
                        .FirstOrDefault();

                    return (((IObject)parent).MetaObject, parent);
                }
                else
                {
                    return (mo, deviceConnector);
                }
            }

            // The predicate is applied once per binding type and the filtered array is reused for
            // each further device of that type.
            IEnumerable<PropertyBinding> GetPropertyBindings(Type deviceBindingType)
            {
                //// This is a kind of caching using the dictionary above.
                return propertyBindingsByBindingType.GetValueOrCreate(deviceBindingType,
                    deviceType => this.propertyBindingRepo.GetPropertyBindings(deviceType)
                        .Where(p => match(p.PropertyInfo))
                        .ToArray());
            }
        }

        /// <summary>
        /// Gets the property bindings.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>The property bindings.</returns>
        internal IEnumerable<PropertyBinding> GetPropertyBindings(IDeviceBinding deviceBinding)
        {
            return this.propertyBindingRepo.GetPropertyBindings(deviceBinding);
        }

        /// <summary>
        /// Gets the property binding.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>The property binding.</returns>
        internal PropertyBinding GetPropertyBinding(IDeviceBinding deviceBinding, string propertyName)
        {
            return this.propertyBindingRepo.GetPropertyBinding(deviceBinding, propertyName);
        }

        /// <summary>
        /// Gets the device match.
        /// </summary>
        /// <param name="deviceBindingType">The device binding type.</param>
        /// <returns>The device match.</returns>
        internal IDeviceMatch GetDeviceMatch(Type deviceBindingType)
        {
            return this.deviceMatchesRepo[deviceBindingType];
        }

        /// <summary>
        /// Gets the readable copy single object of the project or the copy in edit
        /// mode based on the meta object.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object unique id.</param>
        /// <param name="isTryUseEditor">if set to <c>true</c> [is try use editor].</param>
        /// <returns>The readable copy single object of the project.</returns>
        protected static IMetaObject GetReadableCopy(int projectHandle, Guid objectGuid, bool isTryUseEditor)
        {
            // An open editor is preferred when requested, so unsaved edits are loaded; without
            // one, or when not requested, the object manager's read copy is used.
            if (isTryUseEditor)
            {
                IEditor editor = SystemInstances.Engine.EditorManager.GetCurrentEditor(projectHandle, objectGuid);

                if (editor != null)
                {
                    return editor.GetObjectToRead();
                }
            }

            return SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
        }

        private bool HasAttribute<TAttribute>(PropertyInfo propertyInfo)
            where TAttribute : Attribute
        {
            return propertyInfo.GetCustomAttribute<TAttribute>(inherit: true) != null;
        }

        /// <summary>
        /// The source position comes from the binding of the property named in the message, with
        /// offset 0.
        /// </summary>
        private Messages.Message CreateMessage(IDeviceBinding deviceBinding, IDevicePropertyMessage deviceMessage)
        {
            var metaObject = deviceBinding.MetaObject;

            int projectHandle = metaObject.ProjectHandle;
            Guid objectGuid = metaObject.ObjectGuid;

            string propertyName = deviceMessage.PropertyName;
            ISourcePosition sourcePosition = this.GetPropertyBinding(deviceBinding, propertyName)
                .CreateSourcePosition(projectHandle, objectGuid, 0L);

            return new Messages.Message(
                projectHandle,
                objectGuid,
                deviceMessage.FullMessage,
                deviceMessage.Severity,
                deviceMessage.IsDeniedSave,
                sourcePosition);
        }

        /// <summary>
        /// The verifier type needs a public parameterless constructor, and the cast throws
        /// InvalidCastException if the created object is not an IDevicePropertiesVerifier.
        /// </summary>
        private static IDevicePropertiesVerifier CreateDevicePropertiesVerifier(Type deviceVerifierType)
        {
            return (IDevicePropertiesVerifier)Activator.CreateInstance(deviceVerifierType);
        }

        /// <summary>
        /// Lazy sequence of messages for one property: ignored properties yield nothing. Otherwise
        /// a default range verifier may be added, each verifier is given the property's info and
        /// description, and a message is yielded for every verifier that fails.
        /// </summary>
        private IEnumerable<Messages.Message> VerifyProperty(IDeviceBinding deviceBinding, PropertyBinding propertyBinding, long defaultPosition, short defaultOffset, short defaultLength)
        {
            if (propertyBinding.IgnoreProperty(deviceBinding))
            {
                yield break;
            }

            // The range verifier is added to the property binding's own verifier list, which
            // belongs to the per-type binding and so applies to later calls for every binding of
            // this type.
            this.SetDefaultRangeVerifier(deviceBinding, propertyBinding);

            foreach (IDeviceVerifier deviceVerifier in propertyBinding.Verifiers)
            {
                // The same verifier objects serve every binding of the type, so the property info
                // and description are set again before each check.
                if (deviceVerifier is IPropertyVerifier verifier)
                {
                    verifier.SetPropertyInfo(propertyBinding.PropertyInfo);
                }

                if (deviceVerifier is IPropertyVerifiable propertyVerifiable)
                {
                    string propertyName = propertyBinding.PropertyInfo.Name;
                    var propDescription = this.GetPropertyDescription(deviceBinding, propertyName);
                    var propertyVerifiableInfo = new PropertyVerifiableInfo(propertyName, propDescription);

                    propertyVerifiable.SetPropertyVerifierInfo(propertyVerifiableInfo);
                }

                if (!deviceVerifier.Verifier(deviceBinding))
                {
                    yield return CreateMessage(deviceBinding, deviceVerifier, defaultPosition, defaultOffset, defaultLength);
                }
            }
        }

        /// <summary>
        /// Verifiers that implement IPositionable report their own position and offset; others use
        /// the defaults passed in.
        /// </summary>
        private static Messages.Message CreateMessage(IDeviceBinding deviceBinding, IDeviceVerifier verifier, long defaultPosition, short defaultOffset, short defaultLength)
        {
            var (position, offset) = GetPositionOffset(verifier, defaultPosition, defaultOffset);

            return CreateMessage(deviceBinding, verifier.FullMessage, verifier.Severity, verifier.IsDeniedSave, position, offset, defaultLength);
        }

        private static Messages.Message CreateMessage(IDeviceBinding deviceBinding, string text, Severity severity, bool isDeniedSave, long position, short offset, short length)
        {
            var metaObject = deviceBinding.MetaObject;

            // A binding without a meta object yields a message with project handle -1 and an empty
            // guid.
            var projectHandle = metaObject?.ProjectHandle ?? -1;
            var objectGuid = metaObject?.ObjectGuid ?? Guid.Empty;

            return new Messages.Message(projectHandle, objectGuid, text, severity, isDeniedSave, position, offset, length);
        }

        /// <summary>
        /// Types carrying a PointAttribute register one point per saved binding: the variable name
        /// comes from the property at the attribute's PositionId and VariableNameOffset. The size
        /// comes from the property at SizeOffset, or, when no SizeOffset is set, from a
        /// MappingVariable built on that name. Indexed bindings also record their index. Points are
        /// stored under the meta object's guid.
        /// </summary>
        private static void AddPointToVerify(IDeviceBinding deviceBinding)
        {
            Type deviceBindType = deviceBinding.GetType();
            bool isIndex = deviceBinding is IDeviceIndexed;

            PointAttribute pointAttribute = deviceBindType.GetCustomAttributes(typeof(PointAttribute), true)
                                                 .FirstOrDefault() as PointAttribute;

            if (pointAttribute != null)
            {
                string variable = null;
                int size = 0;
                int? index = null;

                var variableNameOffset = pointAttribute.VariableNameOffset;

                PropertyInfo variableNameOffsetProperty = GetPropertyInfo(deviceBindType, pointAttribute.PositionId, variableNameOffset);
                if (variableNameOffsetProperty != null)
                {
                    variable = variableNameOffsetProperty.GetValue(deviceBinding, null) as string;
                }

                if (pointAttribute.SizeOffset.HasValue)
                {
                    PropertyInfo sizeOffsetProperty = GetPropertyInfo(deviceBindType, pointAttribute.PositionId, pointAttribute.SizeOffset);
                    if (sizeOffsetProperty != null)
                    {
                        object result = sizeOffsetProperty.GetValue(deviceBinding, null);
                        // The value is unboxed as int, so the size property must hold an int; a
                        // null value counts as size 0.
                        size = result != null ? (int)result : 0;
                    }
                }
                else
                {
                    // A temporary MappingVariable bound to the device's meta object works out the
                    // size from the variable name.
                    MappingVariable mappingVar = new MappingVariable(false, false, false, false, false, false, true, false);
                    mappingVar.SetMetaObject(deviceBinding.MetaObject);
                    mappingVar.VariableName = variable;
                    size = mappingVar.Size;
                }

                if (isIndex)
                {
                    index = ((IDeviceIndexed)deviceBinding).Index;
                }

                Point point = new Point(deviceBindType, variable, size, index);
                PointsVerifier.AddPoint(deviceBinding.MetaObject.ObjectGuid, point);
            }
        }

        /// <summary>
        /// Replaces the element's variable mappings with at most one mapping from the binding, sets
        /// the IEC address only when it is not assigned automatically, and sets the description
        /// through a new string reference from the host parameter set's string table when one is
        /// given.
        /// </summary>
        private static void StoreIoMappingData(IConnector connector, IDataElement4 dataElement, IIOMappingData ioMappingData)
        {
            // The count is taken before the loop because each RemoveAt(0) shrinks the list;
            // removing the head three times empties a list of three mappings.
            int mapCount = dataElement.IoMapping.VariableMappings.Count;
            for (int i = 0; i < mapCount; i++)
            {
                dataElement.IoMapping.VariableMappings.RemoveAt(0);
            }

            // A blank or whitespace variable leaves the element with no mapping at all.
            if (!string.IsNullOrWhiteSpace(ioMappingData.Variable))
            {
                dataElement.IoMapping.VariableMappings.AddMapping(ioMappingData.Variable, ioMappingData.IsCreateVariable);
            }

            if (!dataElement.IoMapping.AutomaticIecAddress)
            {
                dataElement.IoMapping.IecAddress = ioMappingData.Address;
            }

            if (ioMappingData.Description != null)
            {
                IStringTable stringTable = ((IParameterSet2)connector.HostParameterSet).StringTable;
                dataElement.SetDescription(stringTable.CreateStringRef(string.Empty, string.Empty, ioMappingData.Description));
            }
        }

        /// <summary>
        /// Copies an element's IO-mapping state into the binding, which must implement
        /// IIOMappingData. Only the first variable mapping is read; with none, the variable becomes
        /// empty and IsCreateVariable keeps its previous value. The channel is the visible name,
        /// which RestoreIoMappingValuesToDeviceBinding later compares to confirm it found the same
        /// element.
        /// </summary>
        private static void LoadIOMappingValues(string indexOffset, IDataElement7 dataElement, IDeviceBinding deviceBinding)
        {
            IIOMappingData ioMappingData = deviceBinding as IIOMappingData;
            ioMappingData.IndexOffset = indexOffset;
            if (dataElement.IoMapping.VariableMappings.Count > 0)
            {
                ioMappingData.Variable = dataElement.IoMapping.VariableMappings[0].Variable;
                ioMappingData.IsCreateVariable = dataElement.IoMapping.VariableMappings[0].CreateVariable;
            }
            else
            {
                ioMappingData.Variable = string.Empty;
            }

            ioMappingData.Channel = dataElement.VisibleName;
            ioMappingData.Address = dataElement.IoMapping.IecAddress;

            if (dataElement.HasBaseType)
            {
                ioMappingData.Type = dataElement.BaseType;
            }
            else
            {
                ioMappingData.Type = string.Empty;
            }

            // The unit is only available on IParameter12 elements; other elements give null.
            ioMappingData.Unit = (dataElement as IParameter12)?.Unit;
            ioMappingData.Description = dataElement.Description;
        }

        private static (long position, short offset) GetPositionOffset(IDeviceVerifier verifier, long defaultPosition, short defaultOffset)
        {
            if (verifier is IPositionable positionable)
            {
                return (positionable.Position, positionable.PositionOffset);
            }

            return (defaultPosition, defaultOffset);
        }

        /// <summary>
        /// Non-indexed bindings count as index 0, so their position is the attribute's position
        /// alone.
        /// </summary>
        private static (long position, short offset) GetPositionOffset(IDeviceBinding deviceBinding, PropertyBinding propertyBinding)
        {
            int index = deviceBinding is IDeviceIndexed deviceIndexed
                ? deviceIndexed.Index
                : 0;

            var positionIdAttribute = propertyBinding.PositionId;
            long position = (positionIdAttribute?.Position ?? -1) + index;
            short offset = positionIdAttribute?.Offset ?? default;

            return (position, offset);
        }

        /// <summary>
        /// A match type provides either one IDeviceMatch or a provider of several; any other type
        /// throws InvalidOperationException, which surfaces from AddDeviceBindType.
        /// </summary>
        private static IEnumerable<IDeviceMatch> CreateDeviceMatches(Type deviceMatchType)
        {
            object deviceMatch = Activator.CreateInstance(deviceMatchType);

            if (deviceMatch is IDeviceMatch one)
            {
                return new[] { one };
            }

            if (deviceMatch is IDeviceMatchProvider provider)
            {
                return provider.DeviceMatches;
            }

            throw new InvalidOperationException("Invalid device match type.");
        }

        /// <summary>
        /// With insertion, every message is enumerated and stored; without it, Any stops at the
        /// first failing verifier, so later verifiers of this property do not run. Messages
        /// produced here have length 0.
        /// </summary>
        private bool VerifyProperty(IDeviceBinding deviceBinding, PropertyBinding propertyBinding, bool isInsertMessage = true)
        {
            var (position, offset) = GetPositionOffset(deviceBinding, propertyBinding);
            var unfilteredMessages = VerifyProperty(deviceBinding, propertyBinding, position, offset, 0);

            if (isInsertMessage)
            {
                bool result = false;

                foreach (var message in unfilteredMessages)
                {
                    result = true;
                    CompilationMessageStore.AddMessage(message);
                }

                return result;
            }

            return unfilteredMessages.Any();
        }

        /// <summary>
        /// A type must implement IDeviceBinding and carry either a DeviceMatch attribute alone, or
        /// both DeviceBind and ConnectorBind; any other combination throws an ArgumentException.
        /// </summary>
        private void AddDeviceBindType(Type deviceBindType)
        {
            if (!typeof(IDeviceBinding).IsAssignableFrom(deviceBindType))
            {
                throw new ArgumentException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "The type {0} is not a IDeviceBinding type.",
                        deviceBindType.FullName));
            }

            DeviceBindAttribute deviceBindAttribute = deviceBindType.GetCustomAttribute<DeviceBindAttribute>();
            ConnectorBindAttribute connectorBindAttribute = deviceBindType.GetCustomAttribute<ConnectorBindAttribute>();
            DeviceMatchAttribute deviceMatchAttribute = deviceBindType.GetCustomAttribute<DeviceMatchAttribute>();

            if (deviceMatchAttribute is not null)
            {
                if (deviceBindAttribute is not null || connectorBindAttribute is not null)
                {
                    throw new ArgumentException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "The type {0} cannot contain both DeviceBind/ConnectorBind attributes and DeviceMatch attribute.",
                            deviceBindType.FullName));
                }

                // Each match created from the DeviceMatch type goes into one collection for this
                // binding type.
                var matches = CreateDeviceMatches(deviceMatchAttribute.DeviceMatchType);
                this.deviceMatchesRepo.AddDeviceMatches(deviceBindType, new DeviceMatchCollection(matches));
            }
            else
            {
                if (deviceBindAttribute is null)
                {
                    throw new ArgumentException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "The type {0} does not contain a DeviceBind attribute.",
                            deviceBindType.FullName));
                }

                if (connectorBindAttribute is null)
                {
                    throw new ArgumentException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "The type {0} does not contain a ConnectorBind attribute.",
                            deviceBindType.FullName));
                }

                // The wrapper turns the attribute pair into a single match for the type.
                this.deviceMatchesRepo.AddDeviceMatches(deviceBindType, new DeviceMatchWrapper(deviceBindAttribute, connectorBindAttribute));
            }

            // The matcher is stored before the steps below, because building parameter binds reads
            // deviceMatchesRepo for the type. SetParameterListHeader runs before SetPropertyBind,
            // so the header attribute is already cached whenever indexed binds are built.
            _deviceTypeList.Add(deviceBindType);

            this.SetIoMappingBind(deviceBindType);
            this.SetParameterListHeader(deviceBindType);
            this.SetPropertyBind(deviceBindType);
            this.SetEverthingOrNothing(deviceBindType);
            this.SetDeviceVerifier(deviceBindType);

            // The indexer assignment replaces any earlier entry, so every registered type ends up
            // with an array, possibly empty.
            this.devicePropertiesVerifierTypesByType[deviceBindType] = deviceBindType
                .GetCustomAttributes<DevicePropertiesVerifierAttribute>(inherit: true)
                .Select(a => a.VerifierType)
                .ToArray();
        }

        private void SetDeviceVerifier(Type deviceBindType)
        {
            // Every attribute on the type, inherited ones included, that implements
            // IDeviceVerifier becomes a type-level verifier; the list is created only when the
            // first such attribute is found.
            foreach (IDeviceVerifier deviceverifierAttrib in deviceBindType.GetCustomAttributes(typeof(IDeviceVerifier), true))
            {
                if (!_deviceVerifierAttributes.ContainsKey(deviceBindType))
                {
                    _deviceVerifierAttributes[deviceBindType] = new DeviceVerifierAttributeList();
                }

                _deviceVerifierAttributes[deviceBindType].Add(deviceverifierAttrib);
            }
        }

        private void SetIoMappingBind(Type deviceBindType)
        {
            // Only the first IOMappingBind attribute found is kept.
            object[] ioMappingBindAttribs = deviceBindType.GetCustomAttributes(typeof(IOMappingBindAttribute), true);

            if (ioMappingBindAttribs.Length != 0)
            {
                _ioMappingBindAttributes[deviceBindType] = ioMappingBindAttribs[0] as IOMappingBindAttribute;
            }
        }

        private void SetParameterListHeader(Type deviceBindType)
        {
            // Only the first list-header attribute found is kept.
            object[] parameterListHeaderAttribs = deviceBindType.GetCustomAttributes(typeof(ParametersListHeaderAttribute), true);

            if (parameterListHeaderAttribs.Length != 0)
            {
                _parameterListHeaderAttributes[deviceBindType] = (ParametersListHeaderAttribute)parameterListHeaderAttribs[0];
            }
        }

        private void SetEverthingOrNothing(Type deviceBindType)
        {
            object[] everthingOrNothingAttribs = deviceBindType.GetCustomAttributes(typeof(EverythingOrNothingAttribute), true);

            if (everthingOrNothingAttribs.Length != 0)
            {
                _everythingOrNothingTypes.Add(deviceBindType);
            }
        }

        [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1101:PrefixLocalCallsWithThis", Justification = "TODO: Fix and remove this when possible.")]
        private void SetPropertyBind(Type deviceBindType)
        {
            propertyBindingRepo.AddPropertyBindings(deviceBindType, CreatePropertyBindings(deviceBindType));
        }

        /// <summary>
        /// Lazy iterator: a property gets a binding when it has a ParameterBind attribute, a value
        /// provider attribute, a PositionId or a verifier; the provider, if any, is taken from the
        /// first provider attribute. Interface-name properties are recorded as a side effect, so
        /// both the exception for an unsupported type and the name recording happen when the
        /// bindings are enumerated.
        /// </summary>
        private IEnumerable<PropertyBinding> CreatePropertyBindings(Type deviceBindType)
        {
            var propertyInfos = GetPropertiesInfos(deviceBindType).ToArray();
            var propertiesAttributes = GetPropertiesAttributes();

            foreach (var propertyInfo in propertyInfos)
            {
                object[] paramBindAttribs = propertyInfo.GetCustomAttributes(typeof(ParameterBindAttribute), true);
                object[] valueAccessProviderAttribs = propertyInfo.GetCustomAttributes(typeof(IValueAccessProvider), true);
                object[] verifierAttribs = propertyInfo.GetCustomAttributes(typeof(IDeviceVerifier), true);
                bool hasParamBind = paramBindAttribs.Length != 0;
                bool hasValueAccessProvider = valueAccessProviderAttribs.Length != 0;
                bool hasVerifier = verifierAttribs.Length != 0;

                ParameterBindAttribute paramBind = hasParamBind ? (ParameterBindAttribute)paramBindAttribs[0] : null;
                IValueAccessProvider valueAccessProvider = hasValueAccessProvider ? (IValueAccessProvider)valueAccessProviderAttribs[0] : null;
                IEnumerable<IDeviceVerifier> deviceVerifiers = verifierAttribs.Select(verifier => verifier as IDeviceVerifier);

                bool containsPositionIdAttribute = propertiesAttributes.TryGetValue(propertyInfo.Name, out var positionIdAttribute);
                if (hasParamBind || hasValueAccessProvider || containsPositionIdAttribute || hasVerifier)
                {
                    // For a property with a ParameterBind attribute but no provider: an int
                    // property gets the default Int32 provider, any enum gets the Enum provider,
                    // and a double property raises the ArgumentException.
                    if (hasParamBind && hasValueAccessProvider == false)
                    {
                        if (!this._valueAccessProviderAttributes.ContainsKey(propertyInfo.PropertyType)
                                && !propertyInfo.PropertyType.IsEnum)
                        {
                            throw new ArgumentException(
                                string.Format(
                                    CultureInfo.InvariantCulture,
                                    "There is not an access provider for the type {0}. Use AddValueAccessProvider method to add new access providers.",
                                    propertyInfo.PropertyType.Name));
                        }

                        valueAccessProvider = !propertyInfo.PropertyType.IsEnum ? this._valueAccessProviderAttributes[propertyInfo.PropertyType]
                                                                                : this._valueAccessProviderAttributes[typeof(Enum)];
                    }

                    var propertyBinding = this.CreatePropertyBinding(deviceBindType, propertyInfo, paramBind, valueAccessProvider, positionIdAttribute, deviceVerifiers);
                    yield return propertyBinding;
                }

                // Interface-name properties are recorded whether or not they also get a property
                // binding.
                if (this.HasAttribute<InterfaceNameBindAttribute>(propertyInfo))
                {
                    this.interfaceNamesByType.GetValueOrNew(deviceBindType).Add(propertyInfo.Name);
                }
            }

            // Builds a name-to-PositionId lookup from the same property list before the main loop
            // uses it.
            Dictionary<string, PositionIdAttribute> GetPropertiesAttributes()
            {
                var attributesByName = new Dictionary<string, PositionIdAttribute>();

                foreach (var info in propertyInfos)
                {
                    var positionId = info.GetCustomAttribute<PositionIdAttribute>(inherit: true);

                    if (positionId != null)
                    {
                        attributesByName.Add(info.Name, positionId);
                    }
                }

                return attributesByName;
            }
        }

        /// <summary>
        /// Only instance properties are bound here, public and non-public; static properties are
        /// never bound.
        /// </summary>
        private static IEnumerable<PropertyInfo> GetPropertiesInfos(Type deviceBindType)
        {
            BindingFlags bindingFlags =
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            return deviceBindType.GetProperties(bindingFlags);
        }

        private PropertyBinding CreatePropertyBinding(
            Type deviceBindType,
            PropertyInfo propertyInfo,
            ParameterBindAttribute parameterBindAttrib,
            IValueAccessProvider valueAccessProvider,
            PositionIdAttribute positionIdAttrib,
            IEnumerable<IDeviceVerifier> verifiers)
        {
            ParameterBindAbstract parameterBind = this.CreateParameterBinding(deviceBindType, propertyInfo, parameterBindAttrib);
            var propertyBinding = new PropertyBinding(propertyInfo, parameterBind, valueAccessProvider, positionIdAttrib, verifiers);
            return propertyBinding;
        }

        /// <summary>
        /// Without a ParameterBind attribute the property has no parameter bind.
        /// </summary>
        private ParameterBindAbstract GetParameterBinding(Type deviceBindType, ParameterBindAttribute parameterBindAttribute)
        {
            if (parameterBindAttribute is null)
            {
                return null;
            }

            var deviceMatch = deviceMatchesRepo[deviceBindType];

            return CreateParameterBinding(
                deviceBindType,
                deviceMatch,
                parameterBindAttribute.Id,
                parameterBindAttribute.SubElementName,
                parameterBindAttribute.GroupId,
                parameterBindAttribute.IgnoreDefaultVerifier,
                parameterBindAttribute.IgnoreWhenNonExistent,
                parameterBindAttribute.ExistPropertyName,
                parameterBindAttribute.DefaultValue);
        }

        /// <summary>
        /// A PropertyDescription attribute that names a parameter id or a sub-element takes
        /// precedence over the ParameterBind attribute. Such binds never ignore the default
        /// verifier, are never optional, and have no exist property or default value, and their
        /// group is set only when the description has one.
        /// </summary>
        private ParameterBindAbstract CreateParameterBinding(
            Type deviceBindType,
            PropertyInfo propertyInfo,
            ParameterBindAttribute parameterBindAttrib)
        {
            var propDescAttr = propertyInfo.GetCustomAttribute<PropertyDescriptionAttribute>(inherit: true);

            if (propDescAttr != null)
            {
                if (propDescAttr.HasParameterId || !string.IsNullOrWhiteSpace(propDescAttr.ParameterSubElementName))
                {
                    long? paramId = propDescAttr.HasParameterId ? propDescAttr.ParameterId : (long?)null;
                    int? groupId = propDescAttr.HasGroupId ? propDescAttr.GroupId : (int?)null;
                    string subeName = propDescAttr.ParameterSubElementName;
                    var deviceMatch = deviceMatchesRepo[deviceBindType];

                    return this.CreateParameterBinding(deviceBindType, deviceMatch, paramId, subeName, groupId, false, false, null, null);
                }
            }

            return GetParameterBinding(deviceBindType, parameterBindAttrib);
        }

        /// <summary>
        /// A parameter id gives a fixed bind to that single parameter; without one, the bind is
        /// indexed over the type's list header, which requires a ParametersListHeaderAttribute on
        /// the type.
        /// </summary>
        private ParameterBindAbstract CreateParameterBinding(Type deviceBindType, IDeviceMatch deviceMatch, long? parameterId, string subElementPath, int? groupId, bool ignoreDefaultVerifier, bool ignoreWhenNonExistent, string existPropertyName, object defaultValue)
        {
            if (parameterId.HasValue)
            {
                return new ParameterBind(deviceMatch, parameterId.Value, subElementPath, groupId, ignoreDefaultVerifier, ignoreWhenNonExistent, existPropertyName, defaultValue);
            }
            else
            {
                var parameterListHeader = _parameterListHeaderAttributes[deviceBindType];
                return new ParameterIndexedBind(deviceMatch, parameterListHeader.HeaderId, subElementPath, groupId, ignoreDefaultVerifier, ignoreWhenNonExistent, existPropertyName, defaultValue);
            }
        }

        /// <summary>
        /// A fixed bind yields its single id, an indexed bind yields the list's id range, and any
        /// other bind kind yields nothing because the count stays 0.
        /// </summary>
        private IEnumerable<long> GetParametersIdsRange(Type deviceBindingType, IMetaObject metaObject, ParameterBindAbstract parameterBind)
        {
            long id = 0;
            int count = 0;

            if (parameterBind is ParameterBind param)
            {
                id = param.Id;
                count = 1;
            }
            else if (parameterBind is ParameterIndexedBind)
            {
                var parameterHeader = GetParametersListHeader(deviceBindingType, metaObject);

                // For everything-or-nothing types, a missing list header means no ids at all.
                if (parameterHeader == null && _everythingOrNothingTypes.Contains(deviceBindingType))
                {
                    yield break;
                }

                id = parameterHeader.FirstParameterId;
                count = parameterHeader.Count;
            }

            for (int i = 0; i < count; i++)
            {
                yield return id + i;
            }
        }

        /// <summary>
        /// An indexed type gets one binding per list entry, any other type a single binding. A
        /// binding is dropped when LoadValues fails: with a header count of 3 on an
        /// everything-or-nothing type where entry 1 lacks a parameter, bindings 0 and 2 are
        /// returned.
        /// </summary>
        private IEnumerable<IDeviceBinding> LoadValuesToDevicesBindings(Type deviceBindType, IMetaObject metaObject)
        {
            bool isIndex = typeof(IDeviceIndexed).IsAssignableFrom(deviceBindType);
            long parametersCount = 1;

            if (isIndex)
            {
                var parameterHeader = GetParametersListHeader(deviceBindType, metaObject);

                if (parameterHeader == null && _everythingOrNothingTypes.Contains(deviceBindType))
                {
                    yield break;
                }

                parametersCount = parameterHeader.Count;
            }

            for (int index = 0; index < parametersCount; index++)
            {
                // Instances are created by full type name from the type's assembly, which needs a
                // public parameterless constructor.
                IDeviceBinding deviceBinding = deviceBindType.Assembly.CreateInstance(deviceBindType.FullName) as IDeviceBinding;
                deviceBinding.SetDeviceBinding(metaObject);

                if (deviceBinding is IDeviceIndexed)
                {
                    (deviceBinding as IDeviceIndexed).Index = index;
                }

                if (LoadValues(deviceBinding))
                {
                    yield return deviceBinding;
                }
            }
        }

        /// <summary>
        /// Fills a binding from its device and reports whether it succeeded. False when the binding
        /// or its meta object is null, no connector is found, the type has no property bindings, an
        /// explicit-connector type is loaded from an object that is not an explicit connector, or a
        /// required parameter of an everything-or-nothing type is missing.
        /// </summary>
        private bool LoadValues(IDeviceBinding deviceBinding)
        {
            if (deviceBinding is null || deviceBinding.MetaObject is null)
            {
                return false;
            }

            var deviceBindingType = deviceBinding.GetType();
            // The editor wrapper is only used to read and write values through the providers; it
            // is never saved here.
            var deviceEditor = new DeviceEditorWrapper(deviceBinding.MetaObject);
            var deviceConnector = GetDeviceConnector(deviceBindingType, deviceBinding.MetaObject);

            if (deviceConnector is null || !this.propertyBindingRepo.ContainsDeviceBinding(deviceBindingType))
            {
                return false;
            }

            // Types whose connector is explicit only load from the explicit-connector object
            // itself, not from the device that owns it.
            if (deviceConnector.IsExplicit && !(deviceBinding.MetaObject.Object is IExplicitConnector))
            {
                return false;
            }

            var propertyReloadProvider = deviceBinding as IPropertyReload;

            if (!this._isReloadProperties && propertyReloadProvider is not null)
            {
                propertyReloadProvider.SuspendReload();
            }

            // Each recorded interface-name property gets the connector's visible interface name.
            if (this.interfaceNamesByType.TryGetValue(deviceBindingType, out var interfaceNames))
            {
                var interfaceName = deviceConnector.VisibleInterfaceName;

                foreach (var propertyName in interfaceNames)
                {
                    deviceBindingType.GetProperty(propertyName)
                        .SetValue(deviceBinding, interfaceName);
                }
            }

            var propertyBindings = GetPropertyBindings(deviceBinding);

            void UpdateOptionalParameters(IEnumerable<PropertyBinding> propertyBindings)
            {
                foreach (var item in propertyBindings)
                {
                    UpdateOptionalParameter(exists: false, item);
                }
            }

            // For optional parameters with an existence property, that flag is set to whether the
            // parameter exists, and the default value, if any, is written into the property. When
            // the parameter exists, the value read afterwards overwrites that default; when it
            // does not, the default stays.
            void UpdateOptionalParameter(bool exists, PropertyBinding propertyBinding)
            {
                var parameterBind = propertyBinding.ParameterBind;

                // Exit if the optional parameter has not an existance property.
                if (parameterBind?.ExistPropertyName is var existPropertyName && existPropertyName is null)
                {
                    // Nothing to update when the bind has no existence property.
                    return;
                }

                // Update the existance optional parameter to true or false.
                deviceBinding.GetType()
                    .GetProperty(existPropertyName)
                    .SetValue(deviceBinding, exists);

                // If the optional parameter has a default value set, it is loaded.
                if (parameterBind.DefaultValue is null)
                {
                    // Without a default value the property keeps what it had.
                    return;
                }

                propertyBinding.PropertyInfo.SetValue(deviceBinding, parameterBind.DefaultValue, null);
            }

            // Processes the property bindings in order. A missing optional parameter is marked
            // absent and skipped. A missing required parameter of an everything-or-nothing type
            // ends the load with false. A missing required parameter of any other type still
            // reaches the provider below.
            foreach (PropertyBinding propertyBinding in propertyBindings)
            {
                if (propertyBinding.ValueAccessProvider is null)
                {
                    continue;
                }

                ParameterReference deviceReference = propertyBinding.ParameterBind.GetParameterReference(deviceBinding);

                if (!deviceConnector.HostParameterSet.Contains(deviceReference.ParameterId))
                {
                    if (propertyBinding.ParameterBind.IgnoreWhenNonExistent)
                    {
                        UpdateOptionalParameter(exists: false, propertyBinding);
                        continue;
                    }

                    // If everything or nothing, we set flags is false and properties are not loaded.
                    if (_everythingOrNothingTypes.Contains(deviceBindingType))
                    {
                        // Every optional parameter of the type is marked absent, including those
                        // already found present earlier in the loop.
                        UpdateOptionalParameters(propertyBindings);
                        return false;
                    }
                }
                else
                {
                    UpdateOptionalParameter(exists: true, propertyBinding);

                    var deviceParameter = deviceConnector.HostParameterSet.GetParameter(deviceReference.ParameterId);

                    // An optional parameter whose sub-element cannot be found is skipped, even
                    // though the parameter itself exists.
                    if (!string.IsNullOrEmpty(propertyBinding.ParameterBind.SubElementPath) &&
                        deviceParameter.HasSubElements &&
                        propertyBinding.ParameterBind.GetDataElement(deviceConnector) is null &&
                        propertyBinding.ParameterBind.IgnoreWhenNonExistent)
                    {
                        continue;
                    }
                }

                // Providers implementing IValueAccessProviderEx work the other way round: the
                // property's current value is passed to SetObjectValue instead of being read from
                // the device.
                if (propertyBinding.ValueAccessProvider is IValueAccessProviderEx valueAccessProvider)
                {
                    object value = propertyBinding.PropertyInfo.GetValue(deviceBinding, null);

                    valueAccessProvider.SetObjectValue(deviceEditor, deviceReference, value);
                }
                else
                {
                    object value = propertyBinding.ValueAccessProvider.GetValue(deviceEditor, deviceReference);

                    propertyBinding.PropertyInfo.SetValue(deviceBinding, value, null);
                }
            }

            if (!this._isReloadProperties && propertyReloadProvider is not null)
            {
                propertyReloadProvider.ResumeReload();
            }

            return true;
        }

        /// <summary>
        /// Adds a numeric range verifier to properties whose description is a range type, unless
        /// their bind ignores default verifiers or their type code is not accepted. Integer base
        /// types get the integer range verifier, others the floating one.
        /// </summary>
        private void SetDefaultRangeVerifier(IDeviceBinding deviceBinding, PropertyBinding propertyBinding)
        {
            PropertyDescription propertyDefinition = GetPropertyDescription(deviceBinding, propertyBinding.PropertyInfo.Name);

            if (propertyDefinition == null || !propertyDefinition.IsRangeType || propertyDefinition.PropertyBinding.ParameterBind.IgnoreDefaultVerifier)
            {
                return;
            }

            TypeCode typeCode = Type.GetTypeCode(propertyDefinition.PropInfo.PropertyType);

            if (!this._typeCodesAcceptedNumericValue.Contains(typeCode))
            {
                return;
            }

            // The new verifier is constructed on every call, even when a verifier of its type is
            // already present and nothing is inserted.
            IEnumerable<Type> verifiersTypes = propertyBinding.Verifiers.Select(v => v.GetType());
            IDeviceVerifier newVerifier = TypeHelper.VerifyNumberStyle(propertyDefinition.BaseType) == NumberStyles.Integer ?
                (IDeviceVerifier)new DefaultRangeTypeVerifierAttribute(propertyDefinition) :
                new FloatingRangeTypeVerifierAttribute(propertyDefinition);

            if (verifiersTypes.Contains(newVerifier.GetType()) == false)
            {
                // It goes to the front so the range check runs before the declared verifiers, and
                // because its type is checked first, it is inserted only once per property
                // binding.
                propertyBinding.Verifiers.Insert(0, newVerifier);
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        private IEnumerable<IDeviceBinding> LoadIoMappingValuesToDeviceBindings(Type deviceBindingType, IMetaObject metaObject, IConnector connector)
        {
            // Scans the host parameters whose id lies in the inclusive range from FirstId to
            // FirstId plus SearchRange; with FirstId 1000 and SearchRange 10 that is ids 1000 to
            // 1010. Each parameter with a non-empty IEC address gets a binding whose index offset
            // is its distance from FirstId, for example "4" for id 1004. Its sub-elements follow
            // only when LoadValues succeeded for the parent.
            IOMappingBindAttribute ioMappingBind = _ioMappingBindAttributes[deviceBindingType];

            foreach (IParameter12 parameter in connector.HostParameterSet)
            {
                if (parameter.Id >= ioMappingBind.FirstId && parameter.Id <= ioMappingBind.FirstId + ioMappingBind.SearchRange)
                {
                    string indexOffset = (parameter.Id - ioMappingBind.FirstId).ToString();
                    if (parameter.IoMapping != null && !string.IsNullOrEmpty(parameter.IoMapping.IecAddress))
                    {
                        IDeviceBinding deviceBinding = deviceBindingType.Assembly.CreateInstance(deviceBindingType.FullName) as IDeviceBinding;
                        deviceBinding.SetDeviceBinding(metaObject);

                        LoadIOMappingValues(indexOffset, parameter as IDataElement7, deviceBinding);

                        if (LoadValues(deviceBinding))
                        {
                            yield return deviceBinding;

                            foreach (IDeviceBinding childDeviceBinding in LoadSubelementsIoMappingValuesToDeviceBindings(
                                                deviceBindingType,
                                                metaObject,
                                                parameter.SubElements,
                                                indexOffset))
                            {
                                yield return childDeviceBinding;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the sub-elements depth-first and yields one binding for each element with an IO
        /// mapping. Its offset is the parent offset, the binding's delimiter and the element's
        /// position, for example "4.1" and then "4.1.0" if the delimiter is ".". These bindings get
        /// IO-mapping values only and are not passed through LoadValues.
        /// </summary>
        private IEnumerable<IDeviceBinding> LoadSubelementsIoMappingValuesToDeviceBindings(Type deviceBindingType, IMetaObject metaObject, IDataElementCollection subElements, string indexOffset)
        {
            // Not using for{} loop since the "sub-sub-elements" list can now be changed with bits-as-byte feature.
            int subElementIndex = 0;

            while (subElementIndex < subElements.Count)
            {
                // The offset prefix is reset for each element, so the children of an element
                // without IO mapping are walked with an empty prefix.
                IDataElement7 subElement = subElements[subElementIndex] as IDataElement7;
                var subindexOffset = string.Empty;

                if (subElement.IoMapping is not null)
                {
                    // With DontLoadBitSubelementMappingAttribute on the type, BOOL elements are
                    // skipped together with their children, since the loop moves on before
                    // descending.
                    if (deviceBindingType.GetCustomAttributes(typeof(DontLoadBitSubelementMappingAttribute), true).Length != 0 &&
                        subElement.BaseType.Equals("BOOL", StringComparison.OrdinalIgnoreCase))
                    {
                        subElementIndex++;
                        continue;
                    }

                    var deviceBinding = deviceBindingType.Assembly.CreateInstance(deviceBindingType.FullName) as IDeviceBinding;
                    deviceBinding.SetDeviceBinding(metaObject);

                    var ioMappingData = deviceBinding as IIOMappingData;
                    subindexOffset = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", indexOffset, ioMappingData.IndexOffsetDelimiter, subElementIndex);

                    LoadIOMappingValues(subindexOffset, subElement, deviceBinding);

                    yield return deviceBinding;
                }

                foreach (IDeviceBinding childDeviceBinding in LoadSubelementsIoMappingValuesToDeviceBindings(
                                    deviceBindingType,
                                    metaObject,
                                    subElements[subElementIndex].SubElements,
                                    subindexOffset))
                {
                    yield return childDeviceBinding;
                }

                subElementIndex++;
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private void RestoreIoMappingValuesToDeviceBinding(IDeviceBinding deviceBinding, IConnector connector)
        {
            // Only called for types listed in the IO-mapping dictionary, so the indexer finds an
            // entry.
            IOMappingBindAttribute ioMappingBind = _ioMappingBindAttributes[deviceBinding.GetType()];
            IIOMappingData ioMappingData = deviceBinding as IIOMappingData;

            if (ioMappingData is null || connector is null || ioMappingBind is null)
            {
                return;
            }

            // The digit groups of the index offset form the path: "4.1" selects parameter FirstId
            // + 4 and then its sub-element 1. Any non-digit serves as a separator, and a digit
            // group too large for int makes int.Parse throw an OverflowException.
            MatchCollection indexes = Regex.Matches(ioMappingData.IndexOffset, @"\d+");
            if (indexes.Count <= 0)
            {
                return;
            }

            int firstIndex = int.Parse(indexes[0].Value, CultureInfo.InvariantCulture);
            // The first index must fall in the same range that loading scans.
            if (firstIndex >= 0 && firstIndex <= ioMappingBind.SearchRange)
            {
                IParameter parameter = connector.HostParameterSet.GetParameter(ioMappingBind.FirstId + firstIndex);
                if (parameter is not null)
                {
                    IDataElement4 dataElement = null;
                    // The first digit group has already selected the parameter, so the first pass
                    // only starts at that parameter; every later group steps into SubElements, and
                    // an out-of-range index keeps the current element.
                    foreach (object item in indexes)
                    {
                        if (dataElement is null)
                        {
                            dataElement = parameter as IDataElement4;
                        }
                        else
                        {
                            int index = int.Parse(item.ToString(), CultureInfo.InvariantCulture);
                            if (dataElement is not null && dataElement.SubElements.Count > index)
                            {
                                dataElement = dataElement.SubElements[index] as IDataElement4;
                            }
                        }
                    }

                    // The element is written only if its visible name still equals the channel
                    // recorded at load time, compared ordinally.
                    if (dataElement is not null && dataElement.VisibleName.Equals(ioMappingData.Channel))
                    {
                        StoreIoMappingData(connector, dataElement, ioMappingData);
                    }
                }
            }
        }

        internal class IoMappingPropertyList : List<PropertyInfo>
        {
        }

        /// <summary>
        /// Holds the type-level verifiers that the Verifier method runs for a binding type.
        /// </summary>
        internal class DeviceVerifierAttributeList : List<IDeviceVerifier>
        {
        }

        /// <summary>
        /// Adapts a DeviceBind and ConnectorBind attribute pair to a device match: the device
        /// attribute decides whether an identification matches, and the connector attribute finds
        /// and validates connectors.
        /// </summary>
        private class DeviceMatchWrapper : IDeviceMatch2
        {
            private readonly DeviceBindAttribute _deviceBind;
            private readonly ConnectorBindAttribute _connectorBind;

            public DeviceMatchWrapper(DeviceBindAttribute deviceBind, ConnectorBindAttribute connectorBind)
            {
                _deviceBind = deviceBind;
                _connectorBind = connectorBind;
            }

            public bool IsMatch(IDeviceIdentification deviceIdentification)
            {
                return _deviceBind.IsValidDevice(deviceIdentification);
            }

            public IConnector FindConnector(IConnectorCollection connectorCollection)
            {
                return _connectorBind.FindConnector(connectorCollection);
            }

            public bool IsValidConnector(IConnector connector)
            {
                return _connectorBind.IsValidConnector(connector);
            }
        }
    }
}
