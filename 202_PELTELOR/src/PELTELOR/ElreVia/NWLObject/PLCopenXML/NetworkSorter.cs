/*
 * Groups PLCopenXML element ids by network, so an importer can ask which network a terminal
 * belongs after and which id ranges a network covers. Callers feed ids through AddTerminal and
 * AddLocalId. Each network id gets one entry, created on first sight, that holds all its local ids
 * and, among them, the terminal ids. The queries scan these entries and return -1 for an unknown
 * network or when no id matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    public class NetworkSorter
    {
        /// <summary>
        /// Appended after every id in ToString; the trailing one is cut off afterwards.
        /// </summary>
        private const string PlaceHolder = ", ";
        /// <summary>
        /// Searched linearly by network id, so lookups cost one pass per call; both Add methods
        /// look up before creating, which keeps one entry per network.
        /// </summary>
        private readonly List<NetworkTerminalEntry> networkTerminalEntryList = new List<NetworkTerminalEntry>();
       
        /// <summary>
        /// Keeps the ids of one network. Terminal ids are always added to LocalIdList too, so
        /// TerminalIdList is a subset of it and LocalIdList is never empty.
        /// </summary>
        private class NetworkTerminalEntry
        {
            private readonly List<ulong> localIdList;
            private readonly List<ulong> terminalIdList;
            private readonly ulong networkId;

            public List<ulong> LocalIdList
            {
                get { return localIdList; }
            }

            public List<ulong> TerminalIdList
            {
                get { return terminalIdList; }
            }

            public ulong NetworkId
            {
                get { return networkId; }
            }

            public NetworkTerminalEntry(ulong networkId, ulong localId, bool isTerminal)
            {
                terminalIdList = new List<ulong>();
                localIdList = new List<ulong>();
                this.networkId = networkId;
                LocalIdList.Add(localId);
                if (isTerminal)
                {
                    TerminalIdList.Add(localId);
                }
            }

            public override string ToString()
            {
                string terminalIdListStr = string.Empty;
                string localIdListStr = string.Empty;
                foreach (ulong localId in LocalIdList)
                {
                    localIdListStr += localId.ToString() + NetworkSorter.PlaceHolder;
                }

                foreach (ulong terminalId in TerminalIdList)
                {
                    terminalIdListStr += terminalId.ToString() + NetworkSorter.PlaceHolder;
                }

                // The terminal list may be empty, so its cut is guarded; the local list always has
                // an id, so its separator is always found. Example: local ids [3, 7] give "3, 7".
                int lastTerminalIndex = terminalIdListStr.LastIndexOf(NetworkSorter.PlaceHolder);
                if (lastTerminalIndex >= 0)
                {
                    terminalIdListStr = terminalIdListStr.Remove(lastTerminalIndex, NetworkSorter.PlaceHolder.Count());
                }

                int lastLocalIndex = localIdListStr.LastIndexOf(NetworkSorter.PlaceHolder);
                localIdListStr = localIdListStr.Remove(lastLocalIndex, NetworkSorter.PlaceHolder.Count());

                return string.Format(Resources.NetworkTerminalEntry_ToString_NetworkId____0____localIds____1____terminalIds___2, networkId, localIdListStr, terminalIdListStr);
            }

            public void AddTerminalId(ulong terminalId)
            {
                TerminalIdList.Add(terminalId);
                LocalIdList.Add(terminalId);
            }

            public void AddLocalId(ulong localId)
            {
                LocalIdList.Add(localId);
            }
        }

        public void AddTerminal(ulong networkId, ulong terminalId)
        {
            
            NetworkTerminalEntry networkTerminalEntry =
                networkTerminalEntryList.Where(x => x.NetworkId == networkId).FirstOrDefault();
            if (networkTerminalEntry == null)
            {
                networkTerminalEntry = new NetworkTerminalEntry(networkId, terminalId, true);
                networkTerminalEntryList.Add(networkTerminalEntry);
            }
            else
            {
                networkTerminalEntry.AddTerminalId(terminalId);
            }
        }

        public void AddLocalId(ulong networkId, ulong localId)
        {         
            NetworkTerminalEntry networkTerminalEntry =
                networkTerminalEntryList.Where(x => x.NetworkId == networkId).FirstOrDefault();
            if (networkTerminalEntry == null)
            {
                networkTerminalEntry = new NetworkTerminalEntry(networkId, localId, false);
                networkTerminalEntryList.Add(networkTerminalEntry);
            }
            else
            {
                networkTerminalEntry.AddLocalId(localId);
            }
        }

        /// <summary>
        /// Picks the network whose largest terminal id is the greatest one still below terminalId.
        /// Example: A has terminals {2, 5} and B has {8}; for 7, A's 5 qualifies and B's 8 does
        /// not, so A is returned; for 1 nothing qualifies and -1 comes back. A network without
        /// terminals counts as -1 and is never chosen. On equal maxima the earlier entry wins,
        /// because the comparison is strict.
        /// </summary>
        public long CalculateSuitableNetworkForTerminalId(ulong terminalId)
        {
            long networkId = -1;
            long previousMaxTerminal = -1;
            foreach (NetworkTerminalEntry networkTerminalEntry in networkTerminalEntryList)
            {
                long maxTerminalId = networkTerminalEntry.TerminalIdList.Count != 0 ? (long) networkTerminalEntry.TerminalIdList.Max() : -1;
                if (maxTerminalId < (long)terminalId && maxTerminalId > previousMaxTerminal)
                {
                    previousMaxTerminal = maxTerminalId;
                    networkId = (long)networkTerminalEntry.NetworkId;
                }
            }
            return networkId;
        }

        public long GetMaxLocalIdFromNetWork(ulong networkID)
        {
            const long defaultNoId = -1;
            NetworkTerminalEntry networkTerminalEntry =
                networkTerminalEntryList.Where(x => x.NetworkId == networkID).FirstOrDefault();
            // An unknown network makes the expression null and yields -1; a known one always has a
            // local id, so Max cannot fail on an empty list.
            return (long?) networkTerminalEntry?.LocalIdList.Max() ?? defaultNoId;
        }

        public long GetMaxTerminalIdFromNetwork(ulong networkID)
        {
            NetworkTerminalEntry networkTerminalEntry =
                networkTerminalEntryList.Where(x => x.NetworkId == networkID).FirstOrDefault();
            if (networkTerminalEntry == null)
            {
                return -1;
            }
            return networkTerminalEntry.TerminalIdList.Count != 0 ? (long)networkTerminalEntry.TerminalIdList.Max() : -1;
        }

        public long GetMinTerminalIdFromNetwork(ulong networkID)
        {
            const int defaultNoTerminalIdValue = -1;
            NetworkTerminalEntry networkTerminalEntry =
             networkTerminalEntryList.Where(x => x.NetworkId == networkID).FirstOrDefault();
            // An empty terminal list is caught first because Min would throw on it; an unknown
            // network passes this check, becomes null below and yields -1.
            if (networkTerminalEntry != null && networkTerminalEntry.TerminalIdList.Count == 0)
            {
                return defaultNoTerminalIdValue;
            }
            return (long?) networkTerminalEntry?.TerminalIdList.Min() ?? defaultNoTerminalIdValue;
            
        }


    }
}
