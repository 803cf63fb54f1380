/*
 * Builds and caches property definitions for device binding instances. It resolves a property name
 * to the data element it is bound to on the device. Resolution goes from the PropertyBinding that
 * the device adapter gives for the name, through the device match, to the connector and finally
 * the ParameterBind's data element. A PropertyDescription comes out null whenever any step finds
 * nothing. Definitions are cached per MetaObject and then per property name, so repeated lookups
 * reuse the first result, including a result whose description is null.
 */
using System.Collections.Generic;
using System.Reflection;
using CodeBase.Extensions;
using CodeBase.Settings;
using NetExtensions;
using PELTELOR.ElreVia.Core.Objects;
using IDeviceDescription = PELTELOR.ElreVia.DeviceObject.IDeviceDescription;
using IConnector = PELTELOR.ElreVia.DeviceObject.IConnector;
using IDataElement = PELTELOR.ElreVia.DeviceObject.IDataElement;
using IConnectorCollection = PELTELOR.ElreVia.DeviceObject.IConnectorCollection;

namespace CodeBase.DeviceBinding.Properties
{
    internal class PropertyDefinitions
    {
        /// <summary>
        /// Definitions are held per meta object, then per property name.
        /// </summary>
        private readonly Dictionary<IMetaObject, Dictionary<string, PropertyDefinition>>
            propertyDefinitionsByMeta;
        private readonly DeviceAdapter deviceAdapter;

        public PropertyDefinitions(
            DeviceAdapter deviceAdapter)
        {
            deviceAdapter.RequireArgNotNull("deviceAdapter");

            this.propertyDefinitionsByMeta = new Dictionary<IMetaObject, Dictionary<string, PropertyDefinition>>();
            this.deviceAdapter = deviceAdapter;
        }

        /// <summary>
        /// This finds the connector among the device description's connectors, then continues with
        /// the connector overload.
        /// </summary>
        internal static PropertyDescription CreatePropertyDescription(
            PropertyBinding propertyBind,
            IDeviceMatch deviceMatch,
            IDeviceDescription devDesc)
        {
            IConnectorCollection connectors = devDesc.Connectors;
            PropertyDescription ret = CreatePropertyDescription(propertyBind, deviceMatch, connectors);
            return ret;
        }

        internal static PropertyDescription CreatePropertyDescription(
            PropertyBinding propertyBind,
            IDeviceMatch deviceMatch,
            IConnectorCollection connectors)
        {
            // The device match picks which connector the binding refers to. That connector and the
            // binding decide the data element.
            IConnector connector = deviceMatch.FindConnector(connectors);
            return CreatePropertyDescription(propertyBind, connector);
        }

        internal static PropertyDescription CreatePropertyDescription(
            PropertyBinding propertyBind,
            IConnector connector)
        {
            var paramBind = propertyBind.ParameterBind;
            // A property with no parameter binding has no data element, so it has no description.
            if (paramBind == null)
            {
                return null;
            }

            // The description exists only when the parameter binding finds a data element on this
            // connector.
            IDataElement dataElem = paramBind.GetDataElement(connector);

            PropertyDescription ret;
            if (dataElem == null)
                ret = null;
            else
            {
                // This may be null when the property carries no PropertyDescriptionAttribute.
                // Inherited attributes are included in the search.
                PropertyDescriptionAttribute customAttribute =
                    propertyBind.PropertyInfo.GetCustomAttribute<PropertyDescriptionAttribute>(true);
                ret = new PropertyDescription(propertyBind.PropertyInfo.Name, dataElem, propertyBind, customAttribute);
            }

            return ret;
        }

        internal PropertyDefinition GetPropertyDefinition(
            IDeviceBinding deviceBinding,
            string propertyName)
        {
            IMetaObject key = deviceBinding.MetaObject;
            // The first level groups definitions by the binding's MetaObject, so instances sharing
            // a meta object share cached definitions.
            Dictionary<string, PropertyDefinition> propDefs = this.propertyDefinitionsByMeta.GetValueOrNew(key);
            // CreatePropertyDefinition is passed as the factory for a property name not yet
            // present under this meta object.
            PropertyDefinition ret = propDefs.GetValueOrCreate(propertyName, () => CreatePropertyDefinition(deviceBinding, propertyName));
            return ret;
        }

        private PropertyBinding GetPropertyBinding(
            IDeviceBinding deviceBinding,
            string propertyName)
        {
            return this.deviceAdapter.GetPropertyBinding(deviceBinding, propertyName);
        }

        private PropertyDefinition CreatePropertyDefinition(
            IDeviceBinding deviceBinding,
            string propertyName)
        {
            PropertyDescription propAttr = CreatePropertyDescription(deviceBinding, propertyName);
            // A definition is created even when the description is null, so a missing binding or
            // data element is also cached.
            return new PropertyDefinition(propertyName, propAttr);
        }

        private PropertyDescription CreatePropertyDescription(
            IDeviceBinding deviceBinding,
            string propertyName)
        {
            System.Type deviceBindingType = deviceBinding.GetType();
            PropertyBinding propertyBind = GetPropertyBinding(deviceBinding, propertyName);
            // This is null when the adapter returns no binding for the name.
            if (propertyBind == null)
            {
                return null;
            }

            // The device match is looked up by the binding's runtime type, while the connector
            // comes from the instance's MetaObject.
            IDeviceMatch deviceMatch = this.deviceAdapter.GetDeviceMatch(deviceBindingType);
            IConnector connector = deviceMatch.FindConnector(deviceBinding.MetaObject);

            PropertyDescription ret = CreatePropertyDescription(propertyBind, connector);
            return ret;
        }
    }
}
