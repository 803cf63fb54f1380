// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its data layer: a parameter group number).
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>
    /// An 18-bit parameter group number: data page bits and PDU format (PF) in the upper ten bits, PDU specific (PS) in the
    /// lowest byte. A PF below 240 (PDU1) addresses one destination (its PS is the destination address); 240 and above
    /// (PDU2) is a broadcast.
    /// </summary>
    [Serializable]
    public class PGN
    {
        public uint uiPgn { get; set; }

        /// <summary>The PDU format byte.</summary>
        public byte PduFormat
        {
            get { return (byte)((uiPgn >> 8) & 0xFF); }
        }

        public ParameterGroup.PGType Type
        {
            get { return PduFormat < 240 ? ParameterGroup.PGType.P2P : ParameterGroup.PGType.BROADCAST; }
        }
    }
}
