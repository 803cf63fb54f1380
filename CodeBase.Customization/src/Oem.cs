// Missing vendor code (CodeBase.Customization), written for this build from its callers (194's start; 013's OEM wizard helper
// and wizard categories); not the vendor's own file. Compiled into 013_CodeBase. The OEM file's name and path, its wizard
// part (the file's <Wizard> element, read as 013's serializable model) and its strings (this build's own layout:
// <Strings><String Name="..." Language="en">text</String></Strings> under the root).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CodeBase.Customization.Serializable;

namespace CodeBase.Customization
{
    /// <summary>The product's OEM customization file.</summary>
    public static class Oem
    {
        private static string loadedPath;
        private static OemSerializable loaded;
        private static OemString[] loadedStrings;

        /// <summary>The file name of the OEM customization file, beside the program.</summary>
        public static string OEMFileName { get; set; } = "OEMCustomization.xml";

        /// <summary>The full path of the OEM customization file.</summary>
        public static string OemFilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, OEMFileName); }
        }

        /// <summary>The wizard part of the OEM file (empty when the file or the part is missing).</summary>
        public static OemWizard Wizard
        {
            get { return Load().Wizard ?? new OemWizard(); }
        }

        /// <summary>
        /// The OEM text named <paramref name="name"/> in the language of the user interface (else in any language); the
        /// name itself when the file has none.
        /// </summary>
        public static string GetString(string name)
        {
            Load();
            var named = loadedStrings.Where(s => string.Equals(s.Name, name, StringComparison.Ordinal)).ToArray();
            string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            OemString match = named.FirstOrDefault(s => s.Language == language) ?? named.FirstOrDefault();
            return match?.Value ?? name;
        }

        private static OemSerializable Load()
        {
            string path = OemFilePath;
            if (loaded != null && loadedPath == path)
            {
                return loaded;
            }

            OemSerializable model = new OemSerializable();
            OemString[] strings = new OemString[0];
            if (File.Exists(path))
            {
                using (var stream = File.OpenRead(path))
                {
                    model = (OemSerializable)new XmlSerializer(typeof(OemSerializable)).Deserialize(stream) ?? model;
                }

                using (var stream = File.OpenRead(path))
                {
                    var texts = (OemTexts)new XmlSerializer(typeof(OemTexts)).Deserialize(stream);
                    strings = texts?.Strings ?? strings;
                }
            }

            loadedPath = path;
            loaded = model;
            loadedStrings = strings;
            return model;
        }

        /// <summary>The strings part of the OEM file.</summary>
        [XmlRoot("OEMCustomization")]
        public class OemTexts
        {
            [XmlArray("Strings")]
            [XmlArrayItem("String")]
            public OemString[] Strings { get; set; }
        }
    }
}
