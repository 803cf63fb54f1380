// Missing vendor code (Waa.Utilities), written for this build from its callers (194's start); not the vendor's own file.
// The OEM file is this build's own layout: <OEMCustomization><ProductName/><CompanyName/><VendorId/><IsVeltebex/>
// <IsWelderaElectronics/><ContactSupportUrl/></OEMCustomization> (other elements of the file are for other readers).
using System;
using System.IO;
using System.Xml.Linq;

namespace Waa.Utilities
{
    /// <summary>The branding of the product, read from its OEM customization file.</summary>
    public class OEMCustomization
    {
        public const string DefaultFileName = "OEMCustomization.xml";

        /// <summary>Reads the file; a missing file throws <see cref="FileNotFoundException"/>.</summary>
        public OEMCustomization(string filePath)
        {
            if (filePath == null)
                throw new ArgumentNullException(nameof(filePath));
            if (!File.Exists(filePath))
                throw new FileNotFoundException("The OEM customization file is missing.", filePath);
            XElement root = XDocument.Load(filePath).Root;
            if (root == null || root.Name.LocalName != "OEMCustomization")
                throw new InvalidDataException("Not an OEM customization file: " + filePath);
            ProductName = Text(root, "ProductName");
            CompanyName = Text(root, "CompanyName");
            VendorId = Text(root, "VendorId");
            ContactSupportUrl = Text(root, "ContactSupportUrl");
            IsVeltebex = Flag(root, "IsVeltebex");
            IsWelderaElectronics = Flag(root, "IsWelderaElectronics");
        }

        /// <summary>The OEM customization file beside the program.</summary>
        public static OEMCustomization LoadFromDefaultPath()
        {
            return new OEMCustomization(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DefaultFileName));
        }

        public string ProductName { get; }

        public string CompanyName { get; }

        public string VendorId { get; }

        public string ContactSupportUrl { get; }

        public bool IsVeltebex { get; }

        public bool IsWelderaElectronics { get; }

        static string Text(XElement root, string name)
        {
            return ((string)root.Element(name) ?? string.Empty).Trim();
        }

        static bool Flag(XElement root, string name)
        {
            return bool.TryParse(Text(root, name), out bool value) && value;
        }
    }
}
