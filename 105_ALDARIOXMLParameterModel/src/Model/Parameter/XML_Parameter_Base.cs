/*
 * Holds one parameter description as XmlSerializer reads and writes it: its limits, default value,
 * property bit sets, scaling values, ID text and up to eight language names. Setters normalize
 * text, so IDText and all names except Name6 never return null, and the names are trimmed. The
 * Russian name is stored in Name6Xml, and Name6 converts it through ALDARIOAlgorithms on every
 * read and write. The ShouldSerialize methods leave out elements that still hold their default
 * value or an empty name, so the constructor's defaults must match the values those methods test.
 */
using System;
using ALDARIO.Combivis.Utilities;
using ALDARIO.XMLParameterModel.Model.Enums;
using ALDARIO.XMLParameterModel.Utilites;

namespace ALDARIO.XMLParameterModel.Model.Parameter
{
    public class XML_Parameter_Base : IParaDesciptionMultiLanguageItem
    {
        #region private member variables

        /// <summary>
        /// Set to empty by the constructor, so IDText returns no null even before any XML is read.
        /// </summary>
        private string _idText;
        /// <summary>
        /// Each name field starts empty; there is no field for name 6, whose text is kept in
        /// Name6Xml instead.
        /// </summary>
        private string _name1 = string.Empty;
        private string _name2 = string.Empty;
        private string _name3 = string.Empty;
        private string _name4 = string.Empty;
        private string _name5 = string.Empty;
        private string _name7 = string.Empty;
        private string _name8 = string.Empty;

        #endregion

        /// <summary>
        /// XmlSerializer builds objects through this parameterless constructor, so an element
        /// missing from the XML keeps these values; Multiplier and Divisor start at 1, the same
        /// value ShouldSerializeMultiplier and ShouldSerializeDivisor treat as default, so writing
        /// and reading back keeps them at 1.
        /// </summary>
        public XML_Parameter_Base()
        {
            Multiplier = 1;
            Divisor = 1;
            IDText = string.Empty;
        }

        /// <summary>
        /// Index in description file for multi language file
        /// </summary>
        [System.Xml.Serialization.XmlElement("PTIndex")]
        public int PlainTextIndex { get; set; }

        /// <summary>
        /// The minimum limit
        /// </summary>
        [System.Xml.Serialization.XmlElement("LowerLim")]
        public int LowerLimit { get; set; }

        /// <summary>
        /// The maximum limit
        /// </summary>
        [System.Xml.Serialization.XmlElement("UpperLim")]
        public int UpperLimit { get; set; }

        /// <summary>
        /// Default value of the parameter
        /// </summary>
        [System.Xml.Serialization.XmlElement("DefVal")]
        public int DefaultValue { get; set; }
        /// <summary>
        /// First area of bit set
        /// </summary>
        [System.Xml.Serialization.XmlElement("Prop1")]
        public long Properties1 { get; set; }

        /// <summary>
        /// Second area of bit set
        /// </summary>
        [System.Xml.Serialization.XmlElement("Prop2")]
        public long Properties2 { get; set; }
        /// <summary>
        /// Value to Multiplicate
        /// </summary>
        [System.Xml.Serialization.XmlElement("Multiplier")]
        public int Multiplier { get; set; }

        /// <summary>
        /// Divide by this value
        /// </summary>
        [System.Xml.Serialization.XmlElement("Divisor")]
        public int Divisor { get; set; }

        /// <summary>
        /// Offset
        /// </summary>
        [System.Xml.Serialization.XmlElement("Offset")]
        public int Offset { get; set; }
        /// <summary>
        /// Norm flags
        /// </summary>
        [System.Xml.Serialization.XmlElement("NormFlags")]
        public int NormFlags { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        [System.Xml.Serialization.XmlElement("IDtxt")]
        public string IDText
        {
            get
            {
                return _idText;
            }
            set
            {
                //* fixing null values
                _idText = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Name 1
        /// </summary>
        [System.Xml.Serialization.XmlElement("Name1")]
        public string Name1
        {
            // The ?? only guards the field's own state, since the setter already turns null into
            // empty; the setter also trims, so "  Speed " is stored as "Speed".
            get { return _name1 ?? string.Empty; }
            set { _name1 = (null == value) ? string.Empty : value.Trim(); }
        }

        /// <summary>
        /// Name 2
        /// </summary>
        [System.Xml.Serialization.XmlElement("Name2")]
        public string Name2
        {
            get { return _name2 ?? string.Empty; }
            set { _name2 = (null == value) ? string.Empty : value.Trim(); }
        }

        /// <summary>
        /// Name 3
        /// </summary>
        [System.Xml.Serialization.XmlElement("Name3")]
        public string Name3
        {
            get { return _name3 ?? string.Empty; }
            set { _name3 = (null == value) ? string.Empty : value.Trim(); }
        }

        /// <summary>
        /// Name 4
        /// </summary>
        [System.Xml.Serialization.XmlElement("Name4")]
        public string Name4
        {
            get { return _name4 ?? string.Empty; }
            set { _name4 = (null == value) ? string.Empty : value.Trim(); }
        }

        /// <summary>
        /// Name 5
        /// </summary>
        [System.Xml.Serialization.XmlElement("Name5")]
        public string Name5
        {
            get { return _name5 ?? string.Empty; }
            set { _name5 = (null == value) ? string.Empty : value.Trim(); }
        }

        /// <summary>
        /// Name 6 for Russian.
        /// The XML holds the text in a European code page; Name6 converts it
        /// to the Cyrillic code page when read and back when written.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Name6")]
        public string Name6Xml { get; set; }
        /// <summary>
        /// Kept out of the XML, so only Name6Xml is written, in its European code page form.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string Name6
        {
            get
            {
                // Converted on each read and not cached, so a direct change to Name6Xml shows up
                // here at once.
                return ALDARIOAlgorithms.ConvertToCyrillicCodepage(Name6Xml);
            }
            set
            {
                // Null becomes empty without conversion; any other text is trimmed first and then
                // converted, so Name6Xml holds the European code page form.
                Name6Xml = (null == value) ? string.Empty : ALDARIOAlgorithms.ConvertFromCyrillicToEuropeanCodepage(value.Trim());
            }
        }

        /// <summary>
        /// Name 7
        /// </summary>
        [System.Xml.Serialization.XmlElement("Name7")]
        public string Name7
        {
            get { return _name7 ?? string.Empty; }
            set { _name7 = (null == value) ? string.Empty : value.Trim(); }
        }

        /// <summary>
        /// Name 8
        /// </summary>
        [System.Xml.Serialization.XmlElement("Name8")]
        public string Name8
        {
            get { return _name8 ?? string.Empty; }
            set { _name8 = (null == value) ? string.Empty : value.Trim(); }
        } 

        /// <summary>
        /// Special display format
        /// </summary>
        [System.Xml.Serialization.XmlElement("SpecialDisplayFormat")]
        public SpecialDisplayFormat SpecialDisplayFormat_XML { get; set; }
        /// <summary>
        /// XmlSerializer calls ShouldSerialize plus the member name before writing that member and
        /// omits the element when it returns false; here DEFAULT, value 0, is left out.
        /// </summary>
        public bool ShouldSerializeSpecialDisplayFormat_XML()
        {
            return SpecialDisplayFormat_XML != 0;
        }
        public bool ShouldSerializeMultiplier()
        {
            // Omitted at 1, the constructor's default, so a missing element reads back as 1.
            return Multiplier != 1;
        }
        public bool ShouldSerializeDivisor()
        {
            return Divisor != 1;
        }
        public bool ShouldSerializeOffset()
        {
            // Offset has no constructor default; it starts at the int default 0, which is also the
            // value left out.
            return Offset != 0;
        }
        public bool ShouldSerializeIDText()
        {
            // IDText never returns null, so this omits only an empty ID.
            return !string.IsNullOrEmpty(IDText);
        }

        /// <summary>
        /// Name1 has no such method and is always written. Empty names are left out unless the
        /// shared flag SerializationSettings.ShouldSerializeEmptyNames is set, in which case they
        /// are written as empty elements.
        /// </summary>
        public bool ShouldSerializeName2()
        {
            return !string.IsNullOrEmpty(Name2) || SerializationSettings.ShouldSerializeEmptyNames;
        }

        public bool ShouldSerializeName3()
        {
            return !string.IsNullOrEmpty(Name3) || SerializationSettings.ShouldSerializeEmptyNames;
        }

        public bool ShouldSerializeName4()
        {
            return !string.IsNullOrEmpty(Name4) || SerializationSettings.ShouldSerializeEmptyNames;
        }

        public bool ShouldSerializeName5()
        {
            return !string.IsNullOrEmpty(Name5) || SerializationSettings.ShouldSerializeEmptyNames;
        }

        public bool ShouldSerializeName6()
        {
            // Tests the converted Name6 value rather than Name6Xml, so each call runs the code
            // page conversion.
            return !string.IsNullOrEmpty(Name6) || SerializationSettings.ShouldSerializeEmptyNames;
        }

        public bool ShouldSerializeName7()
        {
            return !string.IsNullOrEmpty(Name7) || SerializationSettings.ShouldSerializeEmptyNames;
        }

        public bool ShouldSerializeName8()
        {
            return !string.IsNullOrEmpty(Name8) || SerializationSettings.ShouldSerializeEmptyNames;
        }


        /// <summary>
        /// Delegates to ALDARIOAlgorithms.CloneXMLElements with XML_Parameter_Base as the type
        /// argument, so the result is typed as the base class even when called on a derived
        /// instance.
        /// </summary>
        public XML_Parameter_Base GetCloneBase()
        {
            return Combivis.Utilities.ALDARIOAlgorithms.CloneXMLElements<XML_Parameter_Base>(this);
        }
    }
}
