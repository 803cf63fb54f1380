/*
 * Reads and writes one device parameter, or a named sub-element inside it, and reports most
 * outcomes as a ConfigurableComponentStatus. Each status operation first rejects ParameterId -1 as
 * NotFound. It then fetches the device object from the injected IDeviceObjectProvider for reading
 * or modifying, and resolves the element through GetDataElement, which looks the parameter up by
 * id and then walks ConfigItemPath. Finally it reads or changes the element. SetAccessRight and
 * AddParameter hold the object for modification and end with ReleaseAll, passing true on success
 * and false on failure. Subclasses change where the parameter comes from by overriding
 * GetDataElementFromParameter.
 */
using System;
using System.Globalization;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public class BaseParameterProvider : IParameterProvider
    {
        #region Properties

        /// <summary>
        /// Source of device objects; every lookup below goes through it with
        /// DeviceObjectIdentifier, so the provider decides what that identifier refers to.
        /// </summary>
        protected virtual IDeviceObjectProvider DeviceObjectProvider { get; set; }

        public virtual string DeviceObjectIdentifier { get; protected set; }

        /// <summary>
        /// Slash-separated names of nested sub-elements below the parameter; null or empty means
        /// the parameter itself is the target.
        /// </summary>
        public virtual string ConfigItemPath { get; private set; }

        /// <summary>
        /// Id inside the parameter set; -1 makes every status method return NotFound before any
        /// device access.
        /// </summary>
        public virtual long ParameterId { get; private set; }

        #endregion

        #region Constructor / Destructor

        public BaseParameterProvider(IDeviceObjectProvider deviceObjectProvider, string deviceObjectIdentifier,
            long parameterId, string configItemPath)
        {
            DeviceObjectProvider = deviceObjectProvider;
            DeviceObjectIdentifier = deviceObjectIdentifier;
            ParameterId = parameterId;
            ConfigItemPath = configItemPath;
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// The one-argument overloads pass bModify false, so read-only callers need not supply the
        /// flag.
        /// </summary>
        protected virtual IDataElement GetDataElementFromParameter(IDeviceObject deviceObject)
        {
            return GetDataElementFromParameter(deviceObject, false);
        }

        /// <summary>
        /// This base version ignores bModify and looks the id up in the device's own parameter set;
        /// ConnectorParameterProvider overrides it to use a connector's host parameter set. A null
        /// device object yields null rather than an exception.
        /// </summary>
        protected virtual IDataElement GetDataElementFromParameter(IDeviceObject deviceObject, bool bModify)
        {
            if (deviceObject == null) {
                return null;
            }

            return deviceObject.DeviceParameterSet.GetParameter(ParameterId);
        }

        protected virtual IDataElement GetDataElement(IDeviceObject deviceObject)
        {
            return GetDataElement(deviceObject, false);
        }

        /// <summary>
        /// Resolves the target in two steps: the parameter by id, then, if ConfigItemPath is set,
        /// the nested element it names. Null at either step gives null, which the status methods
        /// map to InvalidArguments.
        /// </summary>
        protected virtual IDataElement GetDataElement(IDeviceObject deviceObject, bool bModify)
        {
            IDataElement paramElement = GetDataElementFromParameter(deviceObject, bModify);

            if (paramElement == null) {
                return null;
            }

            if (string.IsNullOrEmpty(ConfigItemPath)) {
                return paramElement;
            }

            return FindTargetElement(paramElement);
        }

        /// <summary>
        /// Walks one level per path segment. For example, path "Cfg/Mode" first takes sub-element
        /// "Cfg" of the parameter, then "Mode" of that; if any level has no sub-elements or lacks
        /// the name, the whole lookup returns null. Segments are not trimmed, so "Cfg//Mode" also
        /// looks for an empty name between them.
        /// </summary>
        private IDataElement FindTargetElement(IDataElement param)
        {
            IDataElement targetElement = param;
            string[] names = ConfigItemPath.Split('/');

            if (names.Any())
            {
                foreach (var name in names) {
                    if (targetElement == null) {
                        return null;
                    }
                    if (targetElement.HasSubElements && targetElement.SubElements.Contains(name)) {
                        targetElement = targetElement.SubElements[name];
                    } else {
                        return null;                        
                    }
                }
            }

            return targetElement;
        }

        #endregion Helper Methods

        #region IParameterProvider Methods
        /// <summary>
        /// Reads the element's Value. Status order: NotFound for id -1, Error when no device object
        /// is returned, InvalidArguments when the parameter or path does not resolve; value stays
        /// empty in all those cases.
        /// </summary>
        public virtual ConfigurableComponentStatus GetValue(out string value)
        {
            value = string.Empty;

            if (ParameterId == -1) { return ConfigurableComponentStatus.NotFound; }

            IDeviceObject devicePrj = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);

            if (devicePrj == null) {
                return ConfigurableComponentStatus.Error;
            }

            IDataElement paramElement = GetDataElement(devicePrj);
            if (paramElement == null) {
                return ConfigurableComponentStatus.InvalidArguments;
            }

            value = paramElement.Value;

            return ConfigurableComponentStatus.Ok;
        }

        /// <summary>
        /// Sets the online or offline access right on the element, which must support
        /// IDataElement8; otherwise the result is InvalidArguments.
        /// </summary>
        public virtual ConfigurableComponentStatus SetAccessRight(Boolean bOnline, AccessRight access)
        {
            if (ParameterId == -1) { return ConfigurableComponentStatus.NotFound; }

            IDeviceObject devicePrj = null;
            // When the object is already held elsewhere, the provider's
            // ObjectAlreadyInUseException is reported as IllegalAccess instead of propagating.
            try {
                devicePrj = DeviceObjectProvider.GetDeviceObjectToModify(DeviceObjectIdentifier);
                if (devicePrj == null) {
                    return ConfigurableComponentStatus.Error;
                }
            }
            catch (PELTELOR.ElreVia.Core.Objects.ObjectAlreadyInUseException) {
                return ConfigurableComponentStatus.IllegalAccess;
            }

            IDataElement8 element;
            // Once the object is held for modification, any failure while resolving the element
            // releases it with false before the exception is rethrown.
            try {
                element = GetDataElement(devicePrj) as IDataElement8;
            }
            catch {
                DeviceObjectProvider.ReleaseAll(false);
                throw;
            }

            if (element == null) {
                // Released with false because nothing was changed.
                DeviceObjectProvider.ReleaseAll(false);
                return ConfigurableComponentStatus.InvalidArguments;
            }

            element.SetAccessRight(bOnline, access);

            // Release with true follows the change, unlike the false used on the failure paths
            // above.
            DeviceObjectProvider.ReleaseAll(true);

            return ConfigurableComponentStatus.Ok;
        }

        /// <summary>
        /// Read-only counterpart of SetAccessRight: no ReleaseAll calls, and access stays 0 unless
        /// Ok is returned.
        /// </summary>
        public virtual ConfigurableComponentStatus GetAccessRight(bool bOnline, out AccessRight access)
        {
            access = 0;
            if (ParameterId == -1) { return ConfigurableComponentStatus.NotFound; }

            IDeviceObject devicePrj = null;
            devicePrj = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
            if (devicePrj == null) {
                return ConfigurableComponentStatus.Error;
            }
            IDataElement8 element = GetDataElement(devicePrj) as IDataElement8;
            if (element == null) {
                return ConfigurableComponentStatus.InvalidArguments;
            }
            access = element.GetAccessRight(bOnline);
            return ConfigurableComponentStatus.Ok;
        }

        /// <summary>
        /// Writes the string to the element's Value through modify access and passes bModify true
        /// to the lookup. Unlike SetAccessRight, it makes no ReleaseAll call.
        /// </summary>
        public virtual ConfigurableComponentStatus SetValue(string value)
        {
            if (ParameterId == -1) { return ConfigurableComponentStatus.NotFound; }

            IDeviceObject devicePrj = null;
            try {
                devicePrj = DeviceObjectProvider.GetDeviceObjectToModify(DeviceObjectIdentifier);
                if (devicePrj == null) {
                    return ConfigurableComponentStatus.Error;
                }
            }
            catch (PELTELOR.ElreVia.Core.Objects.ObjectAlreadyInUseException) {
                return ConfigurableComponentStatus.IllegalAccess;
            }

            IDataElement element = null;
            try {
                element = GetDataElement(devicePrj, true);
            }
            catch {
                throw;
            }
            if (element == null) {
                return ConfigurableComponentStatus.InvalidArguments;
            }

            element.Value = value;

            return ConfigurableComponentStatus.Ok;
        }

        /// <summary>
        /// Returns the allowed range as a two-item array of minimum and maximum strings. Undefined
        /// means the element resolved but neither it nor its base type gives a range.
        /// </summary>
        public virtual ConfigurableComponentStatus GetRange(out string[] range)
        {
            range = null;

            if (ParameterId == -1) { return ConfigurableComponentStatus.NotFound; }

            IDeviceObject devicePrj = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
            if (devicePrj == null)
            {
                return ConfigurableComponentStatus.Error;
            }

            IDataElement paramElement = GetDataElement(devicePrj);
            if (paramElement == null) {
                return ConfigurableComponentStatus.InvalidArguments;
            }

            if (GetParameterRange(paramElement, out range)) {
                return ConfigurableComponentStatus.Ok;
            }

            return ConfigurableComponentStatus.Undefined;
        }

        /// <summary>
        /// An explicit range on the element wins; otherwise the full range of its base type is
        /// used, provided the element supports IDataElement2 and the type is one GetRange knows.
        /// </summary>
        private bool GetParameterRange(IDataElement dataElement, out string[] range)
        {
            range = null;

            if (dataElement.IsRangeType) {
                range = new [] { dataElement.MinValue, dataElement.MaxValue };
                return true;
            }

            var de = dataElement as IDataElement2;
            if (de == null) {
                return false;
            }

            range = GetRange(de);

            if (range == null) { return false; }
            return true;
        }

        /// <summary>
        /// Maps the base type name, matched case-insensitively against TypeClass, to the limits of
        /// the matching .NET type. For example, "DInt" gives "-2147483648" and "2147483647", and
        /// "Word" gives "0" and "65535". Types without a case here, or a name that does not parse,
        /// give null.
        /// </summary>
        private static string[] GetRange(IDataElement2 dataElement2)
        {
            string[] result = null;

            TypeClass baseTypeClass;
            if (dataElement2.HasBaseType && Enum.TryParse(dataElement2.BaseType, true, out baseTypeClass))
            {
                switch (baseTypeClass) {
                    case TypeClass.Byte:
                    case TypeClass.USInt:
                        result = new[] { byte.MinValue.ToString(CultureInfo.InvariantCulture), byte.MaxValue.ToString(CultureInfo.InvariantCulture) };
                        break;
                    case TypeClass.DInt:
                        result = new[] { int.MinValue.ToString(CultureInfo.InvariantCulture), int.MaxValue.ToString(CultureInfo.InvariantCulture) };
                        break;
                    case TypeClass.DWord:
                    case TypeClass.UDInt:
                        result = new[] { uint.MinValue.ToString(CultureInfo.InvariantCulture), uint.MaxValue.ToString(CultureInfo.InvariantCulture) };
                        break;
                    case TypeClass.Int:
                        result = new[] { short.MinValue.ToString(CultureInfo.InvariantCulture), short.MaxValue.ToString(CultureInfo.InvariantCulture) };
                        break;
                    case TypeClass.LInt:
                        result = new[] { long.MinValue.ToString(CultureInfo.InvariantCulture), long.MaxValue.ToString(CultureInfo.InvariantCulture) };
                        break;
                    case TypeClass.LReal:
                        // G17 and G9 print double and float with enough digits to parse back to
                        // the same values, and the invariant culture keeps '.' as the decimal
                        // separator.
                        result = new[] { double.MinValue.ToString("G17", CultureInfo.InvariantCulture), double.MaxValue.ToString("G17", CultureInfo.InvariantCulture) };
                        break;
                    case TypeClass.LWord:
                    case TypeClass.ULInt:
                        result = new[] { ulong.MinValue.ToString(), ulong.MaxValue.ToString() };
                        break;
                    case TypeClass.Real:
                        result = new[] { float.MinValue.ToString("G9", CultureInfo.InvariantCulture), float.MaxValue.ToString("G9", CultureInfo.InvariantCulture) };
                        break;
                    case TypeClass.SInt:
                        result = new[] { sbyte.MinValue.ToString(CultureInfo.InvariantCulture), sbyte.MaxValue.ToString(CultureInfo.InvariantCulture) };
                        break;
                    case TypeClass.Word:
                    case TypeClass.UInt:
                        result = new[] { ushort.MinValue.ToString(CultureInfo.InvariantCulture), ushort.MaxValue.ToString(CultureInfo.InvariantCulture) };
                        break;
                }
            }

            return result;
        }

        #endregion IParameterProvider Methods

        #region Extra API

        /// <summary>
        /// Returns the element's Description; a null description gives Undefined, while an empty
        /// string still counts as Ok.
        /// </summary>
        public virtual ConfigurableComponentStatus GetDescription(out string description)
        {
            description = null;

            if (ParameterId == -1) { return ConfigurableComponentStatus.NotFound; }

            IDeviceObject devicePrj = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
            if (devicePrj == null)
            {
                return ConfigurableComponentStatus.Error;
            }

            IDataElement paramElement = GetDataElement(devicePrj);

            if (paramElement == null) {
                return ConfigurableComponentStatus.InvalidArguments;
            }

            if (paramElement.Description != null) {
                description = paramElement.Description;
                return ConfigurableComponentStatus.Ok;
            }

            return ConfigurableComponentStatus.Undefined;
        }

        /// <summary>
        /// Same status rules as GetDescription, applied to VisibleName.
        /// </summary>
        public virtual ConfigurableComponentStatus GetVisibleName(out string visibleName)
        {
            visibleName = null;

            if (ParameterId == -1) { return ConfigurableComponentStatus.NotFound; }

            IDeviceObject devicePrj = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
            if (devicePrj == null)
            {
                return ConfigurableComponentStatus.Error;
            }

            IDataElement paramElement = GetDataElement(devicePrj);
            if (paramElement == null) {
                return ConfigurableComponentStatus.InvalidArguments;
            }

            if (paramElement.VisibleName != null){
                visibleName = paramElement.VisibleName;
                return ConfigurableComponentStatus.Ok;
            }

            return ConfigurableComponentStatus.Undefined;
        }

        /// <summary>
        /// True when the provider returns the device object for reading; it does not check that the
        /// parameter exists.
        /// </summary>
        public virtual bool IsDeviceObjectPresent
        {
            get {
                var device = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
                return device != null;
            }
        }

        /// <summary>
        /// Returns the resolved element only if it is an enumeration element; a missing device, an
        /// unresolved parameter or path, or another element type all give null.
        /// </summary>
        public virtual IEnumerationDataElement GetParamEnumDataElement()
        {
            IDeviceObject devicePrj = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
            if (devicePrj == null) {
                return null;
            }

            var element = GetDataElement(devicePrj);
            if (element != null) {
                return element as IEnumerationDataElement;
            }

            return null;
        }

        /// <summary>
        /// Null when there is no enumeration element or it has no values; otherwise the values that
        /// are IEnumerationValue, in their original order.
        /// </summary>
        public virtual IEnumerationValue[] GetParameterEnumArray()
        {
            var e = GetParamEnumDataElement();
            return e?.EnumerationValues?.OfType<IEnumerationValue>().ToArray();
        }

        /// <summary>
        /// Checks the device's own parameter set for any id, independent of ParameterId and
        /// ConfigItemPath; a missing device or parameter set gives false.
        /// </summary>
        public virtual bool ContainsParameter(long id)
        {
            IDeviceObject devicePrj = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
            if (devicePrj == null || devicePrj.DeviceParameterSet == null) {
                return false;
            }
            return devicePrj.DeviceParameterSet.Contains(id);
        }

        /// <summary>
        /// Creates or replaces parameter lId in the device's parameter set: an existing parameter
        /// with that id is removed first, so a duplicate id does not make the add fail. Name and
        /// description go in as new string table entries. The object is held for modification and
        /// released with true after success, or with false before an error is rethrown.
        /// </summary>
        public virtual IParameter AddParameter(long lId, string name, string description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string strType)
        {
            IParameterSet2 devicePrjParamSet = DeviceObjectProvider.GetDeviceObjectToModify(DeviceObjectIdentifier).DeviceParameterSet as IParameterSet2;
            var st = devicePrjParamSet.StringTable;
            var strName = st.CreateStringRef("", "", name);
            var strDescription = st.CreateStringRef("", "", description);

            IParameter param = null;
            try {
                if (devicePrjParamSet.Contains(lId)) {
                    devicePrjParamSet.RemoveParameter(lId);
                }
                // The final null adds the parameter without a section.
                param = devicePrjParamSet.AddParameter(lId, strName, strDescription, onlineAccess, offlineAccess, channelType, strType, null);
            }
            catch {
                DeviceObjectProvider.ReleaseAll(false);
                throw;
            }

            DeviceObjectProvider.ReleaseAll(true);

            return param;
        }



        #endregion Extra API
    }
}
