/*
 * Stores a scanned EtherCAT device's alias settings as parameters in its connector's host
 * parameter set, and looks up a device's master object and slave address. SaveAliasInformation
 * chooses its work by the column name of the scan input. The alias-address column makes sure a
 * StationAlias parameter exists. The enable-alias column compares the requested flag with the mode
 * already stored and, only when they differ, rewrites the identification mode, ADO and
 * expert-settings parameters. Parameters are created on first use in the top-level "General"
 * section, which GetOrCreateSection adds when absent. GetEtherCATSlaveAddress first finds the
 * master by walking up parent nodes, then asks the device-object helper for the address.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using System;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common
{
    public static class ECATParameterHelper
    {
        /// <summary>
        /// 根据参数集的对应section名称匹配对应的section
        /// </summary>
        /// <param name="sections">参数集的集合</param>
        /// <param name="stName">需要匹配的section名称</param>
        /// <returns>section</returns>
        private static IParameterSection2 FindSection(IParameterSection2[] sections, String stName)
        {
            foreach (IParameterSection2 section in sections)
            {
                if (section.Name == stName)
                {
                    return section;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks for stName among the top-level sections when subsection is null, otherwise among
        /// subsection's children, and adds it at that level if it is missing. Creating a section
        /// needs a string table: without one, a missing section comes back as null, and the callers
        /// treat that as a reason to stop. A new section gets stName as its text, an empty second
        /// string ref and -1 as its last argument.
        /// </summary>
        private static IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, String stName)
        {
            IParameterSection2[] lstSection = null;
            if (subsection == null)
            {
                lstSection = param.GetTopLevelSections();
            }
            else
            {
                lstSection = subsection.SubSections;
            }
            IParameterSection2 section = FindSection(lstSection, stName);
            if ((section == null) && param.StringTable != null)
            {
                IStringTable stringTable = param.StringTable;
                if (subsection == null)
                {
                    section = param.AddParameterSection(stringTable.CreateStringRef("", "", stName), stringTable.CreateStringRef("", "", ""), -1);
                }
                else
                {
                    section = subsection.AddSubSection(stringTable.CreateStringRef("", "", stName), stringTable.CreateStringRef("", "", ""), -1);
                }
            }
            return section;
        }

        /// <summary>
        /// Adds parameter 1074855938 ("StationAlias", std:WORD, read/write) to the General section
        /// only when the host set lacks it. An existing parameter and its value are left untouched,
        /// and no value is set here. A missing parameter set, string table or section ends the call
        /// silently.
        /// </summary>
        private static void UpdateStationAlias(IConnector connector)
        {
            IParameterSet2 hostParaSet = (IParameterSet2)connector.HostParameterSet;
            if (hostParaSet == null)
            {
                return;
            }
            IStringTable hostStringTable = hostParaSet.StringTable;
            if (hostStringTable == null)
            {
                return;
            }
            IParameterSection2 section = GetOrCreateSection(hostParaSet, null, "General");
            if (section == null)
            {
                return;
            }

            if (!connector.HostParameterSet.Contains(1074855938L))
            {
                IStringRef stringRef = hostStringTable.CreateStringRef("", "", "");
                IStringRef nameStringRef = hostStringTable.CreateStringRef("", "", "StationAlias");
                hostParaSet.AddParameter(1074855938L,
                                                nameStringRef,
                                                stringRef,
                                                AccessRight.Read | AccessRight.Write,
                                                AccessRight.Read | AccessRight.Write,
                                                ChannelType.None,
                                                "std:WORD",
                                                section
                                               );
            }
        }

        /// <summary>
        /// Makes sure parameter 1074855941 ("DeviceIdenticationADO", std:UINT) exists in General,
        /// then writes its value as a decimal string: "18" when enableAlias is true, "0" when it is
        /// false. An existing parameter is reused rather than added again, so repeated calls only
        /// overwrite the value.
        /// </summary>
        private static void UpdateIdentificationADO(IConnector connector, bool enableAlias)
        {
            IParameterSet2 hostParaSet = (IParameterSet2)connector.HostParameterSet;
            if (hostParaSet == null)
            {
                return;
            }
            IStringTable hostStringTable = hostParaSet.StringTable;
            if (hostStringTable == null)
            {
                return;
            }
            IParameterSection2 section = GetOrCreateSection(hostParaSet, null, "General");
            if (section == null)
            {
                return;
            }
            IParameter parameter;
            if (connector.HostParameterSet.Contains(1074855941L))
            {
                parameter = connector.HostParameterSet.GetParameter(1074855941L);
            }
            else
            {
                IStringRef stringRef = hostStringTable.CreateStringRef("", "", "");
                IStringRef nameStringRef = hostStringTable.CreateStringRef("", "", "DeviceIdenticationADO");
                parameter = hostParaSet.AddParameter(
                                                1074855941L,
                                                nameStringRef,
                                                stringRef,
                                                AccessRight.Read | AccessRight.Write,
                                                AccessRight.Read | AccessRight.Write,
                                                ChannelType.None,
                                                "std:UINT",
                                                section
                                                );
            }
            if (parameter != null)
            {
                parameter.Value = enableAlias ? 18.ToString() : 0.ToString();
            }
        }

        /// <summary>
        /// Follows the same pattern for parameter 1074855942 ("DeviceIdenticationMode", std:USINT),
        /// writing "1" or "0". EnableAliasByParameterSet reads this parameter back, so its value
        /// decides whether the next toggle counts as a change.
        /// </summary>
        private static void UpdateIdentificationMode(IConnector connector, bool enableAlias)
        {
            IParameterSet2 hostParaSet = (IParameterSet2)connector.HostParameterSet;
            if (hostParaSet == null)
            {
                return;
            }
            IStringTable hostStringTable = hostParaSet.StringTable;
            if (hostStringTable == null)
            {
                return;
            }
            IParameterSection2 section = GetOrCreateSection(hostParaSet, null, "General");
            if (section == null)
            {
                return;
            }

            IParameter parameter;
            if (connector.HostParameterSet.Contains(1074855942L))
            {
                parameter = connector.HostParameterSet.GetParameter(1074855942L);
            }
            else
            {
                IStringRef stringRef = hostStringTable.CreateStringRef("", "", "");
                IStringRef nameStringRef = hostStringTable.CreateStringRef("", "", "DeviceIdenticationMode");
                parameter = hostParaSet.AddParameter(
                                                    1074855942L,
                                                    nameStringRef,
                                                    stringRef,
                                                    AccessRight.Read | AccessRight.Write,
                                                    AccessRight.Read | AccessRight.Write,
                                                    ChannelType.None,
                                                    "std:USINT",
                                                    section
                                                    );
            }

            if (parameter != null)
            {
                parameter.Value = enableAlias ? 1.ToString() : 0.ToString();
            }
        }

        /// <summary>
        /// Acts only when enabling: a false flag returns at once and leaves parameter 805306368 as
        /// it was. Unlike the methods above, this one adds the parameter by name through the plain
        /// host set, with no section, no string refs and no access rights. It then sets the value
        /// to "True" via bool.ToString.
        /// </summary>
        private static void UpdateExpertSettings(IConnector connector, bool enableAlias)
        {
            if (!enableAlias) return;
            IParameter parameter;
            if (connector.HostParameterSet.Contains(805306368L))
            {
                parameter = connector.HostParameterSet.GetParameter(805306368L);
            }
            else
            {
                parameter = connector.HostParameterSet.AddParameter(805306368L,
                                                "EnableExpertSettings",
                                                AccessRight.None,
                                                AccessRight.None,
                                                ChannelType.None,
                                                "std:BOOL"
                                                );
            }
            if (parameter != null)
            {
                parameter.Value = enableAlias.ToString();
                // SetDownload(false) is applied only when the parameter also implements
                // IParameter4; otherwise only the value is set.
                if (parameter is IParameter4)
                {
                    (parameter as IParameter4).SetDownload(false);
                }
            }
        }

        /// <summary>
        /// Reports whether aliasing is on according to parameter 1074855942. It returns false when
        /// the connector is null or the parameter is missing, and false when the value is exactly
        /// "0". Any other value gives true, including "1" or a null value.
        /// </summary>
        private static bool EnableAliasByParameterSet(IConnector connector)
        {
            string value;
            if (!GetHostParameterSetValue(connector, 1074855942L, out value))
            {
                return false;
            }
            if (string.Equals(value, 0.ToString(), StringComparison.Ordinal))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Save the alias settings of a scanned device into the host parameter set of its connector.
        /// </summary>
        /// <param name="connector">the connector of the device</param>
        public static void SaveAliasInformation(IConnector connector,DeviceScanAdditionalParameters additionalParameters)
        {
            // A null connector or null parameters make the whole call a no-op. Column names are
            // compared ordinally against the resource strings, so any other column is ignored.
            if ((connector==null)
                ||(additionalParameters==null))
            {
                return;
            }
            if (string.Equals(additionalParameters.stColumnName, Resource.ALIASADDRESS, StringComparison.Ordinal))
            {
                UpdateStationAlias(connector);
            }
            else if (string.Equals(additionalParameters.stColumnName, Resource.ENABLEALIASADDRESS, StringComparison.Ordinal))
            {
                // bool.Parse accepts only "True" or "False" (case-insensitive, surrounding
                // whitespace allowed). Any other value throws FormatException, and null throws
                // ArgumentNullException; either exception escapes this method.
                bool enableAliasOption = bool.Parse(additionalParameters.stValue);
                // Together the two branches mean "stored state differs from requested". Example:
                // stored mode "0" and stValue "True" give false-and-true, so the mode becomes "1",
                // the ADO "18" and expert settings "True". A stored "1" with "True" changes
                // nothing.
                if ((EnableAliasByParameterSet(connector) && !enableAliasOption)
                    ||(!EnableAliasByParameterSet(connector) && enableAliasOption))
                {
                    UpdateIdentificationMode(connector, enableAliasOption);
                    UpdateIdentificationADO(connector, enableAliasOption);
                    UpdateExpertSettings(connector, enableAliasOption);
                }
            }
        }

        public static bool GetHostParameterSetValue(IConnector con, long parameterId, out string parameterValue)
        {
            // Clearing the out value first means every false return leaves it null. The method
            // returns true only when the connector is non-null, the host set contains the id and
            // GetParameter returns a parameter.
            parameterValue = null;
            if (con == null) return false;
            if (!con.HostParameterSet.Contains(parameterId)) return false;
            IParameter param = con.HostParameterSet.GetParameter(parameterId);
            if (param == null) return false;
            parameterValue = param.Value;
            return true;
        }

        /// <summary>
        /// get the master device object above the object with the guid supplied.
        /// </summary>
        /// <param name="objectGuid">object guid</param>
        /// <returns></returns>
        public static IDeviceObject GetMasterObject(Guid objectGuid)
        {
            // Recurses up one parent per call until the current node's parent is a master node,
            // then returns that parent's device object. Example: device, then coupler, then master
            // yields the master after two calls. A guid with no node, or a walk that reaches a
            // node without a parent, yields null.
            IPSNode deviceNode = APEnvironment.PSHelper.FindNode(objectGuid);
            if ((deviceNode == null) || (deviceNode.ParentNode == null))
            {
                return null;
            }

            if (APEnvironment.FieldbusHelper.IsMasterNode(deviceNode.ParentNode))
            {
                return APEnvironment.DeviceObjectHelper.GetDeviceObject((deviceNode.ParentNode).ObjectGuid);
            }
            else
            {
                return GetMasterObject((deviceNode.ParentNode).ObjectGuid);
            }
        }

        /// <summary>
        /// Retrieve the EtherCAT slave address of the device.
        /// </summary>
        /// <param name="guid">the object guid</param>
        /// <param name="address">the slave address</param>
        /// <returns></returns>
        public static bool GetEtherCATSlaveAddress(Guid guid, out uint address)
        {
            // address stays 0 on every false return. Three checks must pass in order: a master
            // must exist above the device; IsEtherCATAddressAutoConfig must succeed for that
            // master, which also supplies the connector and slave flag used next; and a device
            // object must exist for the guid itself.
            address = 0;

            IDeviceObject masterObject = ECATParameterHelper.GetMasterObject(guid);
            if (masterObject == null)
            {
                return false;
            }

            IConnector masterConnector;
            bool isEtherCATSlave;
            if (!APEnvironment.DeviceObjectHelper.IsEtherCATAddressAutoConfig(masterObject, out masterConnector, out isEtherCATSlave))
            {
                return false;
            }

            IDeviceObject deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(guid);
            if (deviceObject == null)
            {
                return false;
            }
            uint slaveAddress;
            if (!APEnvironment.DeviceObjectHelper.GetEtherCATSlaveAddress(isEtherCATSlave, masterConnector, deviceObject, out slaveAddress))
            {
                return false;
            }
            // The address is copied out only after the helper reports success, so a failed lookup
            // always leaves 0.
            address = slaveAddress;
            return true;
        }
    }
}
