namespace SafetyToolOem
{
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;

    /// <summary>
    /// Class representing OEM attributes.
    /// The default implementation shows SafetyTool attributes.
    /// You may change the implementation as you see fit.
    /// </summary>
    // OEM: You may modify this class
    public sealed class OemCustom
    {
        /// <summary>
        /// Initializes the <see cref="OemCustom"/> class.
        /// </summary>
        static OemCustom()
        {
            // Created once, before first use of any static member, so all properties are read from
            // metadata a single time per application domain.
            Instance = new OemCustom();
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="OemCustom"/> class from being created.
        /// </summary>
        private OemCustom()
        {
            var assembly = System.Reflection.Assembly.GetEntryAssembly();
            // GetEntryAssembly returns null when hosted from unmanaged code or in some test
            // runners; then every property stays null and callers must cope with that.
            if (assembly != null)
            {
                // CodeBase is a file URI, so it is turned into a local path before extracting the
                // icon; the icon comes from the executable file itself.
                var path = new System.Uri(assembly.CodeBase).LocalPath;
                this.ProductIcon = Icon.ExtractAssociatedIcon(path);
                // Name, identification, version and company come from assembly-level attributes,
                // so rebranding means editing those attributes rather than this class.
                this.ProductName = GetAttributeValue<System.Reflection.AssemblyTitleAttribute>(assembly, a => a.Title);
                this.ProductIdentification = GetAttributeValue<System.Reflection.AssemblyProductAttribute>(assembly, a => a.Product);
                // The file version is used, not the assembly version, so it can change without
                // breaking binding of dependent assemblies.
                this.ProductVersion = GetAttributeValue<System.Reflection.AssemblyFileVersionAttribute>(assembly, a => a.Version);
                this.CompanyName = GetAttributeValue<System.Reflection.AssemblyCompanyAttribute>(assembly, a => a.Company);
            }
        }

        /// <summary>
        /// Gets the single instance of the <see cref="OemCustom"/> class.
        /// </summary>
        /// <value>The single instance of <see cref="OemCustom"/>.</value>
        public static OemCustom Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the name of this product.
        /// </summary>
        /// <value>The name of this product.</value>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This property is called by class constructor.")]
        public string ProductName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the product identification.
        /// </summary>
        /// <value>The product identification.</value>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This property is called by class constructor.")]
        public string ProductIdentification
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the product version.
        /// </summary>
        /// <value>The product version.</value>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This property is called by class constructor.")]
        public string ProductVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the product icon.
        /// </summary>
        /// <value>The product icon.</value>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This property is called by class constructor.")]
        public Icon ProductIcon
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the name of the company.
        /// </summary>
        /// <value>The name of the company.</value>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This property is called by class constructor.")]
        public string CompanyName
        {
            get;
            private set;
        }

        /// <summary>
        /// Retrieves value of the specified attribute.
        /// </summary>
        /// <typeparam name="T">Attribute type.</typeparam>
        /// <param name="assembly">Reference to a assembly to check for presence of this attribute.</param>
        /// <param name="getValue">Function to retrieve value of the attribute.</param>
        /// <returns>Retrieved value or null value if no attribute was found.</returns>
        private static string GetAttributeValue<T>(System.Reflection.Assembly assembly, System.Func<T, string> getValue)
            where T : System.Attribute
        {
            // Use reflection to get the value of assembly attribute.
            var attribute =
                System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<T>(assembly.GetCustomAttributes(true)));
            // A missing attribute yields null rather than an empty string.
            if (attribute != null)
            {
                // The selector may itself return null or empty if the attribute was declared with
                // such a value.
                var attributeValue = getValue(attribute);
                return attributeValue;
            }

            return null;
        }
    }
}
