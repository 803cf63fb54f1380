using ALDARIO.Combivis.Utilities;
using ALDARIO.XMLParameterModel.Utilites;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace ALDARIO.XMLParameterModel.Model
{
    /// <summary>
    /// A documentation name in up to eight languages, with the configuration ids it applies to.
    /// Every NameN getter except Name6 returns an empty string rather than null, and every setter
    /// trims.
    /// </summary>
    public class XML_DocumentationSettings : IParaDesciptionMultiLanguageItem
    {
        #region c'tor

        /// <summary>
        /// Initializes a new instance of the <see cref="XML_DocumentationSettings"/> class.
        /// </summary>
        public XML_DocumentationSettings()
        {
            // DisplayName has no null guard, so it is set to an empty string here.
            DisplayName = string.Empty;
            ConfigIDs = new List<int>();
        }

        #endregion c'tor

        #region Public properties

        /// <value>The name of the display.</value>
        [XmlElement("DisplayName")]
        public string DisplayName { get; set; }

        /// <value>The name1.</value>
        [XmlElement("Name1")]
        public string Name1
        {
            // A null field still reads back as an empty string, so callers never have to check for
            // null.
            get { return _name1 == null ? string.Empty : _name1; }
            // Trimming here means " Motor " is stored and written to XML as "Motor".
            set { _name1 = value == null ? string.Empty : value.Trim(); }
        }
        string _name1 = string.Empty;

        /// <value>The name2.</value>
        [XmlElement("Name2")]
        public string Name2
        {
            get { return _name2 == null ? string.Empty : _name2; }
            set { _name2 = value == null ? string.Empty : value.Trim(); }
        }
        string _name2 = string.Empty;

        /// <value>The name3.</value>
        [XmlElement("Name3")]
        public string Name3
        {
            get { return _name3 == null ? string.Empty : _name3; }
            set { _name3 = value == null ? string.Empty : value.Trim(); }
        }
        string _name3 = string.Empty;

        /// <value>The name4.</value>
        [XmlElement("Name4")]
        public string Name4
        {
            get { return _name4 == null ? string.Empty : _name4; }
            set { _name4 = value == null ? string.Empty : value.Trim(); }
        }
        string _name4 = string.Empty;

        /// <value>The name5.</value>
        [XmlElement("Name5")]
        public string Name5
        {
            get { return _name5 == null ? string.Empty : _name5; }
            set { _name5 = value == null ? string.Empty : value.Trim(); }
        }
        string _name5 = string.Empty;

        /// <value>The name6.</value>
        [XmlElement("Name6")]
        public string Name6Xml { get; set; }
        /// <value>The name6.</value>
        [XmlIgnore]
        public string Name6
        {
            get
            {
                // The text is converted again on every read. The result is not cached.
                return Name6Xml.ConvertToCyrillicCodepage();
            }
            set
            {
                // The text is trimmed before conversion, and null becomes an empty string rather
                // than being converted.
                Name6Xml = (value == null) ? string.Empty : value.Trim().ConvertFromCyrillicToEuropeanCodepage();
            }
        }

        /// <value>The name7.</value>
        [XmlElement("Name7")]
        public string Name7
        {
            get { return _name7 == null ? string.Empty : _name7; }
            set { _name7 = value == null ? string.Empty : value.Trim(); }
        }
        string _name7 = string.Empty;

        /// <value>The name8.</value>
        [XmlElement("Name8")]
        public string Name8
        {
            get { return _name8 == null ? string.Empty : _name8; }
            set { _name8 = value == null ? string.Empty : value.Trim(); }
        }
        string _name8 = string.Empty;

        /// <value>The config identifier list string.</value>
        [XmlElement("Founds")]
        public string ConfigIdListString
        {
            get
            {
                // The ids are written in ascending order, so {5,1,3} becomes "1,3,5" and the file
                // output is stable. An empty list writes an empty string.
                return string.Join(",", ConfigIDs.OrderBy(x => x));
            }
            set
            {
                // Empty entries are dropped, so "1,,3," gives [1,3]. Duplicates are kept.
                // NumberStyles.Integer allows surrounding whitespace and a sign, so " 2" parses as
                // 2. Any other non-integer text throws FormatException. The whole list is
                // replaced, not merged.
                this.ConfigIDs = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x, NumberStyles.Integer)).ToList();
            }
        }
        /// <value>The configuration i ds.</value>
        [XmlIgnore]
        public List<int> ConfigIDs { get; set; }
        #endregion Public properties

        #region Public methods

        #region ShouldSerialize... functions
        /// <summary>
        /// Determines whether [should serialize name2].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [should serialize name2]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldSerializeName2()
        {
            // XmlSerializer calls ShouldSerialize<Name> by naming convention. An empty name is
            // left out of the file unless the global setting asks for empty names. Name1 has no
            // such method, so it is always written.
            return !string.IsNullOrEmpty(Name2) || SerializationSettings.ShouldSerializeEmptyNames;
        }
        /// <summary>
        /// Determines whether [should serialize name3].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [should serialize name3]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldSerializeName3()
        {
            return !string.IsNullOrEmpty(Name3) || SerializationSettings.ShouldSerializeEmptyNames;
        }
        /// <summary>
        /// Determines whether [should serialize name4].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [should serialize name4]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldSerializeName4()
        {
            return !string.IsNullOrEmpty(Name4) || SerializationSettings.ShouldSerializeEmptyNames;
        }
        /// <summary>
        /// Determines whether [should serialize name5].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [should serialize name5]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldSerializeName5()
        {
            return !string.IsNullOrEmpty(Name5) || SerializationSettings.ShouldSerializeEmptyNames;
        }
        /// <summary>
        /// Determines whether [should serialize name6].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [should serialize name6]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldSerializeName6()
        {
            // This checks the converted Name6 value, not the raw Name6Xml.
            return !string.IsNullOrEmpty(Name6) || SerializationSettings.ShouldSerializeEmptyNames;
        }
        /// <summary>
        /// Determines whether [should serialize name7].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [should serialize name7]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldSerializeName7()
        {
            return !string.IsNullOrEmpty(Name7) || SerializationSettings.ShouldSerializeEmptyNames;
        }
        /// <summary>
        /// Determines whether [should serialize name8].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [should serialize name8]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldSerializeName8()
        {
            return !string.IsNullOrEmpty(Name8) || SerializationSettings.ShouldSerializeEmptyNames;
        }
        #endregion

        /// <summary>
        /// Gets the clone.
        /// </summary>
        /// <returns></returns>
        public XML_DocumentationSettings GetClone()
        {
            // The copy goes through CloneXMLElements, so only members the XML mapping covers can
            // be relied on to carry over.
            return ALDARIOAlgorithms.CloneXMLElements<XML_DocumentationSettings>(this);
        }
        #endregion Public methods
    }
}
