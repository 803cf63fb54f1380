/*
 * Turns an EtherNet/IP connection's producing and consuming assemblies into host parameters. For
 * each assembly parameter it adds a channel mapping parameter, an online parameter and an offline
 * parameter, numbering them from the caller's running channel counters, which are passed by ref
 * and advanced. All writes for one connection happen between BeginUpdate and EndUpdate on the host
 * parameter set. When host parameter 546 reads as true, a parameter whose assembly bit size
 * exceeds its data size gets byte-sized filling channels after it. IoChannelMetaInfo captures a
 * channel's texts, IEC address and variable mappings, including sub-elements, so they can be
 * written back onto a channel later.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using PELTELOR.ElreVia.DeviceEditorCIP;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    public class CipParameterMappingCreator : BaseMappingCreator
    {
        public CipParameterMappingCreator(IConnector connector) : base(connector)
        {
        }

        /// <summary>
        /// Set on each CreateMapping call to the top-level section named after the connection, or
        /// to a newly created one.
        /// </summary>
        private IParameterSection2 _section;

        /// <summary>
        /// Inputs come from the producing assembly, limited to ToSize bytes. Outputs come from the
        /// consuming assembly, limited to OtSize bytes. Each direction advances its own counter.
        /// </summary>
        public override void CreateMapping(EthernetIpConnection connection, ref long lLastInputChannel, ref long lLastOutputChannel)
        {
            IStringTable stringTable = ((IParameterSet2)Connector.HostParameterSet).StringTable;

            // The section is matched by exact, case-sensitive name. A null host set or section
            // list leaves _section null, and the add step is then skipped as well.
            IParameterSet6 hostParameterSet = (IParameterSet6)Connector.HostParameterSet;
            // Find parameter section by connection name
            this._section = hostParameterSet?.GetTopLevelSections()?.FirstOrDefault(section => section.Name.Equals(connection.ConnectionName));

            // Create section if it doesn't exist
            if (this._section == null)
            {
                // Name and help string are stored as string references under the "TRANSLATE:"
                // prefix.
                this._section = hostParameterSet?.AddParameterSection(stringTable.CreateStringRef("TRANSLATE:", "", connection.ConnectionName), stringTable.CreateStringRef("TRANSLATE:", "", connection.HelpString), -1);
            }
            // The finally block pairs EndUpdate with BeginUpdate even when parameter creation
            // throws.
            try
            {
                (Connector?.HostParameterSet as IParameterSet5)?.BeginUpdate();
                // Create input mapping
                CreateParameters(stringTable, connection, connection.ProducingAssembly, connection.ToSize, ref lLastInputChannel);

                // Create output mapping
                CreateParameters(stringTable, connection, connection.ConsumingAssembly, connection.OtSize, ref lLastOutputChannel);
            }
            finally
            {
                (Connector?.HostParameterSet as IParameterSet5)?.EndUpdate();
            }


        }

        /// <summary>
        /// Reads the flag through the IEC converter. It stays false when host parameter 546 does
        /// not exist.
        /// </summary>
        private bool AreFillBytesActivated()
        {
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            bool fillBytes = false;
            if (Connector.HostParameterSet.Contains(546))
            {
                fillBytes = converter.GetBoolean(Connector.HostParameterSet.GetParameter(546).Value);
            }
            return fillBytes;
        }

        /// <summary>
        /// Online and offline ids are derived once from the starting channel id and then stepped in
        /// lockstep with it. The loop stops as soon as the summed bit sizes cover size bytes. For
        /// example, with size 4 and three 16-bit parameters, dataSize is 16 (2 bytes), then 32 (4
        /// bytes), so the method returns and the third parameter is not mapped.
        /// </summary>
        private void CreateParameters(IStringTable stringTable, EthernetIpConnection connection, CIPAssembly assembly, uint size, ref long lLastChannelId)
        {
            long onlineParamId = AssemblyParameter.CalculateOnlineParamIdByChannelId(lLastChannelId);
            long offlineParamId = AssemblyParameter.CalculateOfflineParamIdByChannelId(lLastChannelId);
            bool hasFillingBytes = AreFillBytesActivated();

            int dataSize = 0;
            // A zero size returns before anything is added, leaving lLastChannelId unchanged.
            if (size == 0)
            {
                return;
            }

            foreach (AssemblyParameter assemblyParameter in assembly.AssemblyParameters)
            {
                var assemblyParam = assemblyParameter;
                // The clamp applies to the object returned by Clone, while assemblyParameter keeps
                // its full size for the later steps. For example, DataSize 2 and AssemblyBitSize
                // 32 map as 16 bits, and the remaining 16 bits become two filling bytes.
                if (hasFillingBytes)
                {
                    assemblyParam = assemblyParameter.Clone() as AssemblyParameter;
                    if (assemblyParam != null)
                    {
                        // do not exceed the defined AssemblyBitSize - for example the Strings
                        assemblyParam.AssemblyBitSize
                            = Math.Min(assemblyParam.AssemblyBitSize, assemblyParam.DataSize * 8);
                    }
                }
                // If Clone yields nothing castable, the parameter is skipped: no ids advance and
                // its bits do not count toward size.
                if (assemblyParam != null)
                {
                    // The channel and online parameter use the clamped copy. The offline parameter
                    // below is built from the original assemblyParameter, so it keeps the full bit
                    // size.
                    string iecType = CIPHelper.GetIecType(assemblyParam.Datatype, assemblyParam.AssemblyBitSize, true);
                    AddChannelMappingParameter(lLastChannelId, iecType, connection, assemblyParam, stringTable);
                    lLastChannelId++;

                    //Add Online-Parameter
                    AddOnlineParameter(onlineParamId, connection, assemblyParam);
                    onlineParamId++;

                    //Add Offline-Parameter
                    AddOfflineParameter(offlineParamId, connection, assemblyParameter);
                    offlineParamId++;

                    // use the unmodified AssemblyParameter.AssemblyBitSize
                    dataSize += assemblyParameter.AssemblyBitSize;

                    if (hasFillingBytes)
                    {
                        // Filling channels take the ids right after this parameter, so all three
                        // counters move by the same count to stay aligned.
                        int addedBytes = CreateFillBytes(connection, assemblyParameter, lLastChannelId);
                        lLastChannelId += addedBytes;
                        onlineParamId += addedBytes;
                        offlineParamId += addedBytes;
                    }

                    // Integer division ignores a trailing partial byte: 15 bits count as 1 byte.
                    if (dataSize / 8 >= size)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Adds one BYTE channel for each started 8 bits between AssemblyBitSize and DataSize*8,
        /// and returns how many it added. For example, bit size 20 and DataSize 1 leave 12 bits:
        /// the loop runs at 12 and 4, giving 2 filling bytes. A difference of zero or less adds
        /// none.
        /// </summary>
        private int CreateFillBytes(EthernetIpConnection connection, AssemblyParameter cipParam, long lLastChannelId)
        {
            int counter = 0;
            long onlineParamId = AssemblyParameter.CalculateOnlineParamIdByChannelId(lLastChannelId);
            long offlineParamId = AssemblyParameter.CalculateOfflineParamIdByChannelId(lLastChannelId);
            int numberOfBits = cipParam.AssemblyBitSize - cipParam.DataSize * 8;

            while (numberOfBits > 0)
            {
                // Each filling byte reuses the parent parameter's name, with the fixed help text
                // "Filling Byte".
                AssemblyParameter fillBytes = new AssemblyParameter(cipParam.ParameterName, CipDataType.BYTE, 8) { HelpString = "Filling Byte" };
                IoChannelMetaInfo metaData = null;
                // Stored IO mappings are looked up by the filling byte's zero-based position
                // behind the parent parameter.
                if(cipParam.FillingBytesIoMapping.TryGetValue(counter, out metaData))
                { 
                    fillBytes.IoMapping = metaData;
                }
                string iecType = CIPHelper.GetIecType(fillBytes.Datatype, fillBytes.AssemblyBitSize, true);
                AddChannelMappingParameter(lLastChannelId, iecType, connection, fillBytes, null);
                lLastChannelId++;

                //Add Online-Parameter
                AddOnlineParameter(onlineParamId, connection, fillBytes);
                onlineParamId++;
                // Filling bytes get no offline parameter. Any existing offline parameter at that
                // id is removed so the online and offline ranges stay consistent.
                if (Connector.HostParameterSet.Contains(offlineParamId))
                {
                    Connector.HostParameterSet.RemoveParameter(offlineParamId);
                }
                offlineParamId++;
                numberOfBits -= 8;
                counter++;
            }
            return counter;
        }

        /// <summary>
        /// Removes any parameter at the id first, so repeated mapping replaces entries instead of
        /// colliding. A null connection leaves DriverSpecific unset. If the added parameter is not
        /// an IParameter16, it stays without its ReadOnly, BitSize and DataSize values.
        /// </summary>
        protected void AddOnlineParameter(long onlineParamId, EthernetIpConnection connection, AssemblyParameter cipParam)
        {
            Connector.HostParameterSet.RemoveParameter(onlineParamId);
            var parameter = Connector.HostParameterSet.AddParameter(onlineParamId, cipParam.ParameterName,
                    AccessRight.Undefined, AccessRight.Undefined, ChannelType.Undefined,
                    "localTypes:CIPBaseParamN") as IParameter16;

            if (parameter == null)
            {
                return;
            }

            if (connection != null)
            {
                parameter.DriverSpecific = connection.ConnectionNumber.ToString();
            }
            // Values are written as text: the bool becomes "True" or "False" and the sizes become
            // decimal numbers.
            parameter.SubElements["ReadOnly"].Value = cipParam.IsReadOnly.ToString();
            parameter.SubElements["BitSize"].Value = cipParam.AssemblyBitSize.ToString();
            parameter.SubElements["DataSize"].Value = cipParam.DataSize.ToString();
        }

        /// <summary>
        /// Same remove-then-add pattern as the online variant, but with type
        /// "localTypes:CIPParamN". The connection must be non-null because its number is read
        /// unconditionally. SetDownload(false) is called on the parameter.
        /// </summary>
        private void AddOfflineParameter(long offlineParamId, EthernetIpConnection connection, AssemblyParameter cipParam)
        {
            Connector.HostParameterSet.RemoveParameter(offlineParamId);
            var parameter = Connector.HostParameterSet.AddParameter(offlineParamId, cipParam.ParameterName,
                   AccessRight.Undefined, AccessRight.Undefined, ChannelType.Undefined,
                   "localTypes:CIPParamN") as IParameter16;

            if (parameter == null)
            {
                return;
            }

            parameter.DriverSpecific = connection.ConnectionNumber.ToString();

            parameter.SetDownload(false);
            parameter.SetAccessRight(true, AccessRight.Undefined);

            // Name and help text are wrapped in single quotes so they are stored as string
            // literals.
            parameter.SubElements["Name"].Value = $"'{cipParam.ParameterName}'";
            parameter.SubElements["HelpString"].Value = $"'{cipParam.HelpString}'";

            parameter.SubElements["ReadOnly"].Value = cipParam.IsReadOnly.ToString();
            parameter.SubElements["BitSize"].Value = cipParam.AssemblyBitSize.ToString();
            parameter.SubElements["DataSize"].Value = cipParam.DataSize.ToString();

            // Set DataType
            parameter.SubElements["DataType"].Value = $"'{cipParam.Datatype.ToDataTypeString()}'";
        }
    }

    /// <summary>
    /// Snapshot of one IO channel's configuration and its sub-channels. LoadFromConfig fills it
    /// from a channel and RestoreChannel writes it back.
    /// </summary>
    public class IoChannelMetaInfo
    {
        public string Name { get; set; } = string.Empty;

        public string Unit { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public string DataType { get; set; } = string.Empty;

        private string UserComment { get; set; } = string.Empty;

        private bool AutomaticIecAddress { get; set; } = true;

        private string ManualAddress { get; set; } = string.Empty;

        private List<IVariableMapping2> Mappings { get; } = new List<IVariableMapping2>();

        private List<IoChannelMetaInfo> SubChannels { get; } = new List<IoChannelMetaInfo>();

        private bool ContainsChannelVariables { get; set; }

        /// <summary>
        /// The null-conditional chain passes null on when the connector or its parameter set is
        /// null, or when the parameter is not an IDataElement. The overload then returns null.
        /// </summary>
        public static IoChannelMetaInfo LoadFromConfig(IConnector connector, long channelId)
        {
            return LoadFromConfig(connector?.HostParameterSet?.GetParameter(channelId) as IDataElement);
        }

        /// <summary>
        /// Recursive. Any exception gives null. A child that fails returns null, and reading its
        /// flag then throws, so a failure at any depth makes the whole snapshot null.
        /// </summary>
        private static IoChannelMetaInfo LoadFromConfig(IDataElement channel)
        {
            if (channel == null)
            {
                return null;
            }

            IoChannelMetaInfo result;
            try
            {
                result = new IoChannelMetaInfo()
                {
                    Name = channel.VisibleName,
                    Unit = channel.Unit,
                    Description = channel.Description,
                    UserComment = channel.UserComment,
                    AutomaticIecAddress = channel.IoMapping.AutomaticIecAddress,
                    ManualAddress = channel.IoMapping.IecAddress,
                };

                // DataType stays empty when the element has no base type, and NeedsBoolRestoration
                // then returns false.
                if (channel is IDataElement2 dataElement && dataElement.HasBaseType)
                {
                    result.DataType = channel.BaseType;
                }

                // ContainsChannelVariables becomes true when this channel or any descendant has at
                // least one variable mapping.
                foreach (IVariableMapping2 mapping in channel.IoMapping.VariableMappings)
                {
                    result.Mappings.Add(mapping);
                    result.ContainsChannelVariables = true;
                }

                foreach (IDataElement child in channel.SubElements)
                {
                    var subChild = LoadFromConfig(child);
                    result.ContainsChannelVariables = subChild.ContainsChannelVariables || result.ContainsChannelVariables;
                    result.SubChannels.Add(subChild);

                }
            }
            catch
            {
                result = null;
            }

            return result;
        }
        /// <summary>
        /// True only when the saved type equals the IEC type for a 1-bit BYTE and the element's
        /// current base type equals the IEC type for a 1-bit BOOL, compared without case.
        /// </summary>
        private bool NeedsBoolRestoration(IDataElement dataElement)
        {
            var byteType = CIPHelper.GetIecType(CipDataType.BYTE, 1, false);
            var boolType = CIPHelper.GetIecType(CipDataType.BOOL, 1, false);
            return DataType.Equals(byteType, StringComparison.InvariantCultureIgnoreCase)
                && dataElement.BaseType.Equals(boolType, StringComparison.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// Replaces the element's mappings with those of the first saved sub-channel. It does
        /// nothing unless that sub-channel exists and its first mapping names a variable.
        /// </summary>
        private void RestoreBool(IDataElement dataElement)
        {
            if (!SubChannels.Any()
                || !SubChannels[0].Mappings.Any()
                || string.IsNullOrEmpty(SubChannels[0].Mappings[0].Variable))
                return;

            // Restore variable mappings
            while (dataElement.IoMapping.VariableMappings.Count > 0)
            {
                dataElement.IoMapping.VariableMappings.RemoveAt(0);
            }

            foreach (IVariableMapping2 itemMapping in SubChannels[0].Mappings)
            {
                dataElement.IoMapping.VariableMappings.AddMapping(itemMapping.Variable, itemMapping.CreateVariable);
            }
        }

        /// <summary>
        /// Writes the snapshot back in order: texts, variable mappings, IEC address, the BOOL case,
        /// then sub-elements. An empty Name keeps the element's existing name.
        /// </summary>
        public void RestoreChannel(IDataElement dataElement, IStringTable stringTable)
        {
            // Offset names can have a length of 0
            if(!String.IsNullOrEmpty(Name))
                (dataElement as IDataElement8)?.SetName(stringTable.CreateStringRef(string.Empty, string.Empty, Name));
            // Empty strings are still written. Only null skips Description, Unit or UserComment.
            if(Description != null)
                (dataElement as IDataElement8)?.SetDescription(stringTable.CreateStringRef(string.Empty, string.Empty, Description));
            if(Unit != null)
                (dataElement as IParameter12)?.SetUnit(stringTable.CreateStringRef(string.Empty, string.Empty, Unit));

            if (dataElement is IDataElement8 element && UserComment != null)
                element.UserComment = UserComment;

            // Restore variable mappings
            while (dataElement.IoMapping.VariableMappings.Count > 0)
            {
                // Existing mappings are cleared one by one, so the element ends with exactly the
                // saved list.
                dataElement.IoMapping.VariableMappings.RemoveAt(0);
            }

            foreach (IVariableMapping2 itemMapping in Mappings)
            {
                dataElement.IoMapping.VariableMappings.AddMapping(itemMapping.Variable, itemMapping.CreateVariable);
            }

            // Restore IEC-Address
            dataElement.IoMapping.AutomaticIecAddress = AutomaticIecAddress;
            // ManualAddress is applied only when automatic addressing is off.
            if (!AutomaticIecAddress)
                dataElement.IoMapping.IecAddress = ManualAddress;


            // Runs after the mapping restore above, so the first sub-channel's mappings replace
            // the ones just written.
            if (this.NeedsBoolRestoration(dataElement))
            {
                RestoreBool(dataElement);
            }

            // If channel has sub-elements, the same ioChannelMetaInfo are restored into a default AutomaticIecAddress channel
            // Name, VariableMappings, BaseType and Description got overwritten 

            // Restore sub-elements
            if(!dataElement.HasSubElements)
            {                
                return;
            }

            // Saved sub-channels are paired with sub-elements by index, and surplus saved entries
            // are ignored. Each surplus element gets a fresh snapshot with the parent's name,
            // empty texts, no mappings and automatic addressing, which clears its mappings.
            int index = 0;
            while (index < this.SubChannels.Count && index < dataElement.SubElements.Count)
            {
                var subElem = dataElement.SubElements[index];
                var subChannel = this.SubChannels[index];
                subChannel.RestoreChannel(subElem, stringTable);
                index++;
            }

            while (index < dataElement.SubElements.Count)
            {
                IDataElement subDataElement = dataElement.SubElements[index];

                var newMeta = new IoChannelMetaInfo()
                {
                    AutomaticIecAddress = true,
                    ContainsChannelVariables = false,
                    Name = this.Name,
                };

                // set empty ioChannelMetaInfo for sub-elements
                newMeta.RestoreChannel(subDataElement, stringTable);

                index++;
            }
        }
    }
}
