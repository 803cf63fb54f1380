using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// ConnectorParameterProvider class that helps to access the Connector parameter.
    /// </summary>
    public class ConnectorParameterProvider : BaseParameterProvider, IConnectorParameterProvider
    {
        /// <summary>
        /// Gets the connector id.
        /// </summary>
        /// <value>connector id.</value>
        public int ConnectorId { get; private set; }

        public IConnectorEditorObjectProvider ConnectorEditorObjectProvider { get; private set; }

        /// <summary>
        /// Initializes a new instance of the ConnectorParameterProvider class.
        /// </summary>
        /// <param name="deviceObjectProvider">Device Object Provider object.</param>
        /// <param name="deviceObjectIdentifier">Device object identifier string.</param>
        /// <param name="connectorId">The connector id.</param>
        /// <param name="parameterId">parameter id.</param>
        /// <param name="configItemPath">config item path string.</param>
        public ConnectorParameterProvider(
            IDeviceObjectProvider deviceObjectProvider,
            string deviceObjectIdentifier,
            int connectorId,
            long parameterId,
            string configItemPath)
            : base(deviceObjectProvider, deviceObjectIdentifier, parameterId, configItemPath)
        {
            // Null when the device provider does not also implement
            // IConnectorEditorObjectProvider; GetConnector then falls back to walking the device's
            // connectors.
            this.ConnectorEditorObjectProvider = deviceObjectProvider as IConnectorEditorObjectProvider;
            this.ConnectorId = connectorId;
        }

        /// <summary>
        /// Gets the IDataElement from parameter Id on the device.
        /// </summary>
        /// <param name="deviceObject">Device object.</param>
        /// <returns>Parameter on the device object as per the parameter identifier.</returns>
        protected override IDataElement GetDataElementFromParameter(IDeviceObject deviceObject, bool bModify)
        {
            // Unlike the base, a missing device throws here; callers that already checked for null
            // never reach it.
            if (deviceObject == null)
            {
                throw new ArgumentNullException("deviceObject");
            }

            //Retrieve the high level parameter on the device
            IConnector connector = null;
            // The first connector whose id matches is used; a device with no matching connector
            // gives null and the caller reports OperationFailed.
            foreach (IConnector connectorObj in deviceObject.Connectors)
            {
                if (connectorObj.ConnectorId.Equals(this.ConnectorId))
                {
                    connector = connectorObj;
                    break;
                }
            }
            if (connector == null)
            {
                return null;
            }

            // Connector parameters are looked up in the connector's host parameter set, not the
            // device parameter set.
            return connector.HostParameterSet.GetParameter(this.ParameterId);
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">string value.</param>
        /// <returns>status</returns>
        public override ConfigurableComponentStatus SetValue(string value)
        {
            // A connector id of -1 marks a provider with no connector and short-circuits before
            // the parameter id check in the base.
            if (ConnectorId == -1)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotApplicable;
            }
            return base.SetValue(value);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="value">string value.</param>
        /// <returns>status</returns>
        public override ConfigurableComponentStatus GetValue(out string value)
        {
            value = string.Empty;
            if (ConnectorId == -1)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotApplicable;
            }
            return base.GetValue(out value);
        }

        /// <summary>
        /// Get the parameter range.
        /// </summary>
        /// <param name="range">method output parameter that returns the value</param>
        /// <returns>status value</returns>
        public override ConfigurableComponentStatus GetRange(out string[] range)
        {
            range = null;
            if (ConnectorId == -1)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotApplicable;
            }
            return base.GetRange(out range);
        }

        /// <summary>
        /// Get the parameter description
        /// </summary>
        /// <param name="description">method output parameter that returns the value</param>
        /// <returns>status value</returns>
        public override ConfigurableComponentStatus GetDescription(out string description)
        {
            description = null;
            if (ConnectorId == -1)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotApplicable;
            }

            return base.GetDescription(out description);
        }

        /// <summary>
        /// Get the parameter visible name
        /// </summary>
        /// <param name="visibleName">method output parameter that returns the value</param>
        /// <returns>status value</returns>
        public override ConfigurableComponentStatus GetVisibleName(out string visibleName)
        {
            visibleName = null;

            if (ConnectorId == -1)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotApplicable;
            }

            return base.GetVisibleName(out visibleName);
        }

        /// <summary>
        /// Sets the access right of the parameter.
        /// </summary>
        /// <param name="bOnline">true to set the online access right, false to set the offline access right</param>
        /// <param name="access">The access right.</param>
        /// <returns>status</returns>
        public override ConfigurableComponentStatus SetAccessRight(bool bOnline, AccessRight access)
        {
            if (ConnectorId == -1)
            {
                return ConfigurableComponentStatus.ConfigurableComponentStatusNotApplicable;
            }
            return base.SetAccessRight(bOnline, access);
        }

        /// <summary>
        /// Add the specified parameter to the device.
        /// </summary>
        /// <param name="connectorId">Connector Id.</param>
        /// <param name="lId">Parameter Id.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="description">Parameter description.</param>
        /// <param name="onlineAccess">Parameter online authorization.</param>
        /// <param name="offlineAccess">Parameter offline authorization.</param>
        /// <param name="channelType">Parameter channel type.</param>
        /// <param name="strType">Parameter type.</param>
        /// <param name="strSectionName">Section name.</param>
        /// <returns>IParameter.</returns>
        public virtual IParameter AddConnectorParameter(int connectorId, long lId, string name, string description,
            AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string strType, string strSectionName)
        {
            // Opens the connector for modification, but nothing in this method ever calls
            // ReleaseAll.
            IConnector connector = this.GetConnector(connectorId, true);

            IParameter param = null;
            IParameterSet2 set = null;
            IStringTable table = null;
            try
            {
                // A failed cast or missing string table is swallowed, leaving set or table null;
                // only a null set is caught afterwards.
                set = (IParameterSet2)connector.HostParameterSet;

                table = set.StringTable;
            }
            catch
            {
            }

            if (set == null)
            {
                return param;
            }

            IParameterSection2 section = null;
            if (!string.IsNullOrEmpty(strSectionName))
            {
                // Sections are matched by exact name among the top-level sections and created if
                // absent; null means the section could not be found or made.
                section = this.GetOrCreateSection(set, null, strSectionName);
                if (section == null)
                {
                    return param;
                }
            }

            IStringRef pName = table.CreateStringRef("", "", name);
            IStringRef pDesc = table.CreateStringRef("", "", description);

            try
            {
                //delete parameter if it already exist
                if (set.Contains(lId))
                {
                    set.RemoveParameter(lId);
                }

                //add parameter
                param = set.AddParameter(lId, pName, pDesc, onlineAccess, offlineAccess,
                    channelType, strType, section);
            }
            catch
            {
            }

            return param;
        }

        /// <summary>
        /// Add the specified parameter to the device.
        /// </summary>
        /// <param name="connectorId">Connector Id.</param>
        /// <param name="lId">Parameter Id.</param>
        /// <param name="name">Parameter name.</param>
        /// <param name="description">Parameter description.</param>
        /// <param name="onlineAccess">Parameter online authorization.</param>
        /// <param name="offlineAccess">Parameter offline authorization.</param>
        /// <param name="channelType">Parameter channel type.</param>
        /// <param name="strType">Parameter type.</param>
        /// <returns>IParameter.</returns>
        public virtual IParameter AddConnectorParameter(int connectorId, long lId, string name, string description,
            AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string strType)
        {
            IConnector connector = this.GetConnector(connectorId, true);

            IParameterSet2 param = connector.HostParameterSet as IParameterSet2;
            IStringTable table = param.StringTable;
            IStringRef pName = table.CreateStringRef("", "", name);
            IStringRef pDesc = table.CreateStringRef("", "", description);

            IParameter parameter = null;
            try
            {
                //delete parameter if it already exist
                if(param.Contains(lId))
                {
                    param.RemoveParameter(lId);
                }

                //add parameter
                parameter = param.AddParameter(lId, pName, pDesc, onlineAccess, offlineAccess,
                                    channelType, strType, null);
                // A newly added std:INT parameter is given "0" so it starts with a defined value;
                // the type name match ignores case.
                if (String.Equals(strType, "std:INT", StringComparison.CurrentCultureIgnoreCase))
                {
                    parameter.Value = "0";
                }
            }
            catch
            {
            }
            return parameter;
        }

        /// <summary>
        /// Exists the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>
        /// <c>true</c> if the parameter is available, <c>false</c>
        /// otherwise.
        /// </returns>
        public override bool ContainsParameter(long id)
        {
            //Check the param id exist or not
            IDeviceObject deviceObject = this.DeviceObjectProvider.GetDeviceObjectToRead(
                this.DeviceObjectIdentifier, false);
            if (deviceObject == null)
            {
                return false;
            }
            IConnector connector = null;
            foreach (IConnector connectorObj in deviceObject.Connectors)
            {
                if (connectorObj.ConnectorId.Equals(this.ConnectorId))
                {
                    connector = connectorObj;
                    break;
                }
            }
            if (connector == null)
            {
                return false;
            }

            if (connector.HostParameterSet.Contains(id))
            {
                return true;
            }

            return false;
        }
        public override IEnumerationDataElement GetParamEnumDataElement()
        {
            // Uses GetConnector, which falls back to the device when the provider is not a
            // connector editor provider.
            IConnector connector = this.GetConnector(this.ConnectorId, false);
            if (connector != null)
            {
                IParameter param = connector.HostParameterSet.GetParameter(this.ParameterId);
                if (param != null)
                {
                    return param as IEnumerationDataElement;
                }
            }
            return null;
        }

        public override IEnumerationValue[] GetParameterEnumArray()
        {
            IEnumerationDataElement dataElement = this.GetParamEnumDataElement();
            return dataElement == null ? null : dataElement.EnumerationValues?.OfType<IEnumerationValue>().ToArray();
        }

        /// <summary>
        /// Prefers the connector editor provider when there is one; otherwise walks the device's
        /// connectors, opened for modification or for reading as bModify requests, and returns null
        /// when none matches.
        /// </summary>
        protected IConnector GetConnector(int connectorId, bool bModify)
        {
            IConnector connector = null;
            if (this.ConnectorEditorObjectProvider == null)
            {
                IConnectorCollection connectors = null;
                if (bModify)
                {
                    connectors = DeviceObjectProvider.GetDeviceObjectToModify(DeviceObjectIdentifier).Connectors;
                }
                else
                {
                    connectors = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, true).Connectors;
                }

                // get connector by id
                foreach (IConnector conn in connectors)
                {
                    if (conn.ConnectorId.Equals(connectorId))
                    {
                        connector = conn;
                        break;
                    }
                }
            }
            else
            {
                connector = this.ConnectorEditorObjectProvider.GetConnector(connectorId, bModify);
            }

            return connector;
        }

        /// <summary>
        /// Looks up a section among the top-level sections when subsection is null, else among its
        /// sub sections, and adds it with an empty description when absent; a missing string table
        /// prevents creation and gives null.
        /// </summary>
        private IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)
        {
            IParameterSection2[] tlsections;
            if (subsection == null)
            {
                tlsections = param.GetTopLevelSections();
            }
            else
            {
                tlsections = subsection.SubSections;
            }
            IParameterSection2 psection = this.FindSection(tlsections, stName);
            if ((psection == null) && (param.StringTable != null))
            {
                IStringTable stringTable = param.StringTable;
                if (subsection == null)
                {
                    psection = param.AddParameterSection(stringTable.CreateStringRef("", "", stName),
                        stringTable.CreateStringRef("", "", ""), -1);
                }
                else
                {
                    psection = subsection.AddSubSection(stringTable.CreateStringRef("", "", stName),
                        stringTable.CreateStringRef("", "", ""), -1);
                }
            }

            return psection;
        }

        private IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
        {
            foreach (IParameterSection2 psection in sections)
            {
                // Names are compared by reference equality of the declared types only if Name is
                // not a string; with string names this is an exact, case-sensitive match.
                if (psection.Name == stName)
                {
                    return psection;
                }
            }
            return null;
        }
    }
}
