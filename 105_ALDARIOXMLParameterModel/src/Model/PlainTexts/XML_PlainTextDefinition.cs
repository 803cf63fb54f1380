using System.Collections.Generic;
using System.Xml.Serialization;
using ALDARIO.XMLParameterModel.Utilites;
using ALDARIO.Combivis.Utilities;

namespace ALDARIO.XMLParameterModel.Model.PlainTexts
{
    /// <summary>
    /// XML_PlainTextDefinition
    /// </summary>
    public class XML_PlainTextDefinition : IParaDesciptionMultiLanguageItem
    {
        public XML_PlainTextDefinition()
        {
            // The list starts empty, so reading a definition without <Sub> elements leaves an
            // empty list, not null.
            this.SubDefinitions = new List<XML_PlainTextSubDefinition>();
        }

        /// <value>The bit mask.</value>
        [XmlElement("BitMask")]
        public int BitMask
        {
            get; set;
        }

        [XmlElement("Name1")]
        public string Name1
        {
            // A null field reads back as an empty string.
            get { return this._name1 == null ? string.Empty : this._name1; }
            // Trimming means surrounding whitespace from the file is never kept.
            set { this._name1 = value == null ? string.Empty : value.Trim(); }
        }
        string _name1 = string.Empty;

        [XmlElement("Name2")]
        public string Name2
        {
            get { return this._name2 == null ? string.Empty : this._name2; }
            set { this._name2 = value == null ? string.Empty : value.Trim(); }
        }
        string _name2 = string.Empty;

        [XmlElement("Name3")]
        public string Name3
        {
            get { return this._name3 == null ? string.Empty : this._name3; }
            set { this._name3 = value == null ? string.Empty : value.Trim(); }
        }
        string _name3 = string.Empty;

        [XmlElement("Name4")]
        public string Name4
        {
            get { return this._name4 == null ? string.Empty : this._name4; }
            set { this._name4 = value == null ? string.Empty : value.Trim(); }
        }
        string _name4 = string.Empty;

        [XmlElement("Name5")]
        public string Name5
        {
            get { return this._name5 == null ? string.Empty : this._name5; }
            set { this._name5 = value == null ? string.Empty : value.Trim(); }
        }
        string _name5 = string.Empty;

        /// <summary>
        /// Only this converted form appears in XML. Name6 is the readable view of it.
        /// </summary>
        [XmlElement("Name6")]
        public string Name6Xml { get; set; }
        /// <value>The name6.</value>
        [XmlIgnore]
        public string Name6
        {
            get
            {
                // This converts on every read.
                return Name6Xml.ConvertToCyrillicCodepage();
            }
            set
            {
                // The text is trimmed first, and null is stored as an empty string without
                // conversion.
                Name6Xml = (value == null) ? string.Empty : value.Trim().ConvertFromCyrillicToEuropeanCodepage();
            }
        }
        /// <value>The name7.</value>
        [XmlElement("Name7")]
        public string Name7
        {
            get { return this._name7 == null ? string.Empty : this._name7; }
            set { this._name7 = value == null ? string.Empty : value.Trim(); }
        }
        string _name7 = string.Empty;

        [XmlElement("Name8")]
        public string Name8
        {
            get { return this._name8 == null ? string.Empty : this._name8; }
            set { this._name8 = value == null ? string.Empty : value.Trim(); }
        }
        string _name8 = string.Empty;

        /// <summary>
        /// Sub-entries are written as repeated &lt;Sub&gt; elements with no wrapper.
        /// </summary>
        [XmlElement("Sub")]
        public List<XML_PlainTextSubDefinition> SubDefinitions { get; set; }

        #region ShouldSerialize... functions
        /// <summary>
        /// Determines whether [should serialize name2].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [should serialize name2]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldSerializeName2()
        {
            // Empty names are left out of the file unless the global setting requests them. Name1
            // has no such method and is always written.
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
            // This checks the converted Name6 value, not the raw XML form.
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
    }
}
