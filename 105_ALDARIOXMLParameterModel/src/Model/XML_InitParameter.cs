using ALDARIO.Combivis.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace ALDARIO.XMLParameterModel.Model
{
    /// <summary>
    /// An init parameter entry: an address plus the configuration ids it applies to.
    /// </summary>
    public class XML_InitParameter
    {
        public XML_InitParameter()
        {
            ConfigIDs = new List<int>();
        }

        [XmlElement("Adr")]
        public string AddrHex
        {
            get
            {
                // The address is written as at least four uppercase hex digits with a trailing
                // "h". For example, 0x2A1 becomes "02A1h". Negative values print as two's
                // complement, so -1 becomes "FFFFFFFFh".
                return string.Format("{0:X4}h", this.Address);
            }
            set
            {
                // Reading accepts any form AldarioHexOrIntStringToInt parses, so the text read
                // need not match the "h" form written.
                this.Address = ALDARIOAlgorithms.AldarioHexOrIntStringToInt(value);
            }
        }

        /// <value>The address.</value>
        [XmlIgnore]
        public Int32 Address { get; set; }

        /// <value>The config identifier list string.</value>
        [XmlElement("Founds")]
        public string ConfigIdListString
        {
            get
            {
                // The ids are written sorted ascending, so the output order is stable.
                return string.Join(",", ConfigIDs.OrderBy(x => x));
            }
            set
            {
                // Empty entries are dropped, and non-integer text throws FormatException.
                this.ConfigIDs = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x, NumberStyles.Integer)).ToList();
            }
        }

        /// <value>The configuration i ds.</value>
        [XmlIgnore]
        public List<int> ConfigIDs { get; set; }
    }
}
