/*
 * A modal dialog lets the user pick a top-level device, one of its versions and a PLC program
 * implementation factory, prefilled from what OptionsHelper holds and written back there on OK. On
 * load, GetAllDevices fills _deviceDic with one description per id/type/version key.
 * GetOptionsDeviceDescription reduces that to one device-combo entry per type and id, at its
 * highest version, and picks the entry to preselect. InitializeSelection selects it and fills the
 * factory list. Device and version changes rebuild the version list and call UpdateControlStates,
 * which enables OK and shows info text and image; VersionCompare orders version strings
 * numerically.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImplementationObject;

using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Project.Resources;


namespace PelreLin.FenlaRex.Project
{
    /// <summary>
    /// Represents the project wizard page where the user selects the device and the PLC program
    /// that will be contained in a new or imported project.
    /// </summary>
    public class ProjectWizardPage : Form
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ProjectWizardPage class.
        /// </summary>
        public ProjectWizardPage()
        {
            // InitializeComponent reads texts from the resources field, which a field initializer
            // has already set before this constructor body runs.
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The selected device description.
        /// </summary>
        internal IDeviceDescription DeviceDescription
        {
            get
            {
                DeviceDescriptionEntry entry = deviceComboBox.SelectedItem as DeviceDescriptionEntry;
                string version = versionComboBox.SelectedItem as string;

                if ((entry == null) || (string.IsNullOrEmpty(version)))
                    return null;

                // The device combo keeps only one entry per type and id, so the concrete
                // description is found again in _deviceDic by that entry's type and id (id
                // ignoring case) plus the version text chosen in versionComboBox. The result is
                // null when either selection is missing or no key matches.
                return _deviceDic.Values.FirstOrDefault(val =>
                    val.DeviceIdentification.Type.Equals(entry.DeviceDescription.DeviceIdentification.Type) &&
                    val.DeviceIdentification.Id.Equals(entry.DeviceDescription.DeviceIdentification.Id, StringComparison.OrdinalIgnoreCase) &&
                    val.DeviceIdentification.Version.Equals(version, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// The selected PLC program implementation object factory.
        /// </summary>
        internal IImplementationObjectFactory ImplementationObjectFactory
        {
            get
            {
                // Null when no factory is selected, for example when no factory passed the
                // availability filter in InitializeSelection.
                ImplObjectFactoryEntry entry = plcPRGComboBox.SelectedItem as ImplObjectFactoryEntry;
                if (entry == null)
                    return null;
                return entry.Factory;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Occurs after the form is loaded and the Form.Load event is handled.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // No primary project opened: the device repository would throw a NullReferenceException.
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;

            // Returning before this call also keeps the Load event from being raised and leaves
            // every combo empty. The steps after it depend on their order:
            // GetOptionsDeviceDescription reads the _deviceDic filled by GetAllDevices, and
            // InitializeSelection selects from the device combo that GetOptionsDeviceDescription
            // fills.
            base.OnLoad(e);

            // Get all available devices.
            GetAllDevices();

            // Get options device description.
            DeviceDescriptionEntry optionEntry = GetOptionsDeviceDescription();

            // Start selection.
            InitializeSelection(optionEntry);
        }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Selecting a device raises the device combo's SelectedIndexChanged, which builds the
        /// version list. The factory combo is filled only afterwards and has no change handler, so
        /// UpdateControlStates is called again at the end to see all three selections.
        /// </summary>
        private void InitializeSelection(DeviceDescriptionEntry deviceDescriptionEntry)
        {
            // With no devices nothing is selected, and the final UpdateControlStates disables OK
            // because the device selection is null.
            if (deviceComboBox.Items.Count > 0)
            {
                if (deviceDescriptionEntry != null)
                    deviceComboBox.SelectedItem = deviceDescriptionEntry;
                else
                    deviceComboBox.SelectedIndex = 0;
            }

            // A factory implementing IImplementationObjectFactory2 is kept only while IsAvailable
            // is true; other factories pass the filter. Each one is wrapped with the GUID from its
            // TypeGuidAttribute, and that GUID is what gets compared with the stored option.
            ImplObjectFactoryEntry[] entries = APEnvironment.ImplementationObjectFactories.Where(f =>
            {
                IImplementationObjectFactory2 f2 = f as IImplementationObjectFactory2;
                return (f2 == null || f2.IsAvailable);
            }).Select(f => new ImplObjectFactoryEntry(TypeGuidAttribute.FromObject(f).Guid, f)).ToArray();

            // Select PLC PRG.
            ImplObjectFactoryEntry selectedPlcPrgEntry = OptionsHelper.ImplementationObjectFactory == Guid.Empty ? Array.Find(entries, (fe) => { return fe.FactoryGuid.Equals(ImplementationObjectFactoryGuid); }) : Array.Find(entries, (fe) => { return fe.FactoryGuid.Equals(OptionsHelper.ImplementationObjectFactory); });

            plcPRGComboBox.Items.AddRange(entries);

            // A stored GUID of Guid.Empty makes ImplementationObjectFactoryGuid the one looked
            // for. A GUID matching no available factory gives null and falls back to index 0,
            // which is first in the sorted display order, not in enumeration order.
            if (selectedPlcPrgEntry != null)
                plcPRGComboBox.SelectedItem = selectedPlcPrgEntry;
            else if (plcPRGComboBox.Items.Count > 0)
                plcPRGComboBox.SelectedIndex = 0;

            UpdateControlStates();
        }

        /// <summary>
        /// Returns a device entry for settings options.
        /// </summary>
        /// <returns>The device entry.</returns>
        private DeviceDescriptionEntry GetOptionsDeviceDescription()
        {
            DeviceDescriptionEntry optionDeviceDescriptionEntry = null;

            // Check device settings option.
            bool bMatchOptionSettings = false;

            // The combo ends with one entry per type and id. A new entry replaces an existing one
            // with a lower version, is added when none shares its type and id, and is dropped
            // otherwise. Example: 1.0 then 2.0 of a device leaves 2.0; 2.0 then 1.0 also leaves
            // 2.0, since FindUpdatedItem gives -1 with bHasSameType true for 1.0.
            foreach (KeyValuePair<DeviceIdTypeVersion, IDeviceDescription> kv in _deviceDic)
            {
                // Keep a device description entry.
                DeviceDescriptionEntry deviceDescriptionEntry = new DeviceDescriptionEntry(kv.Value);

                // Find the device with the highest version number and the same device type and id.
                // Update the device to the highest versoin number if bHasSameType is true.
                bool bHasSameType = false;
                int findType = FindUpdatedItem(deviceDescriptionEntry, out bHasSameType);
                if (!findType.Equals(-1))
                {
                    // The combo is Sorted, so Add places the replacement at its sorted position
                    // rather than at the removed index.
                    deviceComboBox.Items.RemoveAt(findType);
                    deviceComboBox.Items.Add(deviceDescriptionEntry);
                }

                // Keep original device type from repository if not found.
                if (!bHasSameType)
                    deviceComboBox.Items.Add(deviceDescriptionEntry);

                // Match device settings option.
                // If the device type and id match last project's device type and id,
                // return device description entry. 
                if ((bHasSameType && !findType.Equals(-1)) || !bHasSameType)
                {
                    // The condition holds exactly when this entry was just added to the combo, so
                    // only shown entries can match. A later, higher version of the matched device
                    // matches again and takes over the result.
                    if (MatchPreviousSelection(deviceDescriptionEntry))
                    {
                        // Once set, the flag stays true, so later entries that don't match no
                        // longer overwrite the result.
                        bMatchOptionSettings = true;
                        optionDeviceDescriptionEntry = deviceDescriptionEntry;
                    }
                }

                // If not match any device description entry, return the last processed entry.
                if (!bMatchOptionSettings)
                    optionDeviceDescriptionEntry = deviceDescriptionEntry;
            }

            // Without any match, this is the entry built for the last pair visited, whether it was
            // added or dropped. With an empty _deviceDic it is null and InitializeSelection
            // selects nothing.
            return optionDeviceDescriptionEntry;
        }

        /// <summary>
        /// Match device settings option.
        /// </summary>
        /// <param name="deviceDescEntry">The DeviceDescriptionEntry object.</param>
        /// <returns>bMatch status result.</returns>
        private bool MatchPreviousSelection(DeviceDescriptionEntry deviceDescEntry)
        {
            // Compares against the id and type saved by _okButton_Click: the id ignoring case, the
            // type by equality, and the version not at all.
            if (deviceDescEntry.DeviceDescription.DeviceIdentification.Id.Equals(OptionsHelper.DeviceId, StringComparison.OrdinalIgnoreCase))
                return deviceDescEntry.DeviceDescription.DeviceIdentification.Type.Equals(OptionsHelper.DeviceType);

            return false;
        }

        /// <summary>
        /// Find the same type and id devices of highest version number.
        /// </summary>
        /// <param name="deviceDescriptionEntry">The DeviceDescriptionEntry object.</param>
        /// <param name="bHasSameType">The device type is consistent.</param>
        /// <returns>Returns the index of the device if there is higher version of device in device comboBox items.
        /// If device type has not been found in device comboBox items, returns -1.
        /// </returns>
        private int FindUpdatedItem(DeviceDescriptionEntry deviceDescriptionEntry, out bool bHasSameType)
        {
            // Returns the index of the first item with the same type and id whose version is lower
            // than the incoming one. bHasSameType reports whether any item shares type and id, so
            // -1 with true means the existing item is equal or higher and the caller drops the new
            // entry.
            bHasSameType = false;

            foreach (object item in deviceComboBox.Items)
            {
                DeviceDescriptionEntry entry = item as DeviceDescriptionEntry;
                int type = entry.DeviceDescription.DeviceIdentification.Type;
                string id = entry.DeviceDescription.DeviceIdentification.Id;

                if (type.Equals(deviceDescriptionEntry.DeviceDescription.DeviceIdentification.Type) &&
                    id.Equals(deviceDescriptionEntry.DeviceDescription.DeviceIdentification.Id, StringComparison.OrdinalIgnoreCase))
                {
                    bHasSameType = true;
                    {
                        // Compare(a, b) > 0 means b, the incoming version, is higher. Example:
                        // existing "1.0" and incoming "1.2" gives 1, so the existing item's index
                        // is returned.
                        if (VersionCompare.Compare(entry.DeviceDescription.DeviceIdentification.Version, deviceDescriptionEntry.DeviceDescription.DeviceIdentification.Version) > 0)
                        {
                            return deviceComboBox.Items.IndexOf(item);
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Get all available AX Device devices. 
        /// </summary>
        private void GetAllDevices()
        {
            // When the environment supplies a PLC filter, it alone decides. Otherwise a
            // description must allow top-level use, be shown in the catalogue and have type 4096.
            IDeviceCatalogueFilter filter = APEnvironment.PLCFilter;
            foreach (IDeviceDescription description in APEnvironment.ElreViaDevRepo.GetAllDevices())
            {
                if (filter != null)
                {
                    if (!filter.Match(description))
                        continue;
                }
                else
                {
                    if (!description.AllowTopLevel)
                        continue;
                    if (description.HideInCatalogue)
                        continue;
                    if (description.DeviceIdentification.Type != 4096)
                        continue;
                }

                // A key already present is skipped, so the first description seen for a key stays.
                DeviceIdTypeVersion devIdTypeVer = new DeviceIdTypeVersion(description.DeviceIdentification.Id, description.DeviceIdentification.Type, description.DeviceIdentification.Version);

                if (!_deviceDic.ContainsKey(devIdTypeVer))
                    _deviceDic.Add(devIdTypeVer, description);
            }
        }

        /// <summary>
        /// Update the enabled state of the controls.
        /// </summary>
        private void UpdateControlStates()
        {
            // OK is enabled only when device, version and factory are all selected. The labels use
            // DeviceDescription, which is still null if no dictionary entry matches the chosen
            // version.
            if (deviceComboBox.SelectedItem != null && plcPRGComboBox.SelectedItem != null && versionComboBox.SelectedItem != null)
            {
                okButton.Enabled = true;

                // Set device information to label.
                if (DeviceDescription != null)
                {
                    this.nameContent.Text = DeviceDescription.DeviceInfo.Name;
                    this.vendorContent.Text = DeviceDescription.DeviceInfo.Vendor;
                    this.descriptionContent.Text = DeviceDescription.DeviceInfo.Description;
                }
            }

            DeviceDescriptionEntry deviceDescriptionEntry = deviceComboBox.SelectedItem as DeviceDescriptionEntry;
            if (deviceDescriptionEntry == null)
            {
                // This is the only place that disables OK; with a device selected but version or
                // factory missing, OK keeps its earlier state.
                okButton.Enabled = false;
                return;
            }

            // Description for user to select the kind of controller
            string messageResourceId = GetResourceId(ConfigData.StandardProjectDataHandler.ConfigData, deviceDescriptionEntry.DeviceDescription.DeviceIdentification);
            // The default projectDescription text is replaced by the text under a resource id
            // found in the standard project config for this device, when one is found.
            string description = resources.GetString("projectDescription.Text");

            if (!string.IsNullOrEmpty(messageResourceId))
            {
                description = resources.GetString(messageResourceId);
            }

            projectDescription.Text = description;

            string deviceImageName = string.Empty;
            IDiaDeviceProperty property = null;
            if (DeviceRepo.GetDeviceProperty(deviceDescriptionEntry.DeviceDescription.DeviceIdentification, out property))
            {
                deviceImageName = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.png", property.DeviceName);
            }

            // Get controller image path.
            string sFullPath = System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "DeviceData", "Images", "Project", deviceImageName);
            // Without a device property the image name stays empty, so Path.Combine yields the
            // folder itself. File.Exists is false for a folder, so Default.png is loaded in that
            // case too.
            if (!File.Exists(sFullPath))
            {
                // Set default image file.
                sFullPath = System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "DeviceData", "Images", "Project", "Default.png");
            }

            // Set controller image.
            this.devicePictureBox.Image = Image.FromFile(sFullPath);
        }

        /// <summary>
        /// Get device resource id from ConfigData.
        /// </summary>
        /// <param name="configData">ConfigData.</param>
        /// <param name="deviceIdentification">The IDeviceIdentification object.</param>
        /// <returns>ResourceId.</returns>
        private string GetResourceId(IConfigData configData, IDeviceIdentification deviceIdentification)
        {
            // Scans every association for a controller with the same id (ignoring case) and type.
            // The first such association that also carries a resource id wins; one without it does
            // not stop the search.
            foreach (IDeviceAssociation association in configData.DeviceAssociationList)
            {
                foreach (IDeviceObjectInfo device in association.Controllers)
                {
                    if (device.Id.Equals(deviceIdentification.Id, StringComparison.OrdinalIgnoreCase))
                    {
                        string resourceId;
                        if (device.Type.Equals(deviceIdentification.Type) && TryGetResourceId(association, out resourceId))
                            return resourceId;
                    }
                }
            }

            // Not found.
            return string.Empty;
        }

        /// <summary>
        /// Get device resource id from IDeviceAssociation.
        /// </summary>
        /// <param name="deviceAssociation">IDeviceAssociation.</param>
        /// <param name="resourceId">ResourceId.</param>
        /// <returns>is resource id exist.</returns>
        private bool TryGetResourceId(IDeviceAssociation deviceAssociation, out string resourceId)
        {
            // Returns the first non-empty messageResourceId value over all operations and their
            // parameter sets, in order. On false, resourceId holds whatever the last lookup gave,
            // and GetResourceId ignores it.
            resourceId = string.Empty;

            foreach (IConfigOperation operation in deviceAssociation.TargetOperations)
            {
                foreach (IConfigParamSet paramSet in operation.ParamSetList)
                {
                    resourceId = paramSet.GetValue(MSG_RESOURCE_ID);
                    if (!string.IsNullOrEmpty(resourceId))
                        return true;
                }
            }

            // Not found.
            return false;
        }

        /// <summary>
        /// Handler for the _deviceComboBox's SelectedIndexChanged event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">EventArgs.</param>
        private void _deviceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The version list is rebuilt first because UpdateControlStates reads the selected
            // version through DeviceDescription.
            UpdateVersionSelection();
            UpdateControlStates();
        }

        /// <summary>
        /// Update the version combo box.
        /// </summary>
        private void UpdateVersionSelection()
        {
            DeviceDescriptionEntry deviceDescriptionEntry = deviceComboBox.SelectedItem as DeviceDescriptionEntry;
            if (deviceDescriptionEntry == null)
                return;

            // Cleared on each device change, so the list shows only versions of the selected type
            // and id.
            versionComboBox.Items.Clear();

            // Get same type and id's devices.
            IOrderedEnumerable<IDeviceDescription> sameDevices = _deviceDic.Values.Where(val =>
                val.DeviceIdentification.Type.Equals(deviceDescriptionEntry.DeviceDescription.DeviceIdentification.Type) &&
                val.DeviceIdentification.Id.Equals(deviceDescriptionEntry.DeviceDescription.DeviceIdentification.Id, StringComparison.OrdinalIgnoreCase)).OrderByDescending(val => val.DeviceIdentification.Version);

            // OrderByDescending compares version strings as text, so "9.0" comes before "10.0";
            // GetLatestVersionDevice does its own numeric ordering and picking. Setting
            // SelectedItem afterwards raises the version combo's change handler.
            IDeviceDescription device = GetLatestVersionDevice(sameDevices);

            // Select latest version in combo box.
            versionComboBox.SelectedItem = device == null ? null : device.DeviceIdentification.Version;
        }

        /// <summary>
        /// Get latest device verion and initialize version combo box.
        /// </summary>
        /// <param name="sameDevices">Same type and id devices.</param>
        /// <returns>Latest verison device.</returns>
        private IDeviceDescription GetLatestVersionDevice(IOrderedEnumerable<IDeviceDescription> sameDevices)
        {
            // versionComboBox is not Sorted, so the insertion below is what keeps its items
            // highest-first by VersionCompare, whatever order the input comes in.
            IDeviceDescription latestVersionDevice = null;

            foreach (IDeviceDescription device in sameDevices)
            {
                // Get the index of the first combo box item whose version is not higher than the device version.
                int findIndex = -1;
                foreach (object item in versionComboBox.Items)
                {
                    // Compare(item, version) >= 0 means the device's version is equal to or above
                    // the item, so it goes before the first such item. Example: items "2.0", "1.0"
                    // and device "1.5": "2.0" gives -1, "1.0" gives 1, so 1.5 is inserted at index
                    // 1.
                    if (VersionCompare.Compare(item.ToString(), device.DeviceIdentification.Version) >= 0)
                    {
                        findIndex = versionComboBox.Items.IndexOf(item);
                        break;
                    }
                }

                // Insert an item into the version combobox.
                if (!findIndex.Equals(-1))
                {
                    versionComboBox.Items.Insert(findIndex, device.DeviceIdentification.Version);
                }
                else
                {
                    // No item is lower or equal, so this version is the lowest so far and goes
                    // last.
                    versionComboBox.Items.Add(device.DeviceIdentification.Version);
                }

                // Get latest version.
                if (latestVersionDevice == null)
                {
                    latestVersionDevice = device;
                }
                else
                {
                    // Keeps the higher one. Example: "9.0" seen first, then "10.0": Compare gives
                    // 1, so 10.0 becomes the latest.
                    if ((VersionCompare.Compare(latestVersionDevice.DeviceIdentification.Version, device.DeviceIdentification.Version)) > 0)
                        latestVersionDevice = device;
                }
            }

            return latestVersionDevice;
        }

        /// <summary>
        /// Handler for the _versionComboBox's SelectedIndexChanged event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">EventArgs.</param>
        private void _versionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A different version can resolve to a different description in _deviceDic, so the
            // labels are refreshed.
            UpdateControlStates();
        }

        /// <summary>
        /// Handler for the _okButton's Click event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">EventArgs.</param>
        private void _okButton_Click(object sender, EventArgs e)
        {
            // Stores the choice for the next opening: id and type feed MatchPreviousSelection, and
            // the factory GUID feeds InitializeSelection. The version is not stored. okButton's
            // DialogResult is OK, so the form closes after this handler.
            DeviceDescriptionEntry deviceDescriptionEntry = deviceComboBox.SelectedItem as DeviceDescriptionEntry;
            if (deviceDescriptionEntry != null)
            {
                OptionsHelper.DeviceId = deviceDescriptionEntry.DeviceDescription.DeviceIdentification.Id;
                OptionsHelper.DeviceType = deviceDescriptionEntry.DeviceDescription.DeviceIdentification.Type;
            }

            ImplObjectFactoryEntry plcPrgEntry = plcPRGComboBox.SelectedItem as ImplObjectFactoryEntry;
            if (plcPrgEntry != null)
            {
                OptionsHelper.ImplementationObjectFactory = plcPrgEntry.FactoryGuid;
            }
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Device repository.
        /// </summary>
        protected IDiaDeviceRepository2 DeviceRepo
        {
            // Read from APEnvironment on each access, not cached.
            get { return APEnvironment.DiaDeviceRepo; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Releases the unmanaged resources used by the System.Windows.Forms.Form and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. The device and factory combos are Sorted and versionComboBox is not, so
        /// the order built by GetLatestVersionDevice is what the user sees. okButton and
        /// cancelButton carry DialogResult OK and Cancel and serve as the accept and cancel
        /// buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.projectDescription = new System.Windows.Forms.Label();
            this.deviceLabel = new System.Windows.Forms.Label();
            this.plcPRGLabel = new System.Windows.Forms.Label();
            this.versionLabel = new System.Windows.Forms.Label();
            this.deviceComboBox = new System.Windows.Forms.ComboBox();
            this.plcPRGComboBox = new System.Windows.Forms.ComboBox();
            this.versionComboBox = new System.Windows.Forms.ComboBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.standardPictureBox = new System.Windows.Forms.PictureBox();
            this.nameLabel = new System.Windows.Forms.Label();
            this.vendorLabel = new System.Windows.Forms.Label();
            this.informationLabel = new System.Windows.Forms.Label();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.descriptionContent = new System.Windows.Forms.Label();
            this.nameContent = new System.Windows.Forms.Label();
            this.vendorContent = new System.Windows.Forms.Label();
            this.devicePictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.standardPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.devicePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // projectDescription
            // 
            this.projectDescription.Location = new System.Drawing.Point(107, 9);
            this.projectDescription.Name = "projectDescription";
            this.projectDescription.Size = new System.Drawing.Size(400, 112);
            this.projectDescription.TabIndex = 0;
            this.projectDescription.Text = resources.GetString("projectDescription.Text");
            this.projectDescription.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.projectDescription.AutoEllipsis = true;
            this.projectDescription.Font = null;
            // 
            // deviceLabel
            // 
            this.deviceLabel.AutoSize = true;
            this.deviceLabel.Location = new System.Drawing.Point(41, 303);
            this.deviceLabel.Name = "deviceLabel";
            this.deviceLabel.Size = new System.Drawing.Size(41, 13);
            this.deviceLabel.TabIndex = 1;
            this.deviceLabel.Text = resources.GetString("deviceLabel.Text");
            this.deviceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.deviceLabel.Font = null;
            // 
            // plcPRGLabel
            // 
            this.plcPRGLabel.AutoSize = true;
            this.plcPRGLabel.Location = new System.Drawing.Point(41, 363);
            this.plcPRGLabel.Name = "plcPRGLabel";
            this.plcPRGLabel.Size = new System.Drawing.Size(67, 13);
            this.plcPRGLabel.TabIndex = 2;
            this.plcPRGLabel.Text = resources.GetString("plcPRGLabel.Text");
            this.plcPRGLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.plcPRGLabel.Font = null;
            // 
            // versionLabel
            // 
            this.versionLabel.AutoSize = true;
            this.versionLabel.Location = new System.Drawing.Point(41, 333);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new System.Drawing.Size(42, 13);
            this.versionLabel.TabIndex = 3;
            this.versionLabel.Text = resources.GetString("versionLabel.Text");
            this.versionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.versionLabel.Font = null;
            // 
            // deviceComboBox
            // 
            this.deviceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.deviceComboBox.FormattingEnabled = true;
            this.deviceComboBox.Location = new System.Drawing.Point(114, 301);
            this.deviceComboBox.Name = "deviceComboBox";
            this.deviceComboBox.Size = new System.Drawing.Size(393, 21);
            this.deviceComboBox.Sorted = true;
            this.deviceComboBox.TabIndex = 4;
            this.deviceComboBox.SelectedIndexChanged += new System.EventHandler(this._deviceComboBox_SelectedIndexChanged);
            this.deviceComboBox.Font = null;
            // 
            // plcPRGComboBox
            // 
            this.plcPRGComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.plcPRGComboBox.FormattingEnabled = true;
            this.plcPRGComboBox.Location = new System.Drawing.Point(114, 361);
            this.plcPRGComboBox.Name = "plcPRGComboBox";
            this.plcPRGComboBox.Size = new System.Drawing.Size(393, 21);
            this.plcPRGComboBox.Sorted = true;
            this.plcPRGComboBox.TabIndex = 5;
            this.plcPRGComboBox.Font = null;
            // 
            // versionComboBox
            // 
            this.versionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.versionComboBox.FormattingEnabled = true;
            this.versionComboBox.Location = new System.Drawing.Point(114, 331);
            this.versionComboBox.Name = "versionComboBox";
            this.versionComboBox.Size = new System.Drawing.Size(393, 21);
            this.versionComboBox.Sorted = false;
            this.versionComboBox.TabIndex = 6;
            this.versionComboBox.SelectedIndexChanged += new System.EventHandler(this._versionComboBox_SelectedIndexChanged);
            this.versionComboBox.Font = null;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(342, 397);
            this.okButton.Name = "_okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 7;
            this.okButton.Text = resources.GetString("okButton.Text");
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(434, 397);
            this.cancelButton.Name = "_cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = resources.GetString("cancelButton.Text");
            this.cancelButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Font = null;
            // 
            // standardPictureBox
            // 
            this.standardPictureBox.Image = Resources.Resource.BribeLor_AX.ToBitmap();
            this.standardPictureBox.Location = new System.Drawing.Point(12, 9);
            this.standardPictureBox.Name = "standardPictureBox";
            this.standardPictureBox.Size = new System.Drawing.Size(43, 41);
            this.standardPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.standardPictureBox.TabIndex = 9;
            this.standardPictureBox.TabStop = false;
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new System.Drawing.Point(41, 158);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(35, 13);
            this.nameLabel.TabIndex = 12;
            this.nameLabel.Text = resources.GetString("nameLabel.Text");
            this.nameLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.nameLabel.Font = null;
            // 
            // vendorLabel
            // 
            this.vendorLabel.AutoSize = true;
            this.vendorLabel.Location = new System.Drawing.Point(41, 188);
            this.vendorLabel.Name = "vendorLabel";
            this.vendorLabel.Size = new System.Drawing.Size(41, 13);
            this.vendorLabel.TabIndex = 11;
            this.vendorLabel.Text = resources.GetString("vendorLabel.Text");
            this.vendorLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.vendorLabel.Font = null;
            // 
            // informationLabel
            // 
            this.informationLabel.AutoSize = true;
            this.informationLabel.Location = new System.Drawing.Point(11, 129);
            this.informationLabel.Name = "informationLabel";
            this.informationLabel.Size = new System.Drawing.Size(59, 13);
            this.informationLabel.TabIndex = 10;
            this.informationLabel.Text = resources.GetString("informationLabel.Text");
            this.informationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.informationLabel.Font = null;
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Location = new System.Drawing.Point(41, 218);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(60, 13);
            this.descriptionLabel.TabIndex = 13;
            this.descriptionLabel.Text = resources.GetString("descriptionLabel.Text");
            this.descriptionLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.descriptionLabel.Font = null;
            // 
            // descriptionContent
            // 
            this.descriptionContent.AutoSize = false;
            this.descriptionContent.Location = new System.Drawing.Point(114, 219);
            this.descriptionContent.Name = "descriptionContent";
            this.descriptionContent.Size = new System.Drawing.Size(215, 70);
            this.descriptionContent.TabIndex = 16;
            this.descriptionContent.Text = "Description";
            this.descriptionContent.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.descriptionContent.AutoEllipsis = true;
            this.descriptionContent.Font = null;
            // 
            // nameContent
            // 
            this.nameContent.AutoSize = true;
            this.nameContent.Location = new System.Drawing.Point(114, 159);
            this.nameContent.MaximumSize = new System.Drawing.Size(215, 0);
            this.nameContent.Name = "nameContent";
            this.nameContent.Size = new System.Drawing.Size(35, 13);
            this.nameContent.TabIndex = 15;
            this.nameContent.Text = "Name";
            this.nameContent.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.nameContent.Font = null;
            // 
            // vendorContent
            // 
            this.vendorContent.AutoSize = true;
            this.vendorContent.Location = new System.Drawing.Point(114, 189);
            this.vendorContent.MaximumSize = new System.Drawing.Size(215, 0);
            this.vendorContent.Name = "vendorContent";
            this.vendorContent.Size = new System.Drawing.Size(41, 13);
            this.vendorContent.TabIndex = 14;
            this.vendorContent.Text = "Vendor";
            this.vendorContent.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.vendorContent.Font = null;
            // 
            // devicePictureBox
            // 
            this.devicePictureBox.Location = new System.Drawing.Point(344, 152);
            this.devicePictureBox.MaximumSize = new System.Drawing.Size(153, 109);
            this.devicePictureBox.Name = "devicePictureBox";
            this.devicePictureBox.Size = new System.Drawing.Size(153, 109);
            this.devicePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.devicePictureBox.TabIndex = 17;
            this.devicePictureBox.TabStop = false;
            // 
            // ProjectWizardPage
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(521, 431);
            this.Controls.Add(this.devicePictureBox);
            this.Controls.Add(this.descriptionContent);
            this.Controls.Add(this.nameContent);
            this.Controls.Add(this.vendorContent);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.vendorLabel);
            this.Controls.Add(this.informationLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.versionComboBox);
            this.Controls.Add(this.plcPRGComboBox);
            this.Controls.Add(this.deviceComboBox);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.plcPRGLabel);
            this.Controls.Add(this.deviceLabel);
            this.Controls.Add(this.projectDescription);
            this.Controls.Add(this.standardPictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(537, 470);
            this.MinimizeBox = false;
            this.Name = "ProjectWizardPage";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = resources.GetString("projectWizardPage.Text");
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.standardPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.devicePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Fields

        /// <summary>
        /// The factory looked for by InitializeSelection when OptionsHelper holds Guid.Empty.
        /// </summary>
        static readonly Guid ImplementationObjectFactoryGuid = new Guid("{CC393387-A21C-4f68-A3E3-84C36951965D}");
        /// <summary>
        /// Parameter name that TryGetResourceId reads from config parameter sets.
        /// </summary>
        const string MSG_RESOURCE_ID = "messageResourceId";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label projectDescription;
        private System.Windows.Forms.Label deviceLabel;
        private System.Windows.Forms.Label plcPRGLabel;
        private System.Windows.Forms.Label versionLabel;
        private System.Windows.Forms.ComboBox deviceComboBox;
        private System.Windows.Forms.ComboBox plcPRGComboBox;
        private System.Windows.Forms.ComboBox versionComboBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private PictureBox standardPictureBox;
        private Label nameLabel;
        private Label vendorLabel;
        private Label informationLabel;
        private Label descriptionLabel;
        private Label descriptionContent;
        private Label nameContent;
        private Label vendorContent;
        private PictureBox devicePictureBox;
        /// <summary>
        /// Filled once in OnLoad; the device and version combos and DeviceDescription are all
        /// derived from it.
        /// </summary>
        Dictionary<DeviceIdTypeVersion, IDeviceDescription> _deviceDic = new Dictionary<DeviceIdTypeVersion, IDeviceDescription>();
        /// <summary>
        /// Created by a field initializer, so it exists before the constructor runs
        /// InitializeComponent.
        /// </summary>
        ComponentResourceManager resources = new ComponentResourceManager(typeof(ProjectWizardPage));

        #endregion
    }

    /// <summary>
    /// Compare version numbers.
    /// </summary>
    static class VersionCompare
    {
        #region Methods

        /// <summary>
        /// Compare secondNumber with firstNumber.
        /// </summary>
        /// <param name="x">firstNumber.</param>
        /// <param name="y">secondNumber.</param>
        /// <returns>secondNumber is higher 1, is equal 0 and smaller -1.</returns>
        public static int Compare(string x, string y)
        {
            // System.Version needs two to four numeric parts, so a single number, other text or
            // null throws. Any exception drops to string.Compare(y, x), which is culture-sensitive
            // and keeps the same sign meaning. Example: Compare("1.2", "1.10") parses both and
            // returns 1, because minor 10 is above 2.
            try
            {
                Version firstNumber = new Version(x);
                Version secondNumber = new Version(y);

                // The sign is from the second argument's view: 1 when y is higher, -1 when lower.
                if (secondNumber > firstNumber)
                {
                    return 1;
                }
                else if (secondNumber < firstNumber)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return string.Compare(y, x);
            }
        }

        #endregion
    }
}
