/*
 * Builds channel mappings for a local module from its own EDS and its adapter's EDS. Proxied
 * module assemblies are resolved against the adapter, and at most one input and one output
 * assembly are mapped. Input channels use ids 10000–19999 and output channels 20000–29999.
 * Reference parameters 10 and 11 hold the adapter assembly instance. A direction with no resolved
 * assembly has its channel range deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    public class LocalModuleMappingCreator : CipParameterMappingCreator
    {
        private readonly Version _configVersion;

        public LocalModuleMappingCreator(IConnector connector, Version configVersion) : base(connector)
        {
            _configVersion = configVersion;
        }

        public void CreateModuleMapping(CIPEDSFile moduleEds, CIPEDSFile adapterEds)
        {
            try
            {
                (Connector.HostParameterSet as IParameterSet5)?.BeginUpdate();

                // Each id stays null until the first resolved assembly of that direction is
                // mapped, and it tells the callers which ranges to clear.
                uint? inputAssemblyId = null;
                uint? outputAssemblyId = null;

                // find proxied module assembly
                Dictionary<string, CIPAssembly> assemblies = moduleEds.Assemblies;

                // The reference parameters are removed first, so only a direction that gets mapped
                // recreates its entry.
                Connector.HostParameterSet.RemoveParameter(10);
                Connector.HostParameterSet.RemoveParameter(11);

                foreach (CIPAssembly proxiedAssembly in assemblies.Values)
                {
                    if (proxiedAssembly.Type != AssemblyType.ProxiedAssem)
                    {
                        continue;
                    }

                    CIPAssembly adapterAssembly = adapterEds.ResolveModuleAssembly(proxiedAssembly);
                    if (adapterAssembly == null)
                    {
                        continue;
                    }

                    CreateAssemblyMapping(adapterEds, proxiedAssembly, adapterAssembly, ref inputAssemblyId, ref outputAssemblyId);

                    // Once both directions are mapped, the remaining assemblies are not examined.
                    if (inputAssemblyId.HasValue && outputAssemblyId.HasValue)
                    {
                        break;
                    }
                }

                if (!inputAssemblyId.HasValue)
                {
                    // "null" mapping -> remove parameters
                    DeleteChannelRange(10000, 19999);
                }

                if (!outputAssemblyId.HasValue)
                {
                    // "null" mapping -> remove parameters
                    DeleteChannelRange(20000, 29999);
                }
            }
            finally
            {
                (Connector.HostParameterSet as IParameterSet5)?.EndUpdate();
            }
        }

        private ChannelType GetChannelType(CIPEDSFile adapterEds, CIPAssembly assem, CIPAssembly adapterAssem)
        {
            var channelType = ChannelType.Undefined;
            if (_configVersion < new Version(3, 5, 12, 0))
            {
                // brute Force with wrong information (>3.5.12.0)
                if (assem.Name.StartsWith("Input Assembly"))
                    channelType = ChannelType.Input;
                else if (assem.Name.StartsWith("Output Assembly"))
                    channelType = ChannelType.Output;
            }
            else
            {
                channelType = adapterEds.GetAssemblyChannelType(adapterAssem);
            }

            return channelType;
        }

        private void CreateAssemblyMapping(CIPEDSFile adapterEds, CIPAssembly proxiedAssembly, CIPAssembly adapterAssembly, ref uint? inputAssemblyId, ref uint? outputAssemblyId)
        {
            ChannelType channelType = this.GetChannelType(adapterEds, proxiedAssembly, adapterAssembly);

            // The when guards send a second assembly of an already mapped direction, or an
            // Undefined type, to default, which returns without mapping it.
            switch (channelType)
            {
                case ChannelType.Input when !inputAssemblyId.HasValue:
                    inputAssemblyId = adapterAssembly.AssemblyInstance;
                    break;
                case ChannelType.Output when !outputAssemblyId.HasValue:
                    outputAssemblyId = adapterAssembly.AssemblyInstance;
                    break;
                default:
                    return;
            }

            proxiedAssembly.ReloadIoMapping(Connector);
            CreateAssemblyMapping(proxiedAssembly, channelType, adapterAssembly);
        }

        /// <summary>
        /// Creates consecutive channels from the direction's start id, each with an online
        /// parameter derived from it, then deletes leftovers up to the range end. For example,
        /// three input parameters create 10000–10002, and deletion starts at 10003. Exceptions are
        /// swallowed, and EndUpdate still runs.
        /// </summary>
        private void CreateAssemblyMapping(CIPAssembly assembly, ChannelType channelType, CIPAssembly adapterAssem)
        {
            if (channelType != ChannelType.Input && channelType != ChannelType.Output)
                return;

            int channelStartId = (channelType == ChannelType.Input) ? 10000 : 20000;
            int currentChannelId = channelStartId;
            int refChannelId = (channelType == ChannelType.Input) ? 10 : 11;

            try
            {
                IStringTable stringTable = ((IParameterSet2)Connector.HostParameterSet).StringTable;

                (Connector.HostParameterSet as IParameterSet5)?.BeginUpdate();
                if (assembly != null && adapterAssem != null)
                {
                    foreach (AssemblyParameter assemblyParameter in assembly.AssemblyParameters)
                    {
                        String iecType = CIPHelper.GetIecType(assemblyParameter.Datatype, assemblyParameter.AssemblyBitSize, true);
                        long channelOnlineParamId = AssemblyParameter.CalculateOnlineParamIdByChannelId(currentChannelId, true);
                        AddChannelMappingParameter(currentChannelId, iecType, null, assemblyParameter, stringTable);
                        currentChannelId++;

                        AddOnlineParameter(channelOnlineParamId, null, assemblyParameter);
                    }

                    CreateAssemblyReferenceParam(refChannelId, channelType, adapterAssem);
                }

                DeleteChannelRange(currentChannelId, channelStartId + 10000 - 1);

                return;
            }
            catch { }
            finally
            {
                (Connector.HostParameterSet as IParameterSet5)?.EndUpdate();
            }
        }

        /// <summary>
        /// Removes both the channel parameter and the online parameter derived from its id.
        /// </summary>
        private void DeleteChannel(long parameterId)
        {
            if (Connector != null)
            {
                Connector.HostParameterSet.RemoveParameter(parameterId);
                long onlineParamId = AssemblyParameter.CalculateOnlineParamIdByChannelId(parameterId, true);

                Connector.HostParameterSet.RemoveParameter(onlineParamId);
            }
        }

        /// <summary>
        /// Deletion stops at the first id that does not exist. With 10003 present and 10004 absent,
        /// 10005 is left in place.
        /// </summary>
        private void DeleteChannelRange(long startParameterId, long endParameterId)
        {
            if (Connector != null)
            {
                try
                {
                    while (Connector.HostParameterSet.Contains(startParameterId) &&
                           startParameterId <= endParameterId)
                    {
                        DeleteChannel(startParameterId);
                        startParameterId++;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Input stores "ConsumingAssemblyID" and output "ProducingAssemblyID", as a read-only
        /// UDINT holding the adapter assembly instance in decimal. Without an instance, the
        /// parameter is only removed. Errors are swallowed.
        /// </summary>
        private void CreateAssemblyReferenceParam(long parameterId, ChannelType channelType, CIPAssembly assem)
        {
            if (Connector != null)
            {
                try
                {
                    if (assem != null)
                    {
                        if (assem.AssemblyInstance.HasValue)
                        {
                            IConverterToIEC converterToIEC = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
                            string name = channelType == ChannelType.Input ? "ConsumingAssemblyID" : "ProducingAssemblyID";

                            Connector.HostParameterSet.RemoveParameter(parameterId);
                            var dataElement = Connector.HostParameterSet.AddParameter(parameterId, name, AccessRight.Read, AccessRight.Read, ChannelType.Undefined, "std:UDINT");
                            dataElement.Value = converterToIEC.GetInteger(assem.AssemblyInstance.Value, TypeClass.UDInt);

                            return;
                        }
                    }
                    Connector.HostParameterSet.RemoveParameter(parameterId);
                }
                catch { }
            }
        }
    }
}
