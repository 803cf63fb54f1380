/*
 * Describes one configured I/O range: a named block of nCount entries of one datatype at an object
 * index, with a direction and a flag that forces it to start in a new PDO. Equality compares name,
 * datatype, count, flag and direction, while the hash uses only name and datatype, so equal ranges
 * always hash alike.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    public enum IORangeEnum
    {
        Input,  // ist dann fuer die Slave bzw. TX-PDOs
        Output  // ist dann fuer die Slave bzw. RX-PDOs
    }

    public class IORange : ICloneable
    {
        public IORangeEnum IOType = new IORangeEnum();
        public string stRangeName;
        public int nCount;
        public string stDatatype;
        public bool bForceNewPdo;
        public uint uiIndex;
        public List<ObjectDictionary.PDOObject> lPDOs = new List<ObjectDictionary.PDOObject>();

        public IORange()
        {
            nCount = 0;
            bForceNewPdo = true; // initialize with TRUE for backwards compatibility
            stRangeName = String.Empty;
            stDatatype = String.Empty;
        }

        public override bool Equals(object obj)
        {
            IORange ioRange = obj as IORange;

            return ioRange != null &&
                   stRangeName == ioRange.stRangeName &&
                   stDatatype == ioRange.stDatatype &&
                   nCount == ioRange.nCount &&
                   bForceNewPdo == ioRange.bForceNewPdo &&
                   IOType == ioRange.IOType;
        }

        public override int GetHashCode()
        {
          return ( stRangeName.GetHashCode() ^
                   stDatatype.GetHashCode() );
        }
        
        /// <summary>
        /// Shallow copy: the clone shares the same lPDOs list instance as the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
