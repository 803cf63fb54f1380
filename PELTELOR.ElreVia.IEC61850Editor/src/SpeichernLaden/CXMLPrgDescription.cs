// Written for this build: 170's program description (the editor's texts and tool tips by element name and language,
// the descriptions of the IEC 61850 abbreviations, the value lists of its properties, and the property catalogue of
// the server model's classes that CGlobal.GetMyProperties hands out). The description's file was not shipped; this
// build reads its own layout (see PrgDescription.xml, compiled into the part as its default description).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden
{
    /// <summary>
    /// The program description. Layout:
    /// <c>&lt;IEC61850PrgDescription&gt;</c> with
    /// <c>&lt;Texts lang=".."&gt;&lt;Text name=".." tooltip=".."&gt;text&lt;/Text&gt;</c>,
    /// <c>&lt;Abbreviations lang=".."&gt;&lt;Abbreviation name=".."&gt;description&lt;/Abbreviation&gt;</c>,
    /// <c>&lt;Enums&gt;&lt;Enum name=".."&gt;&lt;Entry id=".."&gt;value&lt;/Entry&gt;</c> and
    /// <c>&lt;Classes&gt;&lt;Class name=".."&gt;&lt;Property name form type default min max hor ver condition conditionType save&gt;</c>
    /// with <c>&lt;Description lang label tooltip&gt;text&lt;/Description&gt;</c> children.
    /// A text missing in the editor's language is taken from English, and else is the element name itself.
    /// </summary>
    public static class CXMLPrgDescription
    {
        /// <summary>The name of the default description compiled into the part.</summary>
        public const string DEFAULT_RESOURCE = "PELTELOR.ElreVia.IEC61850Editor.PrgDescription.xml";

        const string FALLBACK_LANGUAGE = "en";

        static readonly Dictionary<string, Dictionary<string, CXMLManager.stcLanguageText>> s_texts = new Dictionary<string, Dictionary<string, CXMLManager.stcLanguageText>>();
        static readonly Dictionary<string, Dictionary<string, string>> s_abbreviations = new Dictionary<string, Dictionary<string, string>>();
        static readonly Dictionary<string, CdesEnum> s_enums = new Dictionary<string, CdesEnum>();
        static bool s_bLoaded;

        /// <summary>A value list of properties shown in a combo box.</summary>
        public class CdesEnum
        {
            public string Name { get; set; }
            public List<CdesEnumEntry> EnumList { get; set; }
            public CdesEnum()
            {
                EnumList = new List<CdesEnumEntry>();
            }
        }

        /// <summary>One value of a value list.</summary>
        public class CdesEnumEntry
        {
            public int ID { get; set; }
            public string Value { get; set; }
        }

        /// <summary>Reads the description file; false when there is none (the description stays as it was).</summary>
        public static bool ReadXMLFile(string sPath)
        {
            if (string.IsNullOrEmpty(sPath) || !File.Exists(sPath))
                return false;
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(sPath);
            Load(doc);
            return true;
        }

        /// <summary>Reads the default description compiled into the part, once (later calls keep what was read).</summary>
        public static void EnsureLoaded()
        {
            if (s_bLoaded)
                return;
            using (Stream stream = typeof(CXMLPrgDescription).Assembly.GetManifestResourceStream(DEFAULT_RESOURCE))
            {
                if (stream == null)
                    throw new InvalidOperationException("The default program description " + DEFAULT_RESOURCE + " is not in the part.");
                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(stream);
                Load(doc);
            }
        }

        /// <summary>
        /// Replaces the description with the document's: texts, abbreviations, value lists and the property
        /// catalogue of the classes (CGlobal.gslPropertyList).
        /// </summary>
        public static void Load(XmlDocument doc)
        {
            if (doc == null)
                throw new ArgumentNullException("doc");
            XmlElement root = doc.DocumentElement;
            if (root == null || root.Name != "IEC61850PrgDescription")
                throw new FormatException("The program description's root element must be IEC61850PrgDescription.");
            s_texts.Clear();
            s_abbreviations.Clear();
            s_enums.Clear();
            CGlobal.gslPropertyList.Clear();
            foreach (XmlElement section in root.ChildNodes.OfElements())
            {
                switch (section.Name)
                {
                    case "Texts":
                        foreach (XmlElement text in section.ChildNodes.OfElements())
                        {
                            var entry = new CXMLManager.stcLanguageText { sText = text.InnerText, sTooltip = text.GetAttribute("tooltip") };
                            Table(s_texts, Language(section))[text.GetAttribute("name")] = entry;
                        }
                        break;
                    case "Abbreviations":
                        foreach (XmlElement abbreviation in section.ChildNodes.OfElements())
                            Table(s_abbreviations, Language(section))[abbreviation.GetAttribute("name")] = abbreviation.InnerText;
                        break;
                    case "Enums":
                        foreach (XmlElement enumElement in section.ChildNodes.OfElements())
                        {
                            var cEnum = new CdesEnum { Name = enumElement.GetAttribute("name") };
                            foreach (XmlElement value in enumElement.ChildNodes.OfElements())
                                cEnum.EnumList.Add(new CdesEnumEntry { ID = Convert.ToInt32(value.GetAttribute("id")), Value = value.InnerText });
                            s_enums[cEnum.Name] = cEnum;
                        }
                        break;
                    case "Classes":
                        foreach (XmlElement classElement in section.ChildNodes.OfElements())
                        {
                            var properties = new List<CiecClassProperty>();
                            foreach (XmlElement property in classElement.ChildNodes.OfElements())
                                properties.Add(ReadProperty(property));
                            CGlobal.gslPropertyList[classElement.GetAttribute("name")] = properties;
                        }
                        break;
                }
            }
            s_bLoaded = true;
        }

        static CiecClassProperty ReadProperty(XmlElement element)
        {
            var property = new CiecClassProperty();
            property.gtyXMLSave.sName = element.GetAttribute("name");
            property.gtyXMLSave.xSave = element.GetAttribute("save") != "false";
            property.gsWForm = element.GetAttribute("form");
            property.gtyValue.sType = element.GetAttribute("type");
            property.gtyValue.sDefault = element.GetAttribute("default");
            property.gtyValue.sValue = property.gtyValue.sDefault;
            property.gtyValue.sMin = element.GetAttribute("min");
            property.gtyValue.sMax = element.GetAttribute("max");
            property.gtyPosition.sHor = element.GetAttribute("hor");
            property.gtyPosition.sVer = element.GetAttribute("ver");
            property.gtyCondition.sCondition = element.GetAttribute("condition");
            property.gtyCondition.sType = element.GetAttribute("conditionType");
            foreach (XmlElement description in element.ChildNodes.OfElements())
            {
                if (description.Name != "Description")
                    continue;
                property.gslDescription[Language(description)] = new CiecClassProperty.stcDescription
                {
                    sLabel = description.GetAttribute("label"),
                    sTooltip = description.GetAttribute("tooltip"),
                    sDescription = description.InnerText
                };
            }
            return property;
        }

        static string Language(XmlElement element)
        {
            string stLanguage = element.GetAttribute("lang");
            return stLanguage.Length == 0 ? FALLBACK_LANGUAGE : stLanguage;
        }

        static Dictionary<string, T> Table<T>(Dictionary<string, Dictionary<string, T>> tables, string stLanguage)
        {
            Dictionary<string, T> table;
            if (!tables.TryGetValue(stLanguage, out table))
                tables[stLanguage] = table = new Dictionary<string, T>();
            return table;
        }

        static bool TryFind<T>(Dictionary<string, Dictionary<string, T>> tables, string stName, out T value)
        {
            EnsureLoaded();
            value = default(T);
            if (stName == null)
                return false;
            foreach (string stLanguage in new[] { CGlobal.gsLanguage, FALLBACK_LANGUAGE })
            {
                Dictionary<string, T> table;
                if (stLanguage != null && tables.TryGetValue(stLanguage, out table) && table.TryGetValue(stName, out value))
                    return true;
            }
            return false;
        }

        /// <summary>The text of the element (a control, a menu item or a message) in the editor's language; its name when it has none.</summary>
        public static string GetElementText(string stName)
        {
            CXMLManager.stcLanguageText text;
            return TryFind(s_texts, stName, out text) ? text.sText : stName;
        }

        /// <summary>The tool tip of the element in the editor's language; empty when it has none.</summary>
        public static string GetElementToolTip(string stName)
        {
            CXMLManager.stcLanguageText text;
            return TryFind(s_texts, stName, out text) && text.sTooltip != null ? text.sTooltip : string.Empty;
        }

        /// <summary>What the abbreviation (e.g. of a data object's name) stands for; empty when the description has none.</summary>
        public static string GetAbbDescription(string stName)
        {
            string stDescription;
            return TryFind(s_abbreviations, stName, out stDescription) ? stDescription : string.Empty;
        }

        /// <summary>The value list of that name; an empty list when the description has none.</summary>
        public static CdesEnum GetEnum(string stName)
        {
            EnsureLoaded();
            CdesEnum cEnum;
            return stName != null && s_enums.TryGetValue(stName, out cEnum) ? cEnum : new CdesEnum { Name = stName };
        }

        static IEnumerable<XmlElement> OfElements(this XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
            {
                var element = node as XmlElement;
                if (element != null)
                    yield return element;
            }
        }
    }
}
