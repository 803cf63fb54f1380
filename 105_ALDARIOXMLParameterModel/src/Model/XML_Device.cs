/*
 * Describes one device header as serialized under FileHeaders/Header: a configuration ID, group
 * and type names, a set of short register addresses and definition values, plus a list of
 * functionality ID/value pairs. The constructor sets the defaults that the ShouldSerialize methods
 * compare against, so those values stay out of the XML unless
 * SerializationSettings.ShouldSerializeDefaultValues is on. SourceFile lives only in memory, and
 * GetClone copies the instance through the CloneXMLElements extension.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ALDARIO.Combivis.Utilities;
using ALDARIO.XMLParameterModel.Utilites;

namespace ALDARIO.XMLParameterModel.Model
{
    public class XML_Device
    {
        public XML_Device()
        {
            GroupName = string.Empty;
            TypeName = string.Empty;
            // -1 marks an unset address; this property has no ShouldSerialize method, so it is
            // always written, -1 included.
            StartProgramAddress = -1;
            StatusAddress = -1;
            // Equals 0x21, the value ShouldSerializeOnlineDefinition leaves out.
            OnlineDefinition = 33;
            Functionalities = new List<XML_DeviceFunctionality>();
        }
        [XmlElement("Cfgid")]
        public int ConfigID { get; set; }
        [XmlElement("Groupname")]
        public string GroupName { get; set; }
        [XmlElement("Typename")]
        public string TypeName { get; set; }
        [XmlElement("AdrPassword")]
        public short PasswordAddress { get; set; }
        [XmlElement("AdrSetPtr")]
        public short SetPointerAddress { get; set; }
        [XmlElement("AdrActSet")]
        public short ActiveSetAddress { get; set; }
        [XmlElement("AdrStartPgm")] 
        public short StartProgramAddress { get; set; }

        [XmlElement("AdrSavePara")]
        public short SaveParameterAddress { get; set; }
        [XmlElement("StartProgram")]
        public int StartProgram { get; set; }
        [XmlElement("SavePara")]
        public int SaveParameter { get; set; }
        [XmlElement("MaxSet")]
        public int MaxSet { get; set; }
        [XmlElement("CpCount")]
        public int CpCount { get; set; }
        [XmlElement("CpDefinition")]
        public short CpDefinition { get; set; }
        [XmlElement("OfflineDefinition")]
        public short OfflineDefinition { get; set; }
        [XmlElement("OnlineDefinition")]
        public short OnlineDefinition { get; set; }
        [XmlElement("AdrStatus")]
        public short StatusAddress { get; set; }
        [XmlElement("AdrStartParameter")]
        public short StartParameterAddress { get; set; }

        [XmlArray("Functionalities")]
        [XmlArrayItem("Functionality")]
        public List<XML_DeviceFunctionality> Functionalities { get; set; }

        #region ShouldSerialize
        public bool ShouldSerializeOnlineDefinition()
        {
            // 0x21 is 33, the constructor default, so the element appears only when changed: 34 is
            // written, 33 is not.
            return (OnlineDefinition != 0x21);
        }

        public bool ShouldSerializeStatusAddress()
        {
            // Zero and negative values, including the -1 constructor default, are omitted unless
            // the global flag forces default values out; StartParameterAddress below follows the
            // same rule with a default of 0.
            return SerializationSettings.ShouldSerializeDefaultValues || StatusAddress > 0;
        }

        public bool ShouldSerializeStartParameterAddress()
        {
            return SerializationSettings.ShouldSerializeDefaultValues || StartParameterAddress > 0;
        }

        public bool ShouldSerializeFunctionalities()
        {
            return Functionalities != null && Functionalities.Count > 0;
        }
        #endregion
        #region File Read
        /// <summary>
        /// XmlIgnore keeps this out of both reading and writing.
        /// </summary>
        [XmlIgnore]
        public string SourceFile { get; set; }
        #endregion

        #region Clone
        public XML_Device GetClone()
        {
            return this.CloneXMLElements();
        }
        #endregion
    }
}
