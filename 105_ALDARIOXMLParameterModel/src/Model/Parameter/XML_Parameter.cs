using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using ALDARIO.Combivis.Utilities;
using ALDARIO.XMLParameterModel.Model.Enums;
using ALDARIO.XMLParameterModel.Utilites;

namespace ALDARIO.XMLParameterModel.Model.Parameter
{
    /// <summary>
    /// XML_Parameter
    /// </summary>
    public class XML_Parameter : XML_Parameter_Base
    {
        #region Public constructor
        public XML_Parameter()
        {
            SubParameterList = new List<XML_Parameter_Base>();
            SubIndex0Writeable = false;
            // The default type is VAR. Under that type, neither SubIndex0Writeable nor ArrayLength
            // is written.
            CANopenType = CANopenType.VAR;
            ConfigIDs = new List<int>();
        }
        #endregion

        #region Public properties

        /// <value>The address in Hex string format.</value>
        [XmlElement("Adr")]
        public string AddressHexString
        {
            get
            {
                // The address is written as at least four uppercase hex digits plus "h". For
                // example, 24576 becomes "6000h".
                return string.Format("{0:X4}h", this.Address);
            }
            set
            {
                // Reading accepts any form AldarioHexOrIntStringToInt parses.
                this.Address = ALDARIOAlgorithms.AldarioHexOrIntStringToInt(value);
            }
        }

        ///<value>PDO type of this parameter</value>
        [XmlElement("CANopenType")]
        public CANopenType CANopenType { get; set; }

        /// <value> true if it is possible to write sub index 0 </value>
        [XmlElement("SubIndex0Writeable")]
        public bool SubIndex0Writeable { get; set; }

        /// <value> if is an CANopenType.ARRAY (CANopen) the length of the array
        /// </value>
        [XmlElement("ArrayLength")]
        public int ArrayLength { get; set; }

        /// <value>The sub parameter list.</value>
        [XmlArray("SubParas")]
        [XmlArrayItem("SubPara")]
        public List<XML_Parameter_Base> SubParameterList { get; set; }

        /// <value>The config identifier list string.</value>
        [XmlElement("Founds")]
        public string ConfigIdListString
        {
            get
            {
                // The ids are written sorted ascending. For example, {7,2,7} becomes "2,7,7",
                // since duplicates are kept.
                return string.Join(",", ConfigIDs.OrderBy(x => x));
            }
            set
            {
                // Empty entries are dropped, the list is replaced, and non-integer text throws
                // FormatException.
                this.ConfigIDs = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x, NumberStyles.Integer)).ToList();
            }
        }

        /// <value>The configuration i ds.</value>
        [XmlIgnore]
        public List<int> ConfigIDs { get; set; }

        #endregion Public properties

        #region Protected internal elements
        /// <value>The address.</value>
        [XmlIgnore]
        public Int32 Address { get; set; }
        #endregion Protected internal elements

        #region Public methods

        /// <summary>
        /// Determines whether ShouldSerializeSubParameterList [is serializable].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is serializable]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldSerializeSubParameterList()
        {
            // A STRUCT always writes the SubParas wrapper, even when empty. Other types write it
            // only when sub-parameters exist. SubParameterList must not be null here.
            return CANopenType == CANopenType.STRUCT || SubParameterList.Count > 0;
        }

        /// <summary>
        /// Determines whether ShouldSerializeSubIndex0Writeable [is serializable].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is serializable]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldSerializeSubIndex0Writeable()
        {
            // This is written only for ARRAY. For other types, the value read back is the default
            // false.
            return CANopenType == CANopenType.ARRAY;
        }

        /// <summary>
        /// Determines whether [should serialize array length].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [should serialize array length]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldSerializeArrayLength()
        {
            // This is written only for ARRAY. For other types, ArrayLength reads back as 0.
            return CANopenType == CANopenType.ARRAY;
        }

        #endregion Public methods

        /// <summary>
        /// Gets the clone parameter.
        /// </summary>
        /// <returns></returns>
        public XML_Parameter GetCloneParameter()
        {
            // The copy goes through CloneXMLElements, so only members the XML mapping covers can
            // be relied on to carry over.
            return ALDARIOAlgorithms.CloneXMLElements<XML_Parameter>(this);
        }



    }
}
