/*
 * Points the base parameter logic at a parameter inside one connector of the device, chosen by
 * ConnectorId, instead of at the device's own parameter set. It overrides the element lookup to
 * search the device's connectors for a matching id and read that connector's host parameter set,
 * so inherited reads and writes act on connector parameters. ConnectorId -1 short-circuits to
 * NotFound like ParameterId -1. When the provider is a connector editor provider, connectors come
 * from the editor; otherwise they are searched in the device object fetched by identifier. It can
 * also add parameters to a connector, optionally inside a named section.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public class ConnectorParameterProvider : BaseParameterProvider, IConnectorParameterProvider
    {
        public Int32 ConnectorId { get; private set; }
        public IConnectorEditorObjectProvider ConnectorEditorObjectProvider { get; private set; }

        public ConnectorParameterProvider(IDeviceObjectProvider deviceObjectProvider, string deviceObjectIdentifier,
            Int32 connectorId, long parameterId, string configItemPath = null)
            : base(deviceObjectProvider, deviceObjectIdentifier, parameterId, configItemPath)
        {
            // Null unless the given provider also implements IConnectorEditorObjectProvider;
            // GetConnector uses this to choose where connectors come from.
            ConnectorEditorObjectProvider = deviceObjectProvider as IConnectorEditorObjectProvider;
            ConnectorId = connectorId;
        }

        /// <summary>
        /// Unlike the base version it throws on a null device object. Returns null when no
        /// connector has ConnectorId, which the inherited status methods turn into
        /// InvalidArguments.
        /// </summary>
        protected override IDataElement GetDataElementFromParameter(IDeviceObject deviceObject, bool bModify)
        {
            if (deviceObject == null) { throw new ArgumentNullException("deviceObject"); }

            IConnector con = null;
            foreach (IConnector c in deviceObject.Connectors) {
                if (c.ConnectorId.Equals(ConnectorId)) {
                    con = c;
                    break;
                }
            }
            if (con == null) {
                return null;
            }

            return con.HostParameterSet.GetParameter(ParameterId);
        }

        /// <summary>
        /// These overrides add the ConnectorId -1 guard and otherwise defer to the base;
        /// GetAccessRight is not overridden, so it relies only on the base ParameterId check.
        /// </summary>
        public override ConfigurableComponentStatus SetValue(string value)
        {
            if (ConnectorId == -1){ return ConfigurableComponentStatus.NotFound; }

            return base.SetValue(value);
        }

        public override ConfigurableComponentStatus GetValue(out string value)
        {
            value = string.Empty;
            if (ConnectorId == -1){ return ConfigurableComponentStatus.NotFound; }

            return base.GetValue(out value);
        }

        public override ConfigurableComponentStatus GetRange(out string[] range)
        {
            range = null;
            if (ConnectorId == -1){ return ConfigurableComponentStatus.NotFound; }

            return base.GetRange(out range);
        }

        public override ConfigurableComponentStatus GetDescription(out string description)
        {
            description = null;
            if (ConnectorId == -1){ return ConfigurableComponentStatus.NotFound; }

            return base.GetDescription(out description);
        }

        public override ConfigurableComponentStatus GetVisibleName(out string visibleName)
        {
            visibleName = null;
            if (ConnectorId == -1){ return ConfigurableComponentStatus.NotFound; }

            return base.GetVisibleName(out visibleName);
        }

        public override ConfigurableComponentStatus SetAccessRight(Boolean bOnline, AccessRight access)
        {
            if (ConnectorId == -1){ return ConfigurableComponentStatus.NotFound; }

            return base.SetAccessRight(bOnline, access);
        }

        /// <summary>
        /// Adds or replaces parameter lId on the given connector, optionally inside section
        /// strSectionName, which is created as a top-level section when missing. Most failures
        /// surface as a null return: a connector or host set that cannot be used, a section that
        /// cannot be found or created, or an error while adding. No ReleaseAll is made here.
        /// </summary>
        public virtual IParameter AddConnectorParameter(int connectorId, long lId, string name, string description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string strType, string strSectionName)
        {
            IConnector conn = GetConnector(connectorId, true);

            IParameter parameter = null;
            IParameterSet2 dConnParamSet = null;
            IStringTable st = null;
            try {
                // A null connector or a host set that is not IParameterSet2 throws here; the empty
                // catch turns that into the null check below.
                dConnParamSet = (IParameterSet2)conn.HostParameterSet;
                st = dConnParamSet.StringTable;
            }
            catch { }

            if (dConnParamSet == null) {
                return parameter;
            }

            IParameterSection2 section = null;

            if (!string.IsNullOrEmpty(strSectionName)) {
                // Passing null as the parent searches and creates among top-level sections only.
                section = GetOrCreateSection(dConnParamSet, null, strSectionName);

                if (section == null) {
                    return parameter;
                }
            }

            var strName = st.CreateStringRef("", "", name);
            var strDescription = st.CreateStringRef("", "", description);
            try {
                // Removing an existing id first makes the call replace rather than fail on a
                // duplicate.
                if (dConnParamSet.Contains(lId)) {
                    dConnParamSet.RemoveParameter(lId);
                }
                parameter = dConnParamSet.AddParameter(lId, strName, strDescription, onlineAccess, offlineAccess,
                    ChannelType.None, strType, section);
            }
            catch { }

            return parameter;
        }

        /// <summary>
        /// Same add-or-replace without a section and with the caller's channel type. A parameter
        /// typed std:INT, compared ignoring case, gets the initial value "0". Errors while adding
        /// are swallowed and give null, but a missing connector or a host set that is not
        /// IParameterSet2 throws before the try.
        /// </summary>
        public virtual IParameter AddConnectorParameter(int connectorId, long lId, string name, string description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string strType)
        {
            var conn = GetConnector(connectorId, true);
            var dConnParamSet = conn.HostParameterSet as IParameterSet2;
            IStringTable st = dConnParamSet.StringTable;
            var strName = st.CreateStringRef("", "", name);
            var strDescription = st.CreateStringRef("", "", description);

            IParameter param = null;
            try {
                if (dConnParamSet.Contains(lId)) {
                    dConnParamSet.RemoveParameter(lId);
                }
                param = dConnParamSet.AddParameter(lId, strName, strDescription, onlineAccess, offlineAccess, channelType, strType, null);

                if (string.Equals(strType, "std:INT", StringComparison.CurrentCultureIgnoreCase)) {
                    param.Value = "0";
                }
            }
            catch { }

            return param;
        }

        /// <summary>
        /// Looks for id in the host parameter set of connector ConnectorId instead of the device's
        /// own set; false when the device or the connector is missing.
        /// </summary>
        public override bool ContainsParameter(long id)
        {
            IDeviceObject devicePrj = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, false);
            if (devicePrj == null) {
                return false;
            }

            IConnector con = null;
            foreach (IConnector c in devicePrj.Connectors) {
                if (c.ConnectorId.Equals(ConnectorId)) {
                    con = c;
                    break;
                }
            }

            if (con == null) {
                return false;
            }

            if (con.HostParameterSet.Contains(id)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the parameter straight from the editor's connector and ignores ConfigItemPath, so
        /// it needs ConnectorEditorObjectProvider to be set.
        /// </summary>
        public override IEnumerationDataElement GetParamEnumDataElement()
        {
            var conn = ConnectorEditorObjectProvider.GetConnector(ConnectorId, false);
            if (conn != null) {
                var param = conn.HostParameterSet.GetParameter(ParameterId);
                if (param != null) {
                    return param as IEnumerationDataElement;
                }
            }
            return null;
        }

        public override IEnumerationValue[] GetParameterEnumArray()
        {
            var e = GetParamEnumDataElement();
            return e?.EnumerationValues?.OfType<IEnumerationValue>().ToArray();
        }

        /// <summary>
        /// Editor-backed providers resolve the connector themselves; otherwise the connector is
        /// searched by id in the device object, fetched for modify or, with refresh true, for read.
        /// Null when no connector matches.
        /// </summary>
        protected IConnector GetConnector(int connectorId, bool bModify)
        {
            IConnector conn = null;
            if (ConnectorEditorObjectProvider == null) {
                IConnectorCollection dConnCollection = null;
                if (bModify) {
                    dConnCollection = DeviceObjectProvider.GetDeviceObjectToModify(DeviceObjectIdentifier).Connectors;
                }
                else {
                    dConnCollection = DeviceObjectProvider.GetDeviceObjectToRead(DeviceObjectIdentifier, true).Connectors;
                }

                foreach (IConnector c in dConnCollection) {
                    if (c.ConnectorId.Equals(connectorId)) {
                        conn = c;
                        break;
                    }
                }
            }
            else {
                conn = ConnectorEditorObjectProvider.GetConnector(connectorId, bModify);
            }

            return conn;
        }

        /// <summary>
        /// Finds a section by name among the set's top-level sections, or among the children of
        /// subsection when one is given, and adds it there with an empty description when absent.
        /// Null when it is not found and the set has no string table.
        /// </summary>
        private IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)
        {
            IParameterSection2[] parameterSections;
            if (subsection == null) {
                parameterSections = param.GetTopLevelSections();
            }
            else {
                parameterSections = subsection.SubSections;
            }

            IParameterSection2 section = FindSection(parameterSections, stName);
            if (section == null && param.StringTable != null) {
                IStringTable tb = param.StringTable;

                if (subsection == null) {
                    section = param.AddParameterSection(tb.CreateStringRef("", "", stName), tb.CreateStringRef("", "", ""), -1);
                }
                else {
                    section = subsection.AddSubSection(tb.CreateStringRef("", "", stName), tb.CreateStringRef("", "", ""), -1);
                }
            }

            return section;
        }

        /// <summary>
        /// Returns the first section whose Name equals stName, or null.
        /// </summary>
        private IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
        {
            foreach (var s in sections) {
                if (s.Name == stName) {
                    return s;
                }
            }
            return null;
        }
    }
}
