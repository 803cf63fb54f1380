/*
 * Stores a KNX data point type and subtype pair and formats it as a DPT label. Only type 5
 * includes its subtype in the text; every other type prints a wildcard.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorKNX
{
    class KNXDatatype
    {

        internal KNXDatatype()
        {
        }

        internal KNXDatatype(ushort usType, ushort usSubType)
        {
            Type = usType;
            SubType = usSubType;
        }

        internal ushort Type { get; set; }
        internal ushort SubType { get; set; }

         /// <summary>
         /// For example, (5, 1) gives "DPT 5.001", and (9, 3) gives "DPT 9.*".
         /// </summary>
         public override string ToString()
        {
            if (Type != 5) return string.Format("DPT {0}.*", Type);
            return string.Format("DPT {0}.{1}", Type, SubType.ToString().PadLeft(3, '0'));
        }
    }
}
