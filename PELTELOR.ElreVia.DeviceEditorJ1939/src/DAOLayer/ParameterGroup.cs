// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its data layer: a parameter group).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>A J1939 parameter group (PG): its number, name, data length, priority and signals.</summary>
    [Serializable]
    public class ParameterGroup
    {
        /// <summary>How a group is addressed: to one destination (PDU1) or to all (PDU2).</summary>
        public enum PGType
        {
            P2P,
            BROADCAST,
            Broadcast = BROADCAST
        }

        protected PGN _PGN = new PGN();

        private string _sName;
        private string _sDescription;
        private ushort _usLength = 8;
        private byte _byPriority = 6;

        public virtual uint uiPGN
        {
            get { return _PGN.uiPgn; }
            set { _PGN.uiPgn = value; }
        }

        public virtual string sName
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public virtual string sDescription
        {
            get { return _sDescription; }
            set { _sDescription = value; }
        }

        /// <summary>The data length in bytes (8 for a single frame).</summary>
        public virtual ushort usLength
        {
            get { return _usLength; }
            set { _usLength = value; }
        }

        public virtual byte byPriority
        {
            get { return _byPriority; }
            set { _byPriority = value; }
        }

        /// <summary>Peer to peer or broadcast, by the group's number.</summary>
        public PGType Type
        {
            get { return _PGN.Type; }
        }

        public List<Signal> SignalList { get; set; } = new List<Signal>();
    }
}
