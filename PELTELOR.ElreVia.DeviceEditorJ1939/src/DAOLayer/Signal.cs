// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its data layer: a signal, SPN).
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>A J1939 signal (suspect parameter): its number, name, size, place in its group and conversion.</summary>
    [Serializable]
    public class Signal
    {
        /// <summary>Where a signal stands in a parameter group: the group's number and the signal's first bit.</summary>
        [Serializable]
        public class PGLink
        {
            public uint Pgn { get; set; }

            /// <summary>The first bit of the signal, counted from bit 0 of byte 0.</summary>
            public ushort BitPos { get; set; }

            /// <summary>The number of the link in the database it was read from (0 when not from a database).</summary>
            public long _databaseId;
        }

        private uint _uiSPN;
        private string _sName;
        private string _sDescription;
        private string _sUnit;
        private ushort _usBitSize;
        private double _dMin;
        private double _dMax;
        private double _dOffset;
        private double _dScaling = 1.0;
        private J1939Datatype _eDatatype = J1939Datatype.UNSIGNED;
        private bool _bBigEndian;

        public PGLink Link { get; set; } = new PGLink();

        public virtual uint uiSPN { get { return _uiSPN; } set { _uiSPN = value; } }

        public virtual string sName { get { return _sName; } set { _sName = value; } }

        public virtual string sDescription { get { return _sDescription; } set { _sDescription = value; } }

        public virtual string sUnit { get { return _sUnit; } set { _sUnit = value; } }

        public virtual ushort usBitSize { get { return _usBitSize; } set { _usBitSize = value; } }

        public virtual double dMin { get { return _dMin; } set { _dMin = value; } }

        public virtual double dMax { get { return _dMax; } set { _dMax = value; } }

        public virtual double dOffset { get { return _dOffset; } set { _dOffset = value; } }

        public virtual double dScaling { get { return _dScaling; } set { _dScaling = value; } }

        public virtual J1939Datatype eDatatype { get { return _eDatatype; } set { _eDatatype = value; } }

        public virtual bool bBigEndian { get { return _bBigEndian; } set { _bBigEndian = value; } }
    }
}
