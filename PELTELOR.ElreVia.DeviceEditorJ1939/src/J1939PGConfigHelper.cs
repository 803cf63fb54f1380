// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (the parameter groups of one direction of a device, loaded from and saved into its connector).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The transmitted or received parameter groups of a J1939 device. They are kept in the device connector's parameters
    /// (see <see cref="J1939Constants.FIRST_TXPG_OFFLINE_ID"/>): a group's settings and its signals as XML. Saving also
    /// writes one IO channel a signal of the groups that have a channel direction, of the signal's IEC type, keeping the
    /// mapping the signal's channel had.
    /// </summary>
    internal class J1939PGConfigHelper
    {
        private readonly bool _bTx;

        public J1939PGConfigHelper(bool bTxSignals)
        {
            _bTx = bTxSignals;
        }

        public List<ConfigParameterGroup> PgList { get; } = new List<ConfigParameterGroup>();

        /// <summary>The device is the controller itself (read from the connector at load and when it changes).</summary>
        public bool LocalDevice { get; private set; }

        private long FirstId
        {
            get { return _bTx ? J1939Constants.FIRST_TXPG_OFFLINE_ID : J1939Constants.FIRST_RXPG_OFFLINE_ID; }
        }

        public void LoadPGsFromConfig(IConnector connector)
        {
            PgList.Clear();
            LocalDevice = J1939Helper.IsLocalDevice(connector);
            IParameterSet set = connector?.HostParameterSet;
            if (set == null)
                return;
            for (long id = FirstId; set.Contains(id); id += J1939Constants.PG_PARAMETER_COUNT)
            {
                var pg = new ConfigParameterGroup(_bTx);
                J1939Xml.ReadGroup(XElement.Parse(set.GetParameter(id).Value), pg);
                if (set.Contains(id + 1) && !string.IsNullOrEmpty(set.GetParameter(id + 1).Value))
                {
                    foreach (XElement element in XElement.Parse(set.GetParameter(id + 1).Value).Elements("Signal"))
                    {
                        var signal = new ConfigSignal();
                        J1939Xml.ReadSignal(element, signal, pg.uiPGN);
                        signal.ReadCurrentMapping(connector);
                        pg.SignalList.Add(signal);
                    }
                }
                PgList.Add(pg);
            }
        }

        /// <summary>The local-device setting of the connector changed: the channel directions of the groups follow it at the next save.</summary>
        public void OnLocalDeviceChanged(IConnector connector)
        {
            LocalDevice = J1939Helper.IsLocalDevice(connector);
        }

        public void SavePGsToConfig(IConnector connector, UniqueVariableCreator variableCreator)
        {
            IParameterSet set = connector.HostParameterSet;
            LocalDevice = J1939Helper.IsLocalDevice(connector);

            // The groups saved before, and the channels of their signals, go (the mappings of the channels are kept by the signals).
            foreach (ConfigSignal signal in PgList.SelectMany(pg => pg.SignalList))
                signal.ReadCurrentMapping(connector);
            for (long id = FirstId; set.Contains(id); id += J1939Constants.PG_PARAMETER_COUNT)
            {
                if (set.Contains(id + 1) && !string.IsNullOrEmpty(set.GetParameter(id + 1).Value))
                {
                    foreach (XElement element in XElement.Parse(set.GetParameter(id + 1).Value).Elements("Signal"))
                    {
                        long channelId = (long?)element.Attribute("ioChannel") ?? 0;
                        if (channelId != 0 && set.Contains(channelId))
                        {
                            foreach (string name in UniqueVariableCreator.CreatedVariables(set.GetParameter(channelId)))
                                variableCreator?.Release(name);
                            set.RemoveParameter(channelId);
                        }
                    }
                }
                for (int n = 0; n < J1939Constants.PG_PARAMETER_COUNT; n++)
                    if (set.Contains(id + n))
                        set.RemoveParameter(id + n);
            }

            var usedChannels = new HashSet<long>();
            long nextId = FirstId;
            foreach (ConfigParameterGroup pg in PgList)
            {
                ChannelType channelType = pg.IoChannelType(LocalDevice, _bTx);
                foreach (ConfigSignal signal in pg.SignalList)
                {
                    string stType = signal.IOChannelDataType;
                    if (channelType == ChannelType.None || string.IsNullOrEmpty(stType))
                    {
                        signal.lCurIOChannelID = 0;
                        continue;
                    }
                    // A copied signal brings the channel of its original: it gets a channel of its own.
                    if (signal.lCurIOChannelID == 0 || set.Contains(signal.lCurIOChannelID) || usedChannels.Contains(signal.lCurIOChannelID))
                        signal.lCurIOChannelID = NextFreeChannel(set, usedChannels);
                    usedChannels.Add(signal.lCurIOChannelID);
                    IParameter channel = set.AddParameter(signal.lCurIOChannelID, pg.sName + "." + signal.sName, AccessRight.ReadWrite, AccessRight.ReadWrite, channelType, stType);
                    if (signal.Mapping != null)
                    {
                        foreach (VariableMapping mapping in signal.Mapping.Mappings.Where(m => m.CreateVariable && !string.IsNullOrEmpty(m.Variable)))
                            mapping.Variable = variableCreator != null ? variableCreator.GetUniqueName(mapping.Variable) : mapping.Variable;
                        signal.Mapping.RestoreMappings(channel);
                    }
                }

                IParameter group = set.AddParameter(nextId, pg.sName, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:STRING");
                group.Value = J1939Xml.WriteGroup(pg).ToString(SaveOptions.DisableFormatting);
                IParameter signals = set.AddParameter(nextId + 1, pg.sName, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:STRING");
                signals.Value = new XElement("Signals", pg.SignalList.Select(J1939Xml.WriteSignal)).ToString(SaveOptions.DisableFormatting);
                nextId += J1939Constants.PG_PARAMETER_COUNT;
            }
        }

        private static long NextFreeChannel(IParameterSet set, HashSet<long> used)
        {
            long id = J1939Constants.FIRST_IOCHANNEL_ID;
            while (set.Contains(id) || used.Contains(id))
                id++;
            return id;
        }
    }
}
