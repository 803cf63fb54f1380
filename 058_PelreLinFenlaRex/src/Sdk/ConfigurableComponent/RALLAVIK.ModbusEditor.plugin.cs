/*
 * Gives a plug-in's configurable components access to device objects in a project and to
 * individual parameters of those objects. The two context classes wrap a connector editor or a
 * device editor and resolve the device object, the connector and the I/O application guid through
 * the editor's frame. The object providers cache one read handle and one write handle to a device
 * object found in the project structure. Release and ReleaseAll hand the write handle back to the
 * object manager. The parameter provider finds a parameter by id in the device's parameter set,
 * can walk a slash-separated path into its sub-elements, and reports each outcome as a
 * ConfigurableComponentStatus; writes that open the device for modification must end with a
 * release so the object is not left checked out.
 */
using System;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;

// ReSharper disable once CheckNamespace
namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// Adapts a connector editor to IConnectorContext; every lookup goes through the editor's
    /// ConnectorEditorFrame, and a missing frame yields null or Guid.Empty rather than an
    /// exception.
    /// </summary>
    internal class ConnectorContextBase : IConnectorContext
    {
        private readonly IConnectorEditor m_editor;

        /// <summary>
        /// Built on first access by ParentDevObjProvider and kept afterwards; it stays null when no
        /// parent guid is found, so the lookup is repeated on each later access.
        /// </summary>
        private IDeviceObjectProvider m_parentDevObjProvider;

        public ConnectorContextBase(IConnectorEditor editor)
        {
            m_editor = editor;
        }

        public Guid GetAppGuid()
        {

            // Delegates to the static overload, which reaches the application guid through the
            // connector's host device.
            return GetAppGuid(m_editor);
        }

        /// <summary>
        /// Returns null when the editor has no frame; otherwise the frame chooses read or write
        /// access from bToModify.
        /// </summary>
        public IDeviceObject GetDevice(bool bToModify)
        {
            IDeviceObject deviceObject = null;
            if (m_editor.ConnectorEditorFrame != null)
            {
                deviceObject = m_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(bToModify);
            }

            return deviceObject;
        }

        public IConnector3 GetConnector(bool bToModify)
        {
            // The connector is picked by the editor's ConnectorId inside the static overload.
            return GetConnector(m_editor, bToModify);
        }
        
        public IConnectorEditorFrame GetConnectorEditorFrame()
        {
            return m_editor.ConnectorEditorFrame;
        }



        /// <summary>
        /// Resolves connector, then its host as IDeviceObject2, then IoApplication from the host's
        /// driver info; Guid.Empty comes back when there is no connector or no host.
        /// </summary>
        private static Guid GetAppGuid(IConnectorEditor editor)
        {
            Guid guid = Guid.Empty;
            var host = GetHost(editor);
            if (host != null)
            {
                guid = (host.DriverInfo as IDriverInfo2).IoApplication;
            }
            return guid;
        }


        /// <summary>
        /// Any exception from the object manager is swallowed and reported as Guid.Empty, so
        /// callers cannot tell a failed lookup from an object without a parent.
        /// </summary>
        private static Guid GetParentGuid(int projectHandle, Guid objGuid)
        {
            try
            {
                IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
                return metaObjectStub.ParentObjectGuid;
            }
            catch (Exception)
            {
            }
            return Guid.Empty;
        }


        /// <summary>
        /// The connector is fetched with bToModify false, so finding the host never requests write
        /// access.
        /// </summary>
        private static IDeviceObject2 GetHost(IConnectorEditor editor)
        {
            IConnector3 connector = GetConnector(editor, false);
            if (connector != null)
            {
                return connector.GetHost() as IDeviceObject2;
            }
            return null;
        }


        /// <summary>
        /// Result is null when the frame is missing or the returned connector does not implement
        /// IConnector3.
        /// </summary>
        private static IConnector3 GetConnector(IConnectorEditor editor, bool bToModify)
        {
            IConnector3 result = null;
            if (editor.ConnectorEditorFrame != null)
            {
                result = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, bToModify) as IConnector3;
            }
            return result;
        }

        /// <summary>
        /// On first access reads the device (read access), asks the object manager for the parent
        /// of its meta object and wraps that parent in a DeviceObjectProvider on the same project
        /// handle; for example a device in project handle 3 whose parent guid is P yields
        /// DeviceObjectProvider(3, P).
        /// </summary>
        public IDeviceObjectProvider ParentDevObjProvider
        {
            get
            {
                if (m_parentDevObjProvider == null)
                {
                    var deviceObject = GetDevice(false);
                    var MetaObject = deviceObject.MetaObject;
                    Guid parentGuid = GetParentGuid(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
                    // Guid.Empty covers both a lookup failure and no parent; no provider is
                    // created in either case.
                    if (!parentGuid.Equals(Guid.Empty))
                    {
                        m_parentDevObjProvider = new DeviceObjectProvider(MetaObject.ProjectHandle, parentGuid);
                    }
                }
                return m_parentDevObjProvider;
            }
        }
    }

    /// <summary>
    /// Adapts a device editor to IDeviceContext, resolving the device through the editor's
    /// DeviceEditorFrame.
    /// </summary>
    internal class DeviceContextBase : IDeviceContext
    {
        private readonly IDeviceEditor m_editor;

        public DeviceContextBase(IDeviceEditor editor)
        {
            m_editor = editor;
        }

        /// <summary>
        /// Returns null when the editor has no frame; bToModify is passed straight to the frame.
        /// </summary>
        public IDeviceObject GetDevice(bool bToModify)
        {
            IDeviceObject deviceObject = null;
            if (m_editor.DeviceEditorFrame != null)
            {
                deviceObject = m_editor.DeviceEditorFrame.GetDeviceObject(bToModify);
            }

            return deviceObject;
        }

        /// <summary>
        /// Returns the device editor's frame, which may be null.
        /// </summary>
        public IDeviceEditorFrame GetConnectorEditorFrame()
        {
            return m_editor.DeviceEditorFrame;
        }

        /// <summary>
        /// Prefers the IoApplication from the device's driver info and falls back to the primary
        /// project's active application.
        /// </summary>
        public Guid GetAppGuid()
        {
            Guid result = Guid.Empty;
            var deviceObject = GetDevice(false) as IDeviceObject2;
            if (deviceObject != null)
            {
               result = (deviceObject.DriverInfo as IDriverInfo2).IoApplication;
            }

            // Reached when the device is missing, is not an IDeviceObject2, or its driver info
            // gives Guid.Empty; with no primary project the result stays Guid.Empty.
            if (result == Guid.Empty)
            {
                var project = SystemInstances.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    result = project.ActiveApplication;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// This class gives read and write access to an IDeviceObject of the project.
    /// The object opened for write access is kept until it is released with Release or ReleaseAll.
    /// </summary>
    public class BaseObjectProvider : IDeviceObjectProvider2
    {
        /// <summary>
        /// Set only by GetDeviceObjectToModify and cleared by Release, so a non-null value means a
        /// write copy is checked out.
        /// </summary>
        IDeviceObject _devObjModify;                                     /*!< IDeviceObject recovered by the class in write access from the project */
        /// <summary>
        /// After a write open this points to the same instance as _devObjModify, so reads see
        /// changes not yet committed.
        /// </summary>
        IDeviceObject _devObjRead;                                       /*!< IDeviceObject interface pointer used to read the IDeviceObject information */

        private readonly int _projectHandle;
        /// <summary>
        /// Makes Dispose idempotent so the open write object is released at most once.
        /// </summary>
        private bool disposed;

        public int ProjectHandle => _projectHandle;

        public Guid ObjectGuid => _devObjGuid;

        protected Guid _devObjGuid;

        public BaseObjectProvider(int projectHandle, Guid devObjGuid, bool keepDevObj = false)
        {
            _projectHandle = projectHandle;
            _devObjGuid = devObjGuid;
        }

        /// <summary>
        /// Looks the guid up in the project structure selected by ProjectHandle, which is fetched
        /// anew on each call.
        /// </summary>
        public IPSNode GetNode(Guid objectGuid)
        {
            return ProjectStructure.FindNode(objectGuid, true);
        }

        /// <summary>
        /// Returns the cached read object unless refresh is true; the node lookup comes first, so a
        /// removed node gives null even when an object is cached.
        /// </summary>
        public virtual IDeviceObject GetDeviceObjectToRead(string identifier, bool refresh)
        {
            IPSNode objNode = GetNode(_devObjGuid);
            if (objNode == null)
                return null;
            if (!refresh && _devObjRead != null)
                return _devObjRead;
            // The cast yields null when the node's object is not an IDeviceObject, and that null
            // is cached.
            _devObjRead = objNode.GetObject(false) as IDeviceObject; //Get a read access to the IDeviceObject
            return _devObjRead;
        }

        /// <summary>
        /// Reuses the open write object while its meta object still reports IsToModify; otherwise
        /// asks the node for a fresh write copy.
        /// </summary>
        public virtual IDeviceObject GetDeviceObjectToModify(string identifier)
        {
            // Check if the object is already opened for write
            if (_devObjModify != null && _devObjModify.MetaObject != null && _devObjModify.MetaObject.IsToModify)
                return _devObjModify;
            IPSNode objNode = GetNode(_devObjGuid);
            if (objNode == null)
                return null;
            // Pointing the read cache at the write copy makes later non-refresh reads return the
            // object being edited.
            _devObjRead = _devObjModify = objNode.GetObject(true) as IDeviceObject; //Get a write access to the IDeviceObject
            return _devObjModify;
        }


        /// <summary>
        /// Acts only while a write object is open; SetObject receives bCommit to decide whether the
        /// changes are kept, and both caches are then cleared so the next access fetches again.
        /// </summary>
        public virtual void Release(string identifier, bool bCommit)
        {
            if (_devObjModify != null && _devObjModify.MetaObject != null && _devObjModify.MetaObject.IsToModify)
            {
                SystemInstances.ObjectMgr.SetObject(_devObjModify.MetaObject, bCommit, null); //Release the IDeviceObject
                // The read cache is dropped only when it is the released write instance; a
                // separate read object opened earlier stays cached.
                if (ReferenceEquals(_devObjRead, _devObjModify))
                    _devObjRead = null;
                _devObjModify = null;
            }
        }

        /// <summary>
        /// This provider holds at most one write object, so releasing everything is a single
        /// Release with a null identifier.
        /// </summary>
        public virtual void ReleaseAll(bool bCommit)
        {
            Release(null, bCommit);
        }


        /// <summary>
        /// Fetched from the object manager on every use through IObjectManager8; virtual so a
        /// subclass can supply a different structure.
        /// </summary>
        protected virtual IProjectStructure ProjectStructure => (SystemInstances.ObjectMgr as IObjectManager8).GetProjectStructure(ProjectHandle);

        /// <summary>
        /// On explicit disposal an open write object is released without commit; with disposing
        /// false nothing is released and the object is only marked disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                ReleaseAll(false);
            }
            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }

    /// <summary>
    /// When built with a connector editor frame, reads and writes go through the frame's associated
    /// device object instead of the project structure; without a frame the base lookup is used.
    /// </summary>
    public class ConnectorEditorObjectProvider : BaseObjectProvider, IConnectorEditorObjectProvider
    {
        IConnectorEditorFrame _connectorEditorFrame;

        public ConnectorEditorObjectProvider(int projectHandle, Guid devObjGuid, IConnectorEditorFrame connectorEditorFrame) : base(projectHandle, devObjGuid)
        {
            _connectorEditorFrame = connectorEditorFrame;
        }

        public override IDeviceObject GetDeviceObjectToRead(string identifier, bool refresh)
        {
            if (_connectorEditorFrame == null)
                return base.GetDeviceObjectToRead(identifier, refresh);
            // The frame's object is not stored in the read cache, so refresh has no effect on this
            // path.
            return _connectorEditorFrame.GetAssociatedDeviceObject(false);
        }

        public override IDeviceObject GetDeviceObjectToModify(string identifier)
        {
            if (_connectorEditorFrame == null)
                return base.GetDeviceObjectToModify(identifier);
            // The object from the frame is not stored in _devObjModify, so the inherited Release
            // and ReleaseAll do not call SetObject for it.
            return _connectorEditorFrame.GetAssociatedDeviceObject(true);
        }

        /// <summary>
        /// Goes straight to the frame with no null check, unlike the two overrides above.
        /// </summary>
        public IConnector GetConnector(int connectorId, bool bModify)
        {
            return _connectorEditorFrame.GetConnector(connectorId, bModify);
        }
    }

    /// <summary>
    /// Adds nothing to BaseObjectProvider; ConnectorContextBase uses it to reach the parent device.
    /// </summary>
    public class DeviceObjectProvider : BaseObjectProvider
    {
        public DeviceObjectProvider(int projectHandle, Guid devObjGuid, bool keepDevObj = false) : base(projectHandle, devObjGuid, keepDevObj)
        {
        }
    }


    /// <summary>
    /// This class allows you to manage one parameter of a IDeviceObject. It is possible to read the following attributes: Value, visible name,
    /// Description, Range
    /// The setting of the value is also allowed.
    /// The parameter is searched in the DeviceObject DeviceParamSet using the Parameter Id as the key.
    /// </summary>
    public class BaseParameterProvider : IParameterProvider
    {
        /// <summary>
        /// Every operation asks this provider for read or write access to the device object.
        /// </summary>
        protected virtual IDeviceObjectProvider DeviceObjectProvider { get; set; }

        /// <summary>
        /// Passed as the identifier argument on every provider call.
        /// </summary>
        public virtual string DeviceObjectIdentifier { get; protected set; }

        /// <summary>
        /// Optional slash-separated key path below the parameter; null or empty selects the
        /// parameter itself.
        /// </summary>
        public virtual string ConfigItemPath { get; }

        /// <summary>
        /// The value -1 is rejected as INVALID_PARAMETER_ID by every status-returning method before
        /// the device is touched.
        /// </summary>
        public virtual long ParameterId { get; }


        /*! 
        \brief Ensure that this object is completly initialized
        */
        public BaseParameterProvider(IDeviceObjectProvider deviceObjectProvider, string deviceObjectIdentifier, long parameterId, string configItemPath)
        {
            this.DeviceObjectProvider = deviceObjectProvider;
            DeviceObjectIdentifier = deviceObjectIdentifier;
            ParameterId = parameterId;
            ConfigItemPath = configItemPath;
        }


        /// <summary>
        /// Retrieves the IDataElement from the parameter (IParameter wrapping the configItem)
        /// </summary>
        protected virtual IDataElement GetDataElementFromParameter(IDeviceObject deviceObject)
        {
            return GetDataElementFromParameter(deviceObject, false);
        }

        /// <summary>
        /// Finds the parameter by ParameterId in the device's DeviceParameterSet; a null device
        /// yields null.
        /// </summary>
        protected virtual IDataElement GetDataElementFromParameter(IDeviceObject deviceObject, bool bModify)
        {
            if (deviceObject == null)
                return null;

            IDataElement dataElement = deviceObject.DeviceParameterSet.GetParameter(ParameterId);            
            return dataElement;
        }

        protected virtual IDataElement GetDataElement(IDeviceObject deviceObject)
        {
            return GetDataElement(deviceObject, false);
        }

        /// <summary>
        /// Two stages: the parameter by id, then, when ConfigItemPath is set, the walk down its
        /// sub-elements.
        /// </summary>
        protected virtual IDataElement GetDataElement(IDeviceObject deviceObject, bool bModify)
        {
            IDataElement dataElement = GetDataElementFromParameter(deviceObject, bModify);
            if (dataElement == null)
                return null;

            if(string.IsNullOrEmpty(ConfigItemPath))
                return dataElement;

            return FindTargetElement(dataElement);
        }


        /// <summary>
        /// Follows one key per path segment; for "Channel/Mode" it takes SubElements["Channel"] and
        /// then that element's SubElements["Mode"], returning null at the first element without
        /// sub-elements or without the key.
        /// </summary>
        private IDataElement FindTargetElement(IDataElement param)
        {
            IDataElement dataElement = param;
            // A doubled or trailing slash produces an empty segment, which must itself match a
            // sub-element key for the walk to continue.
            string[] arr = ConfigItemPath.Split('/');

            if (arr.Any())
            {
                foreach (string key in arr)
                {
                    if(dataElement==null)
                        return null;

                    if (dataElement.HasSubElements && dataElement.SubElements.Contains(key))
                    {
                        dataElement = dataElement.SubElements[key];
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            return dataElement;            
        }
        
        /// <summary>
        /// Checks run in a fixed order, so the status names the first problem: invalid id, then
        /// missing device, then missing element; value stays empty on any failure.
        /// </summary>
        public virtual ConfigurableComponentStatus GetValue(out string value)
        {
            ConfigurableComponentStatus configurableComponentStatus;
            value = string.Empty;

            // Check the parameter id
            if (ParameterId == -1)
            {
                configurableComponentStatus = ConfigurableComponentStatus.INVALID_PARAMETER_ID;
                return configurableComponentStatus;
            }

            // Get the read access only
            var deviceObject = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
            if (deviceObject == null)
            {
                configurableComponentStatus = ConfigurableComponentStatus.DEVICE_NOT_CONNECTED;
                return configurableComponentStatus;
            }

            // First search into the device paramset
            IDataElement dataElement = GetDataElement(deviceObject);
            if (dataElement == null)
            {
                configurableComponentStatus = ConfigurableComponentStatus.PARAMETER_NOT_FOUND;
                return configurableComponentStatus;
            }

            // The element's string value is returned as stored, with no conversion.
            value = dataElement.Value;
            configurableComponentStatus = ConfigurableComponentStatus.SUCCESS;
            return configurableComponentStatus;
        }

        /// <summary>
        /// Opens the device for write, changes the element's access right and commits; an
        /// ObjectAlreadyInUseException while opening becomes NOT_READY.
        /// </summary>
        public virtual ConfigurableComponentStatus SetAccessRight(bool bOnline, AccessRight access)
        {
            ConfigurableComponentStatus configurableComponentStatus;

            if (ParameterId == -1)
            {
                configurableComponentStatus = ConfigurableComponentStatus.INVALID_PARAMETER_ID;
                return configurableComponentStatus;
            }

            IDeviceObject deviceObject = null;
            try
            {
                deviceObject = DeviceObjectProvider.GetDeviceObjectToModify(DeviceObjectIdentifier);
                if (deviceObject == null)
                {
                    configurableComponentStatus = ConfigurableComponentStatus.DEVICE_NOT_CONNECTED;
                    return configurableComponentStatus;
                }
            }
            catch (ObjectAlreadyInUseException)
            {
                configurableComponentStatus = ConfigurableComponentStatus.NOT_READY;
                return configurableComponentStatus;
            }

            IDataElement8 dataElement;
            try
            {
                // From here the write object is open, so every exit releases it: discard and
                // rethrow on an exception, discard when the element is missing, commit on success.
                dataElement = GetDataElement(deviceObject) as IDataElement8;
            }
            catch
            {
                DeviceObjectProvider.ReleaseAll(false);
                throw;
            }
            if (dataElement == null)
            {
                DeviceObjectProvider.ReleaseAll(false);
                configurableComponentStatus = ConfigurableComponentStatus.PARAMETER_NOT_FOUND;
                return configurableComponentStatus;
            }

            dataElement.SetAccessRight(bOnline, access);
        
            // Committing right after the change means the device is not left checked out when this
            // returns.
            DeviceObjectProvider.ReleaseAll(true);
            configurableComponentStatus = ConfigurableComponentStatus.SUCCESS;
            return configurableComponentStatus;
        }

        /// <summary>
        /// Same checks and order as GetValue; access stays AccessRight.None on failure, and an
        /// element that is not IDataElement8 is reported as PARAMETER_NOT_FOUND.
        /// </summary>
        public virtual ConfigurableComponentStatus GetAccessRight(bool bOnline, out AccessRight access)
        {
            ConfigurableComponentStatus configurableComponentStatus;
            access = AccessRight.None;

            // Check the parameter id
            if (ParameterId == -1)
            {
                configurableComponentStatus = ConfigurableComponentStatus.INVALID_PARAMETER_ID;
                return configurableComponentStatus;
            }

            // Get the read access only
            var deviceObject = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
            if (deviceObject == null)
            {
                configurableComponentStatus = ConfigurableComponentStatus.DEVICE_NOT_CONNECTED;
                return configurableComponentStatus;
            }

            // First search into the device paramset
            var dataElement = GetDataElement(deviceObject) as IDataElement8;
            if (dataElement == null)
            {
                configurableComponentStatus = ConfigurableComponentStatus.PARAMETER_NOT_FOUND;
                return configurableComponentStatus;
            }

            access = dataElement.GetAccessRight(bOnline);
            configurableComponentStatus = ConfigurableComponentStatus.SUCCESS;
            return configurableComponentStatus;
        }


        /// <summary>
        /// Opens the device for write and assigns the element's Value; unlike SetAccessRight this
        /// leaves the write object open, so committing or discarding falls to a later Release,
        /// ReleaseAll or Dispose on the provider.
        /// </summary>
        public virtual ConfigurableComponentStatus SetValue(string value)
        {
            ConfigurableComponentStatus configurableComponentStatus;
            if (ParameterId == -1)
            {
                configurableComponentStatus = ConfigurableComponentStatus.INVALID_PARAMETER_ID;
                return configurableComponentStatus;
            }

            IDeviceObject deviceObject = null;
            try
            {
                deviceObject = DeviceObjectProvider.GetDeviceObjectToModify(DeviceObjectIdentifier);
                if (deviceObject == null)
                {
                    configurableComponentStatus = ConfigurableComponentStatus.DEVICE_NOT_CONNECTED;
                    return configurableComponentStatus;
                }
            }
            catch (ObjectAlreadyInUseException)
            {
                configurableComponentStatus = ConfigurableComponentStatus.NOT_READY;
                return configurableComponentStatus;
            }

            IDataElement dataElement = null;
            try
            {
                // bModify is true here, the only call in this class that passes it.
                dataElement = GetDataElement(deviceObject, true);
            }
            catch
            {
                throw;
            }
            if (dataElement == null)
            {
                configurableComponentStatus = ConfigurableComponentStatus.PARAMETER_NOT_FOUND;
                return configurableComponentStatus;
            }

            dataElement.Value = value;
            configurableComponentStatus = ConfigurableComponentStatus.SUCCESS;
            return configurableComponentStatus;
        }


        /// <summary>
        /// Same lookup as GetValue; FAILED means the element exists but no range could be derived
        /// for it.
        /// </summary>
        public virtual ConfigurableComponentStatus GetRange(out string[] range)
        {
            ConfigurableComponentStatus configurableComponentStatus;
            range = null;

            // Check the parameter id
            if (ParameterId == -1)
            {
                configurableComponentStatus = ConfigurableComponentStatus.INVALID_PARAMETER_ID;
                return configurableComponentStatus;
            }

            // Get the read access only
            var deviceObject = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
            if (deviceObject == null)
            {
                configurableComponentStatus = ConfigurableComponentStatus.DEVICE_NOT_CONNECTED;
                return configurableComponentStatus;
            }

            // First search into the device paramset
            IDataElement dataElement = GetDataElement(deviceObject);
            if (dataElement == null)
            {
                configurableComponentStatus = ConfigurableComponentStatus.PARAMETER_NOT_FOUND;
                return configurableComponentStatus;
            }

            // Retrieve the range
            if (GetParameterRange(dataElement, out range))
            {
                configurableComponentStatus = ConfigurableComponentStatus.SUCCESS;
                return configurableComponentStatus;
            }

            configurableComponentStatus = ConfigurableComponentStatus.FAILED;
            return configurableComponentStatus;
        }


        /// <summary>
        /// An explicit range takes priority; otherwise the limits come from the base type, which
        /// needs IDataElement2.
        /// </summary>
        private bool GetParameterRange(IDataElement dataElement, out string[] range)
        {
            // Initialize
            range = null;


            // Check if the Range is already defined
            if (dataElement.IsRangeType)
            {
                // Always a two-item array, minimum first, as the element reports them.
                range = new string[] { dataElement.MinValue, dataElement.MaxValue };
                return true;
            }

            var de2 = dataElement as IDataElement2;
            if (de2 == null)
            {
                return false;
            }
            range = GetRange(de2);
            if (range == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses the base type name case-insensitively into TypeClass and returns its numeric
        /// limits; for example "dint" gives "-2147483648" and "2147483647". Missing base types,
        /// names that do not parse, and type classes not listed give null.
        /// </summary>
        private static string[] GetRange(IDataElement2 dataElement2)
        {
            string[] range = null;

            if (dataElement2.HasBaseType)
            {
                var baseType = dataElement2.BaseType;
                
                LanguageModel.TypeClass typeClass;

                // Enum.TryParse also accepts a numeric string, which then goes through the same
                // switch.
                if (Enum.TryParse(baseType, true, out typeClass))
                {
                    switch (typeClass)
                    {
                        case LanguageModel.TypeClass.Byte:
                        case LanguageModel.TypeClass.USInt:
                            range = new[]
                            {
                                byte.MinValue.ToString(CultureInfo.InvariantCulture),
                                byte.MaxValue.ToString(CultureInfo.InvariantCulture)
                            };
                            break;
                        case LanguageModel.TypeClass.DInt:
                            range = new[]
                            {
                                int.MinValue.ToString(CultureInfo.InvariantCulture),
                                int.MaxValue.ToString(CultureInfo.InvariantCulture)
                            };
                            break;
                        case LanguageModel.TypeClass.DWord:
                        case LanguageModel.TypeClass.UDInt:
                            range = new[]
                            {
                                uint.MinValue.ToString(CultureInfo.InvariantCulture),
                                uint.MaxValue.ToString(CultureInfo.InvariantCulture)
                            };
                            break;
                        case LanguageModel.TypeClass.Int:
                            range = new[]
                            {
                                short.MinValue.ToString(CultureInfo.InvariantCulture),
                                short.MaxValue.ToString(CultureInfo.InvariantCulture)
                            };
                            break;
                        case LanguageModel.TypeClass.LInt:
                            range = new[]
                            {
                                long.MinValue.ToString(CultureInfo.InvariantCulture),
                                long.MaxValue.ToString(CultureInfo.InvariantCulture)
                            };
                            break;
                        // G17 for double and G9 for float give text that parses back to the same
                        // value, e.g. "1.7976931348623157E+308" for double.MaxValue.
                        case LanguageModel.TypeClass.LReal:
                            range = new[]
                            {
                                double.MinValue.ToString("G17", CultureInfo.InvariantCulture),
                                double.MaxValue.ToString("G17", CultureInfo.InvariantCulture)
                            };
                            break;
                        // Yields "0" and "18446744073709551615"; these contain only digits, so no
                        // culture is passed.
                        case LanguageModel.TypeClass.LWord:
                        case LanguageModel.TypeClass.ULInt:
                            range = new[]
                            {
                                ulong.MinValue.ToString(),
                                ulong.MaxValue.ToString()
                            };
                            break;
                        case LanguageModel.TypeClass.Real:
                            range = new[]
                            {
                                float.MinValue.ToString("G9", CultureInfo.InvariantCulture),
                                float.MaxValue.ToString("G9", CultureInfo.InvariantCulture)
                            };
                            break;
                        case LanguageModel.TypeClass.SInt:
                            range = new[]
                            {
                                sbyte.MinValue.ToString(CultureInfo.InvariantCulture),
                                sbyte.MaxValue.ToString(CultureInfo.InvariantCulture)
                            };
                            break;
                        case LanguageModel.TypeClass.UInt:
                        case LanguageModel.TypeClass.Word:
                            range = new[]
                            {
                                ushort.MinValue.ToString(CultureInfo.InvariantCulture),
                                ushort.MaxValue.ToString(CultureInfo.InvariantCulture)
                            };
                            break;
                        default:
                            range = null;
                            break;
                    }
                }
            }
            return range;
        }

        /// <summary>
        /// FAILED only when the description is null; an empty string still counts as success.
        /// </summary>
        public virtual ConfigurableComponentStatus GetDescription(out string description)
        {
            ConfigurableComponentStatus configurableComponentStatus;
            description = null;

            // Check the parameter id
            if (ParameterId == -1)
            {
                configurableComponentStatus = ConfigurableComponentStatus.INVALID_PARAMETER_ID;
                return configurableComponentStatus;
            }

            // Get the read access only
            var deviceObject = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
            if (deviceObject == null)
            {
                configurableComponentStatus = ConfigurableComponentStatus.DEVICE_NOT_CONNECTED;
                return configurableComponentStatus;
            }

            // First search into the device paramset
            IDataElement dataElement = GetDataElement(deviceObject);
            if (dataElement == null)
            {
                configurableComponentStatus = ConfigurableComponentStatus.PARAMETER_NOT_FOUND;
                return configurableComponentStatus;
            }

            if (dataElement.Description != null)
            {
                description = dataElement.Description;
                configurableComponentStatus = ConfigurableComponentStatus.SUCCESS;
                return configurableComponentStatus;
            }

            configurableComponentStatus = ConfigurableComponentStatus.FAILED;
            return configurableComponentStatus;
        }


        /// <summary>
        /// Same pattern as GetDescription: a null visible name gives FAILED, an empty one SUCCESS.
        /// </summary>
        public virtual ConfigurableComponentStatus GetVisibleName(out string visibleName)
        {
            ConfigurableComponentStatus configurableComponentStatus;
            visibleName = null;

            // Check the parameter id
            if (ParameterId == -1)
            {
                configurableComponentStatus = ConfigurableComponentStatus.INVALID_PARAMETER_ID;
                return configurableComponentStatus;
            }

            // Get the read access only
            var deviceObject = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
            if (deviceObject == null)
            {
                configurableComponentStatus = ConfigurableComponentStatus.DEVICE_NOT_CONNECTED;
                return configurableComponentStatus;
            }

            // First search into the device paramset
            IDataElement dataElement = GetDataElement(deviceObject);
            if (dataElement == null)
            {
                configurableComponentStatus = ConfigurableComponentStatus.PARAMETER_NOT_FOUND;
                return configurableComponentStatus;
            }


            if (dataElement.VisibleName != null)
            {
                visibleName = dataElement.VisibleName;
                configurableComponentStatus = ConfigurableComponentStatus.SUCCESS;
                return configurableComponentStatus;
            }

            configurableComponentStatus = ConfigurableComponentStatus.FAILED;
            return configurableComponentStatus;
        }


        /// <summary>
        /// Asks the provider for a read object on every access; true as soon as one is returned.
        /// </summary>
        public virtual bool IsDeviceObjectPresent => DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false) != null;


        /// <summary>
        /// Skips the ParameterId check; null when the device or element is missing or the element
        /// is not an IEnumerationDataElement.
        /// </summary>
        public virtual IEnumerationDataElement GetParamEnumDataElement()
        {
            var deviceObject = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
            if (deviceObject == null)
                return null;

            // First search into the device paramset
            IDataElement dataElement = GetDataElement(deviceObject);

            return dataElement as IEnumerationDataElement;
        }

        /// <summary>
        /// Null when there is no enumeration element or no values; OfType drops any entry that is
        /// not an IEnumerationValue.
        /// </summary>
        public virtual IEnumerationValue[] GetParameterEnumArray()
        {
            var paramEnumDataElement = GetParamEnumDataElement();

            return paramEnumDataElement?.EnumerationValues?.OfType<IEnumerationValue>().ToArray();
        }


        /// <summary>
        /// Checks the given id, not ParameterId, against the same device's parameter set; a missing
        /// device or parameter set gives false.
        /// </summary>
        public virtual bool ContainsParameter(long id)
        {
            var deviceObject = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
            if (deviceObject == null || deviceObject.DeviceParameterSet == null)
                return false;
            return deviceObject.DeviceParameterSet.Contains(id);
        }


        #region EcStudioCore2_94
        /// <summary>
        /// Opens the device for write and creates the name and description as string refs in the
        /// parameter set's string table before the try block. The add is committed, while an
        /// exception discards the write copy and is rethrown.
        /// </summary>
        public virtual IParameter AddParameter(long lId, string name, string description, AccessRight onlineAccess, AccessRight offlineAccess,
            ChannelType channelType, string strType)
        {
            var deviceObject = DeviceObjectProvider.GetDeviceObjectToModify(DeviceObjectIdentifier);
            var parameterSet = deviceObject.DeviceParameterSet as IParameterSet2;
            var iStringTable = parameterSet.StringTable;
            var iStringRef1 = iStringTable.CreateStringRef(string.Empty, string.Empty, name);
            var iStringRef2 = iStringTable.CreateStringRef(string.Empty, string.Empty, description);
            IParameter iParameter = null;
            try
            {
                // Any existing parameter with the same id is removed first, so the call replaces
                // it rather than adding a duplicate.
                if (parameterSet.Contains(lId))
                {
                    parameterSet.RemoveParameter(lId);
                }
                iParameter = parameterSet.AddParameter(lId, iStringRef1, iStringRef2, onlineAccess, offlineAccess, channelType, strType, null);
            }
            catch
            {
                DeviceObjectProvider.ReleaseAll(false);
                throw;
            }
            DeviceObjectProvider.ReleaseAll(true);
            return iParameter;
        }
        #endregion
    }
}
