namespace SafetyToolOem
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Provides OEM customization to the ELREVIA environment and components.
    /// </summary>
    [TypeGuid("{d94f32b3-13dc-419e-99fa-7e645507bfdd}")]
    sealed class OemCustomizationProvider : IOEMCustomizationProvider
    {
        /// <summary>
        /// Holds every customization value by section and key. It is filled once in the constructor
        /// and only read afterwards.
        /// </summary>
        private readonly ValuesCollection _values;

        /// <summary>
        /// Initializes a new instance of the <see cref="OemCustomizationProvider"/> class.
        /// </summary>
        public OemCustomizationProvider()
        {
            // Each Add throws on a repeated section and key pair, because the dictionary rejects
            // duplicate keys. A duplicate entry therefore makes construction fail.
            _values = new ValuesCollection();

            // Product section.
            _values.Add(null, "ProductName", OemCustom.Instance.ProductName);
            _values.Add(null, "ProductPathComponent", OemCustom.Instance.ProductIdentification);
            _values.Add(null, "Icon", OemCustom.Instance.ProductIcon);

            // License section
            _values.Add("License", "ProductName", OemCustom.Instance.ProductName);
            _values.Add("License", "Icon", OemCustom.Instance.ProductIcon);
            _values.Add("License", "CompanyLogo", Resources.VeltebexLogo);

            // File commands section.
            _values.Add("FileCommands", "NewsPage", Strings.Oem_StartPageLink);

            // Online help section.
            _values.Add("OnlineHelp", "ChmName", "ELREVIA_Safety.chm");

            // The invariant culture keeps the format fixed whatever the UI culture. For example,
            // name "X" and version "2.0" give "X 2.0".
            string productVersionProperty = string.Format(CultureInfo.InvariantCulture, 
                                                          "{0} {1}", 
                                                          OemCustom.Instance.ProductName, 
                                                          OemCustom.Instance.ProductVersion);

            // ElreVia Safety module .
            _values.Add("ElreViaSafetySIL3", "Version.ProductName", "Safety Extension Version");
            _values.Add("ElreViaSafetySIL3", "Version.StandardBase", productVersionProperty);

            // Device editor section.
            _values.Add("DeviceEditor", "AppearanceCallback", new EditorPageAppearanceCallback(AppearanceCallback));
            _values.Add("DeviceEditor", "UseClassicComPage", true);
         }

        /// <inheritdoc />
        public object GetValue(string section, string key)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown pair, so callers
            // check HasValue first.
            object value = _values[section, key];
            return value;
        }

        /// <inheritdoc />
        public bool HasValue(string section, string key)
        {
            bool result = _values.Contains(section, key);
            return result;
        }

        /// <summary>
        /// Handles the appearance callback.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object GUID.</param>
        /// <param name="editor">The editor.</param>
        /// <param name="page">The page.</param>
        /// <param name="showEditor">
        /// The show editor actiion. 
        /// When the action is not defined by OEM, the value of showEditor is false; otherwise is true.
        /// </param>
        /// <remarks>
        /// Pages using this callback can show or hide, enabled or dissabled the rest of the not defined.
        /// </remarks>
        private static void AppearanceCallback(int projectHandle, Guid objectGuid, IBaseDeviceEditor editor, IEditorPage page, ref bool showEditor)
        {
            // Only these two page types force showEditor to true. For any other page the incoming
            // value is left unchanged.
            if (page is SafetyToolOem.DeviceEditors.NoEditionPage
                || page is SafetyToolOem.DeviceEditors.RackSettingsPage)
            {
                showEditor = true;
            }
        }

        /// <summary>
        /// Identifies a unique value of the collection.
        /// </summary>
        private sealed class ValueId : IEquatable<ValueId>
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ValueId"/> class.
            /// </summary>
            /// <param name="section">The section.</param>
            /// <param name="key">The key.</param>
            public ValueId(string section, string key)
            {
                Section = section;
                Key = key;
            }

            /// <summary>
            /// Gets the section.
            /// </summary>
            public string Section
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets the key.
            /// </summary>
            public string Key
            {
                get;
                private set;
            }

            /// <inheritdoc />
            public bool Equals(ValueId other)
            {
                // Ordinal comparison makes keys case-sensitive, so "License" and "license" are
                // different sections. The dictionary's default comparer uses this IEquatable
                // overload.
                var comparer = StringComparer.Ordinal;
                bool sectionEquals = comparer.Equals(Section, other.Section);
                bool keyEquals = comparer.Equals(Key, other.Key);
                bool equals = sectionEquals && keyEquals;
                return equals;
            }

            /// <inheritdoc />
            public override int GetHashCode()
            {
                // Null parts hash as 0, and string hashing agrees with ordinal equality. XOR gives
                // swapped section and key the same hash, but Equals still tells them apart.
                int sectionHashCode = Section != null ? Section.GetHashCode() : 0;
                int keyHashCode = Key != null ? Key.GetHashCode() : 0;
                int hashCode = sectionHashCode ^ keyHashCode;
                return hashCode;
            }
        }

        /// <summary>
        /// Collection of _values indexed by <see cref="ValueId"/>.
        /// </summary>
        private class ValuesCollection
        {
            /// <summary>
            /// Gets a value by section and key.
            /// </summary>
            /// <param name="section">The section.</param>
            /// <param name="key">The key.</param>
            /// <returns></returns>
            public object this[string section, string key]
            {
                get
                {
                    // A fresh ValueId finds the stored entry because equality is by value, not by
                    // reference.
                    ValueId id = new ValueId(section, key);
                    object value = _values[id];
                    return value;
                }
            }

            /// <summary>
            /// Adds the specified value.
            /// </summary>
            /// <param name="section">The section.</param>
            /// <param name="key">The key.</param>
            /// <param name="value">The value.</param>
            [SuppressMessage(
                "Microsoft.Performance", 
                "CA1811:AvoidUncalledPrivateCode", 
                Justification = "This property is called by class constructor.")]
            public void Add(string section, string key, object value)
            {
                ValueId id = new ValueId(section, key);
                _values.Add(id, value);
            }

            /// <summary>
            /// Determines whether the collection contains the specified section and key.
            /// </summary>
            /// <param name="section">The section.</param>
            /// <param name="key">The key.</param>
            /// <returns></returns>
            public bool Contains(string section, string key)
            {
                ValueId id = new ValueId(section, key);
                bool contains = _values.ContainsKey(id);
                return contains;
            }

            private readonly Dictionary<ValueId, object> _values = new Dictionary<ValueId,object>();
        }
    }
}
