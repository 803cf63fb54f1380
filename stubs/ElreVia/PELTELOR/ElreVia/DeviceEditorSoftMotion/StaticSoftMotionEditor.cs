// Stand-in of the host (IDE core) type StaticSoftMotionEditor: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// The motion-axis device editor's mapping of the drive's process data: one row per mapped
    /// object with its name, value, object index and subindex, bit offset, bit length and I/O
    /// address.
    /// </summary>
    public class StaticSoftMotionEditor
    {
        readonly List<string[]> _mappingTable = new List<string[]>();

        /// <summary>The rows of the mapping table: name, value, index:subindex, bit offset, bit length, address.</summary>
        public IList<string[]> MappingTable
        {
            get { return _mappingTable; }
        }

        /// <summary>
        /// Fills the mapping table from the mapped objects, given as data elements whose values
        /// are the objects' mapping entries (16#iiiissll: index, subindex, bit length), starting at
        /// the byte address <paramref name="nStartByte"/> of the I/O image.
        /// </summary>
        internal void SetMappingTable(IList<IDataElement> mappedObjects, int nStartByte, bool bInput)
        {
            _mappingTable.Clear();
            string stPrefix = bInput ? "%IB" : "%QB";
            int nBitOffset = 0;
            for (int i = 0; i < mappedObjects.Count; i++)
            {
                IDataElement element = mappedObjects[i];
                string stName = element.VisibleName;
                string stEntry = element.Value;
                string stDigits = stEntry.StartsWith("16#") ? stEntry.Substring(3) : stEntry;
                uint uiEntry = uint.Parse(stDigits, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                int nObjectIndex = (int)(uiEntry >> 16);
                int nSubIndex = (int)((uiEntry >> 8) & 0xFF);
                int nBitLength = (int)(uiEntry & 0xFF);
                int nByte = nStartByte + nBitOffset / 8;
                string stAddress = stPrefix + nByte.ToString(CultureInfo.InvariantCulture);
                int nSub = nSubIndex;
                _mappingTable.Add(new[] { stName, stEntry, "16#" + nObjectIndex.ToString("X4") + ":" + nSub.ToString("X"), nBitOffset.ToString(CultureInfo.InvariantCulture), nBitLength.ToString(CultureInfo.InvariantCulture), stAddress });
                nBitOffset += nBitLength;
            }
        }

        /// <summary>The CANopen address string of a mapped object: 16#index:subindex of its mapping entry.</summary>
        internal string EnterMappedIOAddressStringCANopen(IDataElement mappedObject)
        {
            string stEntry = mappedObject.Value;
            string stDigits = stEntry.StartsWith("16#") ? stEntry.Substring(3) : stEntry;
            uint uiEntry = uint.Parse(stDigits, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return "16#" + (uiEntry >> 16).ToString("X4") + ":16#" + ((uiEntry >> 8) & 0xFF).ToString("X2");
        }
    }
}
