namespace CodeBase.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.WorkspaceObject;
    using CodeBase.Guids;

    /// <summary>
    /// Helper for reading and writing option storage values.
    /// </summary>
    public class OptionStorageHelper
    {
        private const string SourceDownloadTiming = "SourceDownloadTiming";
        private const string SourceDownloadTiming2 = "SourceDownloadTiming2";
        private const string SourceDownloadContent2 = "SourceDownloadContent2";
        private const string StructuredDisplay = "StructuredDisplay";

        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Rule not apply.")]
        private const string IGNORE_OUTDATED_DEVDESCS = "IgnoreOutdatedDevdescsInTheFuture";

        private readonly int _projectHandle;
        private readonly Guid _deviceId;

        private readonly OptionsKeysHelper _optionsKeys = new OptionsKeysHelper();

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionStorageHelper"/> class.
        /// </summary>
        public OptionStorageHelper(int projectHandle, Guid deviceId)
        {
            _projectHandle = projectHandle;
            _deviceId = deviceId;
        }

        /// <summary>
        /// Gets or sets a value indicating whether ignore outdated devdescs in the future or not.
        /// </summary>
        public bool IgnoreOutdatedDevdescsInTheFuture
        {
            // Missing or non-bool values read as false.
            get => _optionsKeys.SourceDownload.HasValue(IGNORE_OUTDATED_DEVDESCS, typeof(bool)) &&
                        (bool)_optionsKeys.SourceDownload[IGNORE_OUTDATED_DEVDESCS];

            set => _optionsKeys.SourceDownload[IGNORE_OUTDATED_DEVDESCS] = value;
        }

        /// <summary>
        /// Exports a named option to XML file.
        /// </summary>
        /// <param name="rootOption">The root option.</param>
        /// <param name="option">The named option.</param>
        /// <param name="optionPath">The path to the named option.</param>
        /// <param name="xmlFilePath">The XML file path.</param>
        public static void ExportOptionToXML(
            OptionRoot rootOption,
            string option,
            IEnumerable<string> optionPath,
            string xmlFilePath)
        {
            var workSpaceOption = new ExportableOption(option, rootOption, optionPath);
            var exportableOptions = new List<ExportableOption>() { workSpaceOption };
            using (var fileStream = new FileStream(xmlFilePath, FileMode.Create))
            {
                AP.OptionStorage.Export(exportableOptions, fileStream);
            }
        }

        /// <summary>
        /// Set option values for downloading SymbolFiles.
        /// </summary>
        public void SetSourceDownloadDefaultValues()
        {
            // The same value is written to both the old and the "2" timing keys, so both key
            // variants stay consistent. 2 is the default mode and 4 (below) is on demand.
            _optionsKeys.SourceDownload[SourceDownloadTiming] = 2;
            _optionsKeys.SourceDownload[SourceDownloadTiming2] = 2;
            _optionsKeys.SourceDownload[SourceDownloadContent2] = new Guid[] // Source dwnld with all content
            {
                        ObjectGuids.LibraryProfilesGuid, // 1: Library Profiles
                        ObjectGuids.ReferencedLibrariesGuid, // 2: Referenced Libraries
                        ObjectGuids.ReferencedDevicesGuid, // 3: Referenced Devices
                        ObjectGuids.DownloadInformationFiles // 4: Download Information Files
            };
        }

        /// <summary>
        /// Set monitoring values.
        /// </summary>
        public void SetMonitoringDefaultValues()
        {
            _optionsKeys.Monitoring[StructuredDisplay] = false;
        }

        /// <summary>
        /// Set option values for downloading SymbolFiles Only on demand.
        /// </summary>
        public void SetSourceDownloadOnlyDemandValues()
        {
            _optionsKeys.SourceDownload[SourceDownloadTiming] = 4;
            _optionsKeys.SourceDownload[SourceDownloadTiming2] = 4;
        }

        /// <summary>
        /// Load the addresses and the selected index.
        /// </summary>
        /// <param name="addresses">An array of strings that represent the list of last entered networks.</param>
        /// <param name="selectedIndex">The index of the selected network in the combobox.</param>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public void LoadAddresses(out string[] addresses, out int selectedIndex)
        {
            // Presence is checked only for the address array. The selected index is then cast
            // directly, so a stored array without its index entry throws.
            if (_optionsKeys.ProjectRoot.HasValue(_deviceId.ToString(), typeof(string[])))
            {
                addresses = _optionsKeys.ProjectRoot[_deviceId.ToString()] as string[];
                selectedIndex = (int)_optionsKeys.ProjectRoot[_deviceId.ToString() + "selectedIndex"];
            }
            else
            {
                addresses = new string[] { "0.0.0.0" };
                selectedIndex = 0;
            }
        }

        /// <summary>
        /// Load the addresses.
        /// </summary>
        /// <returns>An array of strings that represent the list of last entered networks.</returns>
        public string[] LoadAddresses()
        {
            string[] addresses = null;
            int selectedIndex = 0;
            this.LoadAddresses(out addresses, out selectedIndex);
            return addresses;
        }

        /// <summary>
        /// Store the addresses.
        /// </summary>
        /// <param name="addresses">An array of strings that represent the list of last entered networks.</param>
        /// <param name="selectedIndex">The index of the selected network in the combobox.</param>
        public void StoreAddresses(string[] addresses, int selectedIndex)
        {
            // Both the addresses and the index are keyed per device by the device guid string,
            // with the index key suffixed "selectedIndex".
            _optionsKeys.ProjectRoot[_deviceId.ToString()] = addresses;
            _optionsKeys.ProjectRoot[_deviceId.ToString() + "selectedIndex"] = selectedIndex;

            // Store the settings on the project
            var workspaceMetaObject = SystemInstances.ObjectMgr.GetObjectToModify(_projectHandle, ObjectGuids.WorkspaceObjectGuid);
            using (var stream = new MemoryStream())
            {
                // The whole project option root is serialized into the workspace object's
                // OptionData, so the values are persisted with the project and not only in memory.
                SystemInstances.OptionStorage.Save(OptionRoot.Project, stream);
                // ToArray still works on a closed MemoryStream, so closing first does not lose the
                // data.
                stream.Close();
                (workspaceMetaObject.Object as IWorkspaceObject).OptionData = stream.ToArray();
                SystemInstances.ObjectMgr.SetObject(workspaceMetaObject, true, null);
            }
        }

        /// <summary>
        /// Options and keys that can be modified for downloads.
        /// </summary>
        private class OptionsKeysHelper
        {
            private const string SourceAddressOptionKey = "SourceAddresses";

            private const string SourceDownloadOptionKey = "{FE9F63D4-9E34-43ce-9322-D46747A00F33}";

            private const string MonitoringOptionKey = "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}";

            /// <summary>
            /// Gets the project sub option SourceAddresses.
            /// </summary>
#pragma warning disable SA1401 // FieldsMustBePrivate
            public IOptionKey ProjectRoot => this.projectRoot;
#pragma warning restore SA1401 // FieldsMustBePrivate

            /// <summary>
            /// Gets the project sub option {FE9F63D4-9E34-43ce-9322-D46747A00F33}.
            /// </summary>
#pragma warning disable SA1401 // FieldsMustBePrivate
            public IOptionKey SourceDownload => this.sourceDownload;
#pragma warning restore SA1401 // FieldsMustBePrivate

            /// <summary>
            /// Gets the monitoring sub option {EFD5A0D8-B437-41b2-87B6-1D745A74AD55}.
            /// </summary>
#pragma warning disable SA1401 // FieldsMustBePrivate
            public IOptionKey Monitoring => this.monitoring;
#pragma warning restore SA1401 // FieldsMustBePrivate

            /// <summary>
            /// Sub keys are created when the helper is constructed. Each OptionStorageHelper
            /// therefore holds its own key handles over the shared option storage.
            /// </summary>
            private readonly IOptionKey projectRoot = AP.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SourceAddressOptionKey);

            private readonly IOptionKey sourceDownload = AP.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SourceDownloadOptionKey);

            /// <summary>
            /// Monitoring lives under the Online root, unlike the other two, which are under
            /// Project.
            /// </summary>
            private readonly IOptionKey monitoring = AP.OptionStorage.GetRootKey(OptionRoot.Online).CreateSubKey(MonitoringOptionKey);
        }

        /// <summary>
        /// Class to describe Exportable Options.
        /// </summary>
        private class ExportableOption : IExportableOption
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ExportableOption"/> class.
            /// </summary>
            /// <param name="name">The name of the option key.</param>
            /// <param name="root">The root option id.</param>
            /// <param name="path">The path.</param>
            public ExportableOption(string name, OptionRoot root, IEnumerable<string> path)
            {
                this.Name = name;
                this.Root = root;
                this.Path = path;
            }

            /// <summary>
            /// Gets the name of the option key.
            /// </summary>
            public string Name { get; }

            /// <summary>
            /// Gets the root option id.
            /// </summary>
            public OptionRoot Root { get; }

            /// <summary>
            /// Gets the path to the option key.
            /// </summary>
            public IEnumerable<string> Path { get; }
        }
    }
}
