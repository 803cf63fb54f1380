using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent

{
    /// <summary>
    /// BaseParameterProvider class provides a simple implementation to all the functionality that
    /// derived classes can override to tailor the parameter provider to their needs.
    /// </summary>
    public class BaseParameterProvider : IParameterProvider
    {
        /// <summary>
        /// Device Object Provider object.
        /// </summary>
        protected virtual IDeviceObjectProvider DeviceObjectProvider { get; set; }

        /// <summary>
        /// Gets the unique device object identifier.
        /// </summary>
        /// <value>Device object identifier string.</value>
        public virtual string DeviceObjectIdentifier { get; protected set; }

        /// <summary>
        /// Gets the config item path.
        /// </summary>
        /// <value>config item path string.</value>
        public virtual string ConfigItemPath { get; private set; }

        /// <summary>
        /// Gets the parameter identifier.
        /// </summary>
        /// <value>The parameter identifier.</value>
        public virtual long ParameterId { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseParameterProvider"/> class.
        /// </summary>
        /// <param name="deviceObjectProvider">Device Object Provider object.</param>
        /// <param name="deviceObjectIdentifier">Device object identifier string.</param>
        /// <param name="parameterId">The device parameter identifier.</param>
        /// <param name="configItemPath">config item path string.</param>
        public BaseParameterProvider(IDeviceObjectProvider deviceObjectProvider,
            String deviceObjectIdentifier,
            long parameterId,
            string configItemPath)
        {
            // The identifier and parameter id are stored as given and never checked here; a
            // parameter id of -1 makes every value, range, access and text method return
            // NotApplicable before any device lookup.
            this.DeviceObjectProvider = deviceObjectProvider;
            this.DeviceObjectIdentifier = deviceObjectIdentifier;
            this.ParameterId = parameterId;
            this.ConfigItemPath = configItemPath;
        }

        /// <summary>
        /// Gets the IDataElement from parameter Id.
        /// </summary>
        /// <param name="deviceObject">Device object.</param>
        /// <returns>Parameter on the device object as per the parameter identifier.</returns>
        protected virtual IDataElement GetDataElementFromParameter(IDeviceObject deviceObject)
        {
            return this.GetDataElementFromParameter(deviceObject, false);
        }

        /// <summary>
        /// Gets the IDataElement from parameter Id.
        /// </summary>
        /// <param name="deviceObject">Device object.</param>
        /// <returns>Parameter on the device object as per the parameter identifier.</returns>
        protected virtual IDataElement GetDataElementFromParameter(IDeviceObject deviceObject, bool bModify)
        {
            // Returns null for a missing device rather than throwing, so callers report
            // OperationFailed; the connector override throws instead.
            if (deviceObject == null)
            {
                return null;
            }

            //Retrieve the high level parameter on the device
            return deviceObject.DeviceParameterSet.GetParameter(this.ParameterId);
        }

        /// <summary>
        /// Gets the IDataElement for the specified parameter (supports sub elements as well)
        /// </summary>
        /// <param name="deviceObject">Device object.</param>
        /// <returns>IDataElement for the specified parameter (supports sub elements as well)</returns>
        protected virtual IDataElement GetDataElement(IDeviceObject deviceObject)
        {
            return this.GetDataElement(deviceObject, false);
        }

        /// <summary>
        /// Gets the IDataElement for the specified parameter (supports sub elements as well)
        /// </summary>
        /// <param name="deviceObject">Device object.</param>
        /// <returns>IDataElement for the specified parameter (supports sub elements as well)</returns>
        protected virtual IDataElement GetDataElement(IDeviceObject deviceObject, bool bModify)
        {
            // bModify is only passed through here; this base lookup reads the same parameter
            // whether or not the caller intends to modify it.
            IDataElement param = this.GetDataElementFromParameter(deviceObject, bModify);
            if (param == null)
            {
                return null;
            }
            // An empty or null path means the top-level parameter itself is the target; only a
            // non-empty path walks into sub elements.
            if (String.IsNullOrEmpty(this.ConfigItemPath))
            {
                return param;
            }
            return this.FindTargetElement(param);
        }

        /// <summary>
        /// Finds the target element (Child nodes have to be expanded)
        /// </summary>
        /// <param name="param">dataElement</param>
        /// <returns>expanded dataElement</returns>
        private IDataElement FindTargetElement(IDataElement param)
        {
            IDataElement element = param;
            // The path is split on '/' and each segment must name a direct sub element of the
            // previous one; for example "Config/Limits/Max" descends three levels and returns null
            // at the first segment that is absent.
            string[] paths = ConfigItemPath.Split('/');
            // Split always yields at least one entry, so this test is always true; a path such as
            // "A//B" produces an empty segment that has to match a sub element name or the walk
            // fails.
            if (paths.Any())
            {
                foreach (string path in paths)
                {
                    if (element == null)
                    {
                        return null;
                    }
                    // A leaf element that still has path segments left, or a segment that is not
                    // found, ends the walk with null rather than returning the deepest match.
                    if (element.HasSubElements && element.SubElements.Contains(path))
                    {
                        element = element.SubElements[path];
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            return element;
        }

        /// <summary>
        /// Reads the value from the device opened for reading; value is the empty string on every
        /// non-success status.
        /// </summary>
        public virtual ConfigurableComponentStatus GetValue(out string value)
        {
            value = string.Empty;

            //Check the parameter id
            if (this.ParameterId == -1)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotApplicable;
            }

            //Get the device object from the controller for reading
            IDeviceObject deviceObject = this.DeviceObjectProvider.GetDeviceObjectToRead(
                                                  this.DeviceObjectIdentifier, false);
            if (deviceObject == null)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotFound;
            }

            IDataElement param = this.GetDataElement(deviceObject);
            if (param == null)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusOperationFailed;
            }
            value = param.Value;

            return ConfigurableComponentStatus.ConfigurableComponentStatusSuccess;
        }

        /// <summary>
        /// Opens the device for modification, so every exit after a successful open must call
        /// ReleaseAll: false discards changes, true commits the new access right.
        /// </summary>
        public virtual ConfigurableComponentStatus SetAccessRight(bool bOnline, AccessRight access)
        {
            //Check the parameter id
            if (this.ParameterId == -1)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotApplicable;
            }

            IDeviceObject deviceObject = null;
            try
            {
                //Get the device object from the controller for changing
                deviceObject = this.DeviceObjectProvider.GetDeviceObjectToModify(this.DeviceObjectIdentifier);
                if (deviceObject == null)
                {
                    return ConfigurableComponentStatus.ConfigurableComponentStatusNotFound;
                }
            }
            catch (ObjectAlreadyInUseException)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusDeviceBusy;
            }

            IDataElement8 dataElement;
            try
            {
                dataElement = this.GetDataElement(deviceObject) as IDataElement8;
            }
            catch
            {
                this.DeviceObjectProvider.ReleaseAll(false);
                throw;
            }
            // Elements that do not implement IDataElement8 cannot carry access rights and are
            // treated as a failed operation.
            if (dataElement == null)
            {
                this.DeviceObjectProvider.ReleaseAll(false);
                return ConfigurableComponentStatus.ConfigurableComponentStatusOperationFailed;
            }
            dataElement.SetAccessRight(bOnline, access);

            // Commits the change and releases the device; this must come after SetAccessRight or
            // the new right is discarded.
            this.DeviceObjectProvider.ReleaseAll(true);
            return ConfigurableComponentStatus.ConfigurableComponentStatusSuccess;
        }

        public virtual ConfigurableComponentStatus GetAccessRight(bool bOnline, out AccessRight access)
        {
            // access holds the enum default whenever the status is not Success.
            access = default(AccessRight);

            //Check the parameter id
            if (this.ParameterId == -1)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotApplicable;
            }

            //Get the device object from the controller for reading
            IDeviceObject deviceObject = this.DeviceObjectProvider.GetDeviceObjectToRead(
                                                  this.DeviceObjectIdentifier, false);
            if (deviceObject == null)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotFound;
            }

            IDataElement8 dataElement = this.GetDataElement(deviceObject) as IDataElement8;
            if (dataElement == null)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusOperationFailed;
            }
            access = dataElement.GetAccessRight(bOnline);

            return ConfigurableComponentStatus.ConfigurableComponentStatusSuccess;
        }

        /// <summary>
        /// Like SetAccessRight, every exit after a successful open calls ReleaseAll: false discards
        /// changes, true commits the new value.
        /// </summary>
        public virtual ConfigurableComponentStatus SetValue(string value)
        {
            //Check the parameter id
            if (this.ParameterId == -1)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotApplicable;
            }

            IDeviceObject deviceObject = null;
            try
            {
                //Get the device object from the controller for changing
                deviceObject = this.DeviceObjectProvider.GetDeviceObjectToModify(this.DeviceObjectIdentifier);
                if (deviceObject == null)
                {
                    return ConfigurableComponentStatus.ConfigurableComponentStatusNotFound;
                }
            }
            catch (ObjectAlreadyInUseException)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusDeviceBusy;
            }

            IDataElement dataElement = null;
            try
            {
                // Passes bModify as true so overrides of GetDataElementFromParameter can fetch the
                // element from a modifiable source.
                dataElement = this.GetDataElement(deviceObject, true);
            }
            catch
            {
                this.DeviceObjectProvider.ReleaseAll(false);
                throw;
            }
            if (dataElement == null)
            {
                this.DeviceObjectProvider.ReleaseAll(false);
                return ConfigurableComponentStatus.ConfigurableComponentStatusOperationFailed;
            }
            dataElement.Value = value;

            this.DeviceObjectProvider.ReleaseAll(true);
            return ConfigurableComponentStatus.ConfigurableComponentStatusSuccess;
        }

        /// <summary>
        /// range is null unless Success is returned; NoResult means the element exists but neither
        /// a declared range nor a known base type gives limits.
        /// </summary>
        public virtual ConfigurableComponentStatus GetRange(out string[] range)
        {
            range = null;

            //Check the parameter id
            if (this.ParameterId == -1)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotApplicable;
            }

            //Get the device object from the controller for reading
            IDeviceObject deviceObject = this.DeviceObjectProvider.GetDeviceObjectToRead(
                                                  this.DeviceObjectIdentifier, false);
            if (deviceObject == null)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotFound;
            }

            IDataElement param = this.GetDataElement(deviceObject);
            if (param == null)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusOperationFailed;
            }

            if (this.GetParameterRange(param, out range))
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusSuccess;
            }

            return ConfigurableComponentStatus.ConfigurableComponentStatusNoResult;
        }

        private bool GetParameterRange(IDataElement dataElement, out string[] range)
        {
            range = null;

            // A declared min and max on the element take priority over limits derived from the
            // base type.
            if (dataElement.IsRangeType)
            {
                range = new[] {dataElement.MinValue, dataElement.MaxValue};
                return true;
            }

            var dataElement2 = dataElement as IDataElement2;
            if (dataElement2 == null)
            {
                return false;
            }

            // Falls back to the full span of the element's base type when no explicit range is
            // declared.
            range = GetRange(dataElement2);
            if (range == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps the base type name to the two-element array of its numeric limits, minimum first;
        /// an unknown or non-numeric type gives null.
        /// </summary>
        private static string[] GetRange(IDataElement2 dataElement2)
        {
            string[] range = null;

            TypeClass typeClass;
            // The type name is parsed ignoring case, so "dint" and "DINT" both map to DInt; a
            // missing base type or unparsable name leaves range null.
            if (dataElement2.HasBaseType && Enum.TryParse(dataElement2.BaseType, true, out typeClass))
            {
                switch(typeClass)
                {
                    case TypeClass.Byte:
                    case TypeClass.USInt:
                    {
                        // Byte and USInt both span 0 to 255.
                        range = new[] {byte.MinValue.ToString(CultureInfo.InvariantCulture),
                            byte.MaxValue.ToString(CultureInfo.InvariantCulture)};
                        break;
                    }
                    case TypeClass.DInt:
                    {
                        // DInt is 32-bit signed: -2147483648 to 2147483647.
                        range = new[] {int.MinValue.ToString(CultureInfo.InvariantCulture),
                            int.MaxValue.ToString(CultureInfo.InvariantCulture)};
                        break;
                    }
                    case TypeClass.DWord:
                    case TypeClass.UDInt:
                    {
                        // DWord and UDInt are 32-bit unsigned: 0 to 4294967295.
                        range = new[] {uint.MinValue.ToString(CultureInfo.InvariantCulture),
                            uint.MaxValue.ToString(CultureInfo.InvariantCulture)};
                        break;
                    }
                    case TypeClass.Int:
                    {
                        // Int is 16-bit signed: -32768 to 32767.
                        range = new[] {short.MinValue.ToString(CultureInfo.InvariantCulture),
                            short.MaxValue.ToString(CultureInfo.InvariantCulture)};
                        break;
                    }
                    case TypeClass.LInt:
                    {
                        range = new[] {long.MinValue.ToString(CultureInfo.InvariantCulture),
                            long.MaxValue.ToString(CultureInfo.InvariantCulture)};
                        break;
                    }
                    case TypeClass.LReal:
                    {
                        // G17 keeps enough digits that the text parses back to the exact double
                        // limit; the default format can round and then overflow on parsing.
                        range = new[] {double.MinValue.ToString("G17", CultureInfo.InvariantCulture),
                            double.MaxValue.ToString("G17", CultureInfo.InvariantCulture)};
                        break;
                    }
                    case TypeClass.UInt:
                    case TypeClass.Word:
                    {
                        // UInt and Word are 16-bit unsigned: 0 to 65535.
                        range = new[] {ushort.MinValue.ToString(CultureInfo.InvariantCulture),
                            ushort.MaxValue.ToString(CultureInfo.InvariantCulture)};
                        break;
                    }
                    case TypeClass.LWord:
                    case TypeClass.ULInt:
                    {
                        // Unsigned integer text contains no culture-dependent signs or separators,
                        // so no culture is passed here.
                        range = new[] {ulong.MinValue.ToString(),
                            ulong.MaxValue.ToString()};
                        break;
                    }
                    case TypeClass.Real:
                    {
                        // G9 is the digit count that round-trips a float exactly, for the same
                        // reason as G17 for doubles.
                        range = new[] {float.MinValue.ToString("G9", CultureInfo.InvariantCulture),
                            float.MaxValue.ToString("G9", CultureInfo.InvariantCulture)};
                        break;
                    }
                    case TypeClass.SInt:
                    {
                        range = new[] {sbyte.MinValue.ToString(CultureInfo.InvariantCulture),
                            sbyte.MaxValue.ToString(CultureInfo.InvariantCulture)};
                        break;
                    }
                    default:
                    {
                        range = null;
                        break;
                    }
                }
            }

            return range;
        }

        /// <summary>
        /// Get the parameter description
        /// </summary>
        /// <param name="description">method output parameter that returns the value</param>
        /// <returns>status value</returns>
        public virtual ConfigurableComponentStatus GetDescription(out string description)
        {
            description = null;

            //Check the parameter id
            if (this.ParameterId == -1)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotApplicable;
            }

            //Get the device object from the controller for reading
            IDeviceObject deviceObject = this.DeviceObjectProvider.GetDeviceObjectToRead(
                                                  this.DeviceObjectIdentifier, false);
            if (deviceObject == null)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotFound;
            }

            IDataElement param = this.GetDataElement(deviceObject);
            if (param == null)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusOperationFailed;
            }
            // An empty description still counts as a result; only null gives NoResult.
            if (param.Description != null)
            {
                description = param.Description;
                return ConfigurableComponentStatus.ConfigurableComponentStatusSuccess;
            }

            //No result
            return ConfigurableComponentStatus.ConfigurableComponentStatusNoResult;
        }

        /// <summary>
        /// Get the parameter visible name
        /// </summary>
        /// <param name="visibleName">method output parameter that returns the value</param>
        /// <returns>status value</returns>
        public virtual ConfigurableComponentStatus GetVisibleName(out string visibleName)
        {
            visibleName = null;

            //Check the parameter id
            if (this.ParameterId == -1)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotApplicable;
            }

            //Get the device object from the controller for reading
            IDeviceObject deviceObject = this.DeviceObjectProvider.GetDeviceObjectToRead(
                                                  this.DeviceObjectIdentifier, false);
            if (deviceObject == null)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotFound;
            }

            IDataElement param = this.GetDataElement(deviceObject);
            if (param == null)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusOperationFailed;
            }
            // Only a null name gives NoResult; an empty name is returned as Success.
            if (param.VisibleName != null)
            {
                visibleName = param.VisibleName;
                return ConfigurableComponentStatus.ConfigurableComponentStatusSuccess;
            }

            //No result
            return ConfigurableComponentStatus.ConfigurableComponentStatusNoResult;
        }

        /// <summary>
        /// Gets a value indicating whether this Parameter Provider Object can return valid
        /// result at the moment
        /// </summary>
        /// <value><c>true</c> if this device object is present; otherwise, <c>false</c>.</value>
        public virtual bool IsDeviceObjectPresent
        {
            // Opens the device for reading on every access, so each call repeats the provider
            // lookup.
            get
            {
                return this.DeviceObjectProvider.GetDeviceObjectToRead(this.DeviceObjectIdentifier, false) != null;
            }
        }

        /// <summary>
        /// Returns null when the device or parameter is missing, or when the element is not an
        /// enumeration.
        /// </summary>
        public virtual IEnumerationDataElement GetParamEnumDataElement()
        {
            IDeviceObject deviceObject = this.DeviceObjectProvider.GetDeviceObjectToRead(
                                              this.DeviceObjectIdentifier, false);
            if (deviceObject == null)
            {
                return null;
            }

            IDataElement dataElement = this.GetDataElement(deviceObject);
            if (dataElement != null)
            {
                return dataElement as IEnumerationDataElement;
            }
            return null;
        }

        /// <summary>
        /// Gets the parameter enum item list.
        /// </summary>
        /// <returns>enum array, null if there is no enum.</returns>
        public virtual IEnumerationValue[] GetParameterEnumArray()
        {
            IEnumerationDataElement dataElement = this.GetParamEnumDataElement();
            return dataElement == null ? null : dataElement.EnumerationValues?.OfType<IEnumerationValue>().ToArray();
        }

        /// <summary>
        /// Exists the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>
        /// <c>true</c> if the parameter is available, <c>false</c>
        /// otherwise.
        /// </returns>
        public virtual bool ContainsParameter(long id)
        {
            //Check the param id exist or not
            IDeviceObject deviceObject = this.DeviceObjectProvider.GetDeviceObjectToRead(
                this.DeviceObjectIdentifier, false);
            // A device without a parameter set is treated as not containing the id rather than
            // throwing.
            if (deviceObject == null || deviceObject.DeviceParameterSet == null)
            {
                return false;
            }
            return deviceObject.DeviceParameterSet.Contains(id);
        }

        /// <summary>
        /// Add the specified parameter to the device.
        /// </summary>
        /// <param name="lId">Parameter Id.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="description">Parameter description.</param>
        /// <param name="onlineAccess">Parameter online authorization.</param>
        /// <param name="offlineAccess">Parameter offline authorization.</param>
        /// <param name="channelType">Parameter channel type.</param>
        /// <param name="strType">Parameter type.</param>
        /// <returns>IParameter.</returns>
        public virtual IParameter AddParameter(long lId, string name, string description, AccessRight onlineAccess,
            AccessRight offlineAccess, ChannelType channelType, string strType)
        {
            // Replaces any existing parameter with the same id, then commits through
            // ReleaseAll(true); on failure the change is discarded with ReleaseAll(false) and the
            // exception rethrown.
            IParameterSet2 param = this.DeviceObjectProvider.GetDeviceObjectToModify(
                this.DeviceObjectIdentifier).DeviceParameterSet as IParameterSet2;
            IStringTable table = param.StringTable;
            // Both string refs are created before the try block, so a failure here leaves the
            // device held without a ReleaseAll call.
            IStringRef pName = table.CreateStringRef("", "", name);
            IStringRef pDesc = table.CreateStringRef("", "", description);

            IParameter parameter = null;
            try
            {
                //delete parameter if it already exist
                if(param.Contains(lId))
                {
                    // Removing first makes the call an overwrite, since adding an id that is
                    // already present would collide.
                    param.RemoveParameter(lId);
                }

                //add parameter
                parameter = param.AddParameter(lId, pName, pDesc, onlineAccess, offlineAccess,
                                    channelType, strType, null);
            }
            catch
            {
                this.DeviceObjectProvider.ReleaseAll(false);
                throw;
            }

            this.DeviceObjectProvider.ReleaseAll(true);
            return parameter;
        }
    }
}
