namespace ALDARIO.XMLParameterModel.Model.PlainTexts
{
    using System;
    using ALDARIO.XMLParameterModel.Utilites;
    using ALDARIO.Combivis.Utilities;
    using System.Xml.Serialization;

    /// <summary>
    /// One value entry of a plain-text definition, with names in up to eight languages. Getters
    /// never return null, and setters trim.
    /// </summary>
    public class XML_PlainTextSubDefinition : IParaDesciptionMultiLanguageItem
    {
        [XmlElement("Val")]
        public int Value { get; set; }

        [XmlElement("PTType")]
        public Byte PlainTextType { get; set; }

        [XmlElement("Name1")]
        public string Name1
        {
            // A null field still reads back as an empty string.
            get { return this._name1 == null ? string.Empty : this._name1; }
            // Input is trimmed, so "  On " is stored as "On".
            set { this._name1 = value == null ? string.Empty : value.Trim(); }
        }
        private string _name1 = string.Empty;

        [XmlElement("Name2")]
        public string Name2
        {
            get { return this._name2 == null ? string.Empty : this._name2; }
            set { this._name2 = value == null ? string.Empty : value.Trim(); }
        }
        private string _name2 = string.Empty;

        [XmlElement("Name3")]
        public string Name3
        {
            get { return this._name3 == null ? string.Empty : this._name3; }
            set { this._name3 = value == null ? string.Empty : value.Trim(); }
        }
        private string _name3 = string.Empty;

        [XmlElement("Name4")]
        public string Name4
        {
            get { return this._name4 == null ? string.Empty : this._name4; }
            set { this._name4 = value == null ? string.Empty : value.Trim(); }
        }
        private string _name4 = string.Empty;

        [XmlElement("Name5")]
        public string Name5
        {
            get { return this._name5 == null ? string.Empty : this._name5; }
            set { this._name5 = value == null ? string.Empty : value.Trim(); }
        }
        private string _name5 = string.Empty;

        /// <summary>
        /// Only this raw, converted form is written to and read from XML.
        /// </summary>
        [XmlElement("Name6")]
        public string Name6Xml { get; set; }
        /// <value>The name6.</value>
        [XmlIgnore]
        public string Name6
        {
            get
            {
                // The text is converted to the Cyrillic codepage each time it is read.
                return Name6Xml.ConvertToCyrillicCodepage();
            }
            set
            {
                // The text is trimmed before conversion, and null is stored as an empty string.
                Name6Xml = (value == null) ? string.Empty : value.Trim().ConvertFromCyrillicToEuropeanCodepage();
            }
        }
        [XmlElement("Name7")]
        public string Name7
        {
            get { return this._name7 == null ? string.Empty : this._name7; }
            set { this._name7 = value == null ? string.Empty : value.Trim(); }
        }
        private string _name7 = string.Empty;

        [XmlElement("Name8")]
        public string Name8
        {
            get { return this._name8 == null ? string.Empty : this._name8; }
            set { this._name8 = value == null ? string.Empty : value.Trim(); }
        }
        private string _name8 = string.Empty;
        #region ShouldSerialize... functions
        /// <summary>
        /// Determines whether [should serialize name2].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [should serialize name2]; otherwise, <c>false</c>.
        /// </returns>
        public bool ShouldSerializeName2()
        {
            // XmlSerializer calls this by naming convention. Empty names are omitted unless the
            // global setting asks for empty names. Name1 is always written.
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
            // This tests the converted Name6 value rather than Name6Xml.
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
