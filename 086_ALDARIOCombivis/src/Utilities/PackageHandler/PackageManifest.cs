/*
 * Deserialized from XML with a root "Package" element that holds a General section and a table of
 * localized strings. Name and Description look up placeholders of the form "$id$" in that table
 * and fall back to the raw text when no entry matches. Versions are stored as strings for the
 * serializer and parsed into Version objects the first time they are read. The remaining
 * IPackageStub members pass straight through to General.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ALDARIO.Combivis.Utilities.PackageHandler
{
    [XmlRoot("Package")]
    public class PackageManifest
        : IPackageStub
    {
        public PackageManifest()
        {
            Strings = new List<LocalizedString>();
        }

        [XmlArray("Strings")]
        [XmlArrayItem("String")]
        public List<LocalizedString> Strings { get; set; }

        [XmlElement("General")]
        public PackageManifestGeneral General { get; set; }

        [XmlIgnore]
        public string Name
        {
            get
            {
                var result = General.Name;

                // Example: General.Name "$Title$" is trimmed to "Title" and compared against the
                // string ids with invariant culture. With no matching entry, "$Title$" is returned
                // unchanged. Trim removes every leading and trailing '$'.
                if (result.StartsWith("$"))
                {
                    var test = Strings.FirstOrDefault(s => s.Id.Equals(result.Trim('$'),System.StringComparison.InvariantCulture));

                    if (test != null)
                    {
                        result = test.GetLocalizedString();
                    }
                }

                return result;
            }
        }

        [XmlIgnore]
        public string Description
        {
            get
            {
                var result = General.Description;

                if (result.StartsWith("$"))
                {
                    var test = Strings.FirstOrDefault(s => s.Id.Equals(result.Trim('$'), System.StringComparison.InvariantCulture));

                    if (test != null)
                    {
                        result = test.GetLocalizedString();
                    }
                }

                return result;
            }
        }

        public Version PackageVersion
        {
            get { return General.PackageVersion; }
        }

        public Version RequiredInstallerVersion
        {
            get { return General.RequiredInstallerVersion; }
        }

        public Guid Id
        {
            get { return General.Id; }
        }
    }


    public class PackageManifestGeneral
    {
        /// <summary>
        /// Caches for the parsed versions, filled on first access and not refreshed if the string
        /// properties change later.
        /// </summary>
        private Version _packageVersion = null;
        private Version _installerVersion = null;

        [XmlElement("Id")]
        public Guid Id { get; set; }

        [XmlElement("Version")]
        public string PackageVersionString { get; set; }    //.NET XML serializer can't serialize version type --> Use temporary string member

        [XmlIgnore]
        public Version PackageVersion
        {
            get
            {
                if (_packageVersion == null)
                {
                    // Parsed once and cached. The Version constructor throws for a null, empty or
                    // malformed string.
                    _packageVersion = new Version(PackageVersionString);
                }

                return _packageVersion;
            }
        }


        [XmlElement("RequiredInstallerVersion")]
        public string RequiredInstallerVersionString { get; set; }    //.NET XML serializer can't serialize version type --> Use temporary string member

        [XmlIgnore]
        public Version RequiredInstallerVersion
        {
            get
            {
                if (_installerVersion == null)
                {
                    // A missing or empty value gives Version 0.0 instead of throwing.
                    _installerVersion = !string.IsNullOrEmpty(this.RequiredInstallerVersionString) ? new Version(RequiredInstallerVersionString) : new Version();
                }

                return _installerVersion;
            }
        }

        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("Description")]
        public string Description { get; set; }
    }
}
