// Stand-in half of the host's EtherCAT plug-in (type EtherCATExportXML): compiled into part 023 beside its EtherCATExportXML.cs
// (names, types and FMMU filter of the exported variables), a plain replacement so the part compiles and runs; not the real
// host. It writes the EtherCAT configuration of a master as XML in this build's own layout: an element EtherCATConfig (the
// master's name) with one element Slave per slave below the master (name, physical address, vendor id, product code,
// revision), its FMMUs (those whose sync manager is no process data sync manager of the "write, extended" kind are written)
// and its process data variables (the I/O channels of the slave and of its modules: name, IEC type, bit size, bit offset in
// the slave's inputs or outputs, direction, comment).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EtherCATExportXML
    {
        readonly bool _bNewNaming;

        /// <param name="bNewNaming">The variables' names also carry the PDO (and the module) they are in, and their comments the objects' guids and ids.</param>
        public EtherCATExportXML(bool bNewNaming)
        {
            _bNewNaming = bNewNaming;
        }

        /// <summary>When set, the name every variable gets after its slave's (and PDO's) name, in place of its own.</summary>
        public string OverwriteParamName { get; set; }

        /// <summary>The configuration of the master (a device below a controller whose connector is an EtherCAT master) as XML.</summary>
        public XmlDocument Export(int nProjectHandle, Guid masterGuid)
        {
            IDeviceObject master = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, masterGuid).Object as IDeviceObject;
            if (master == null)
                throw new ArgumentException("The object is no device.", nameof(masterGuid));
            var document = new XmlDocument();
            XmlElement root = document.CreateElement("EtherCATConfig");
            root.SetAttribute("master", master.MetaObject.Name);
            document.AppendChild(root);
            foreach (Guid slaveGuid in CollectSlaves(nProjectHandle, masterGuid))
            {
                IDeviceObject slave = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, slaveGuid).Object as IDeviceObject;
                if (slave != null)
                    root.AppendChild(ExportSlave(document, nProjectHandle, slave));
            }
            return document;
        }

        /// <summary>Writes the configuration of the master to the file.</summary>
        public void Export(int nProjectHandle, Guid masterGuid, string stFileName)
        {
            var settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter writer = XmlWriter.Create(stFileName, settings))
                Export(nProjectHandle, masterGuid).Save(writer);
        }

        /// <summary>The slaves below the master, down the tree in the order of the objects.</summary>
        static List<Guid> CollectSlaves(int nProjectHandle, Guid parentGuid)
        {
            var slaves = new List<Guid>();
            foreach (Guid childGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parentGuid).SubObjectGuids)
            {
                if (SlaveConnector(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, childGuid).Object as IDeviceObject) != null)
                    slaves.Add(childGuid);
                slaves.AddRange(CollectSlaves(nProjectHandle, childGuid));
            }
            return slaves;
        }

        static IConnector SlaveConnector(IDeviceObject device)
        {
            if (device == null)
                return null;
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.ModuleType == ETCHelper.SLAVE_MODULE_TYPE && connector.ConnectorRole == ConnectorRole.Child)
                    return connector;
            }
            return null;
        }

        XmlElement ExportSlave(XmlDocument document, int nProjectHandle, IDeviceObject slave)
        {
            IConnector connector = SlaveConnector(slave);
            var slavedata = new EthercatSlaveData
            {
                stName = slave.MetaObject.Name,
                objectGuid = slave.MetaObject.ObjectGuid,
            };
            var pdos = new System.Collections.ArrayList();
            new LoadSavePDOData().LoadDataFromConfig(pdos, connector);
            foreach (PDOITEM pdo in pdos)
                slavedata.liPdoItems.Add(pdo);

            var modules = new List<IConnector>();
            foreach (Guid moduleGuid in slave.MetaObject.SubObjectGuids)
            {
                IDeviceObject module = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, moduleGuid).Object as IDeviceObject;
                if (module == null)
                    continue;
                foreach (IConnector moduleConnector in module.Connectors)
                {
                    if (moduleConnector.ModuleType == 68 || moduleConnector.ModuleType == 162 || moduleConnector.ModuleType == 163)
                        modules.Add(moduleConnector);
                }
            }
            slavedata.bIsModularSlave = modules.Count > 0;
            IoLinkInJalralor.ChangePDOItemsForIoLink(slave, slavedata.liPdoItems, slavedata);

            XmlElement element = document.CreateElement("Slave");
            element.SetAttribute("name", slavedata.stName);
            element.SetAttribute("physAddr", connector.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR)?.Value ?? string.Empty);
            element.SetAttribute("vendorId", connector.HostParameterSet.GetParameter(ETCConstants.ETC_VENDORIDSLAVE)?.Value ?? string.Empty);
            element.SetAttribute("productCode", connector.HostParameterSet.GetParameter(ETCConstants.ETC_PRODUCTCODESLAVE)?.Value ?? string.Empty);
            element.SetAttribute("revision", connector.HostParameterSet.GetParameter(ETCConstants.ETC_REVNUMBEROFSLAVE)?.Value ?? string.Empty);

            ETCStructSyncChannel[] syncs = SyncManager.GetSyncManagersFromDevice(connector);
            foreach (ETCStructMMUChannel fmmu in SyncManager.GetFmmusFromDevice(connector))
            {
                if (CheckSkipFMMU(fmmu, syncs))
                    continue;
                XmlElement fmmuElement = document.CreateElement("Fmmu");
                fmmuElement.SetAttribute("logicalStart", fmmu.uiGlobStartAdr.ToString(CultureInfo.InvariantCulture));
                fmmuElement.SetAttribute("length", fmmu.usLength.ToString(CultureInfo.InvariantCulture));
                fmmuElement.SetAttribute("physicalStart", fmmu.uiPhysStartAdr.ToString(CultureInfo.InvariantCulture));
                fmmuElement.SetAttribute("access", fmmu.byAccess.ToString(CultureInfo.InvariantCulture));
                element.AppendChild(fmmuElement);
            }

            var channels = new List<IParameter>();
            AddChannels(connector, channels);
            foreach (IConnector moduleConnector in modules)
                AddChannels(moduleConnector, channels);
            int nInputOffset = 0, nOutputOffset = 0;
            foreach (IParameter channel in channels)
            {
                var variable = new EthercatInOutput { bInput = channel.ChannelType == ChannelType.Input };
                variable.iBitSize = BitSize(slavedata, channel);
                variable.iBitOffset = variable.bInput ? nInputOffset : nOutputOffset;
                if (variable.bInput)
                    nInputOffset += variable.iBitSize;
                else
                    nOutputOffset += variable.iBitSize;
                SetVariableName(slavedata, channel, variable);
                SetDataType(slavedata, channel, variable);
                XmlElement variableElement = document.CreateElement("Variable");
                variableElement.SetAttribute("name", variable.stName);
                variableElement.SetAttribute("type", variable.stDataType);
                variableElement.SetAttribute("bitSize", variable.iBitSize.ToString(CultureInfo.InvariantCulture));
                variableElement.SetAttribute("bitOffset", variable.iBitOffset.ToString(CultureInfo.InvariantCulture));
                variableElement.SetAttribute("direction", variable.bInput ? "input" : "output");
                if (!string.IsNullOrEmpty(variable.stComment))
                    variableElement.SetAttribute("comment", variable.stComment);
                element.AppendChild(variableElement);
            }
            return element;
        }

        /// <summary>The I/O channels among the connector's host parameters (in their order).</summary>
        static void AddChannels(IConnector connector, List<IParameter> channels)
        {
            foreach (IParameter parameter in connector.HostParameterSet)
            {
                if (parameter.ChannelType == ChannelType.Input || parameter.ChannelType == ChannelType.Output)
                    channels.Add(parameter);
            }
        }

        /// <summary>The bits of a channel: those of its PDO entry, else those of its type.</summary>
        int BitSize(EthercatSlaveData slavedata, IParameter channel)
        {
            foreach (PDOITEM pdo in slavedata.liPdoItems)
            {
                foreach (PDOITEMENTRY entry in pdo.Entry)
                {
                    if (entry.lParameterId == channel.Id)
                        return (int)entry.uiSize;
                }
            }
            string stType = (channel as IDataElement2)?.BaseType ?? string.Empty;
            if (stType.StartsWith("std:", StringComparison.Ordinal))
                stType = stType.Substring(4);
            if (stType == "BOOL" || stType == "BIT")
                return 1;
            try
            {
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
                return APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration().Size(null) * 8;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>The PDO that holds the channel (an entry kept in the channel's parameter); null when none does.</summary>
        internal PDOITEM FindPdoItemForChannel(EthercatSlaveData slavedata, long lParameterId)
        {
            foreach (PDOITEM pdo in slavedata.liPdoItems)
            {
                foreach (PDOITEMENTRY entry in pdo.Entry)
                {
                    if (entry.lParameterId == lParameterId)
                        return pdo;
                }
            }
            return null;
        }
    }
}
