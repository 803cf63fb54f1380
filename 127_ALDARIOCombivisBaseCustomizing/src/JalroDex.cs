/*
 * Registers the ALDARIO branding and option overrides with the host's OEM customization mechanism,
 * and adds a user-management permission checker that offers one permission. When JalroDex is
 * constructed, it fills the shared CustomizationValueCollection singleton with the product name,
 * icon, option defaults, option tab flags and a device editor page callback. GetValue and HasValue
 * then answer a few keys themselves and pass every other lookup to that singleton. Version mapping
 * for the language model manager consults a compiler blacklist that is read lazily from an XML
 * file. PermissionChecker keeps its permission list in memory and hands stored states to
 * PersistentPermissions, which writes them to disk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.IO;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;

using ALDARIO.Combivis.Base.Customizing.Properties;
using ALDARIO.Combivis.Base.Customizing.ToolBars;
using ALDARIO.Combivis.Utilities;
using ALDARIO.Combivis.Base.Customizing.CustomizedStatusFields;

using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;

namespace ALDARIO.Combivis.Base.Customizing
{
    #region IOEM-DeviceCategory customized to ALDARIO

    /// <summary>
    /// Device category shown under the ALDARIO parent category; it has no description and no icon
    /// of its own, so the large icon is the same null small icon.
    /// </summary>
    [TypeGuid("{213B00D1-C9E4-416C-A4BE-024171CBEB61}")]
    internal class ALDARIODeviceCategory_Internal : IDeviceCategory
    {
        public int Category => 10100005;

        public string Description => string.Empty;

        public Icon LargeIcon => SmallIcon;

        public string Name => Resources.rsDeviceCategoryInternal;

        public Guid ParentDeviceCategory => APEnvironment.ALDARIODeviceCategoryTypeGuid;

        public Icon SmallIcon => null;
    }

    #endregion

    #region ALDARIOPermission

    /// <summary>
    /// Immutable permission description: all four values are fixed by the constructor.
    /// </summary>
    public class ALDARIOPermission : IPermission
    {

        public ALDARIOPermission(Guid guid, string actionName, string targetName, bool editable)
        {
            Id = guid;
            ActionName = actionName;
            TargetName = targetName;
            Editable = editable;
        }

        public string ActionName { get; }

        public bool Editable { get; }

        public Guid Id { get; }

        public string TargetName { get; }
    }

    #endregion

    [TypeGuid("{F2521D05-5DCC-41BD-B151-D08803110EC2}")]
    class JalroDex : IOEMCustomizationProvider
    {

        /// <summary>
        /// Read from the executable directory when the type initializes, and shared by every
        /// instance.
        /// </summary>
        private static readonly Icon ALDARIOIcon = new Icon(Path.Combine(Common.ElreViaExeDirectory, "COMBIVIS 6.ico"));

        /// <summary>
        /// Re-read on every access, so strings built from it follow the current license or
        /// registration name.
        /// </summary>
        private static string Customer => Common.GetLicenseOrRegistrationCustomerName();

        private static readonly string GUIDSTRING_OPTIONKEY_DEVICEEDITOR = "{5F370A46-A40D-41dd-9B9E-8094E2158F4C}";

        /// <summary>
        /// Four cases: with no customer name, the studio profile gives rsUnlicensedDemo and the
        /// base profile gives rsUnregisteredDemo; with a name, the matching licensed or registered
        /// format string is formatted with that name.
        /// </summary>
        public static string RegisteredForString
        {
            get
            {
                if (string.IsNullOrEmpty(Customer))
                {
                    return Common.StudioProfileEnabled ? Resources.rsUnlicensedDemo : Resources.rsUnregisteredDemo;
                }
                return Common.StudioProfileEnabled ? string.Format(Resources.rsLicensedFor, Customer) : string.Format(Resources.rsRegisteredFor, Customer);
            }
        }

        #region productname

        /// <summary>
        /// For example, the base profile with an empty customer name yields "ALDARIO COMBIVIS 6 - "
        /// followed by rsUnregisteredDemo; the studio profile inserts "studio " before the 6.
        /// </summary>
        private static string ProductName => ProductBaseName + " - " + RegisteredForString;

        private static string ProductBaseName => "ALDARIO COMBIVIS " + (Common.StudioProfileEnabled ? "studio " : string.Empty) + "6";

        #endregion

        /// <summary>
        /// Device editor callback: hides only the status and device information pages, and only for
        /// ALDARIO device objects; other pages keep showEditor as passed in.
        /// </summary>
        private static void HideStatusAndInfoPage(int projectHandle, Guid objectGuid, IBaseDeviceEditor editor, IEditorPage page, ref bool showEditor)
        {
            if (!ObjectAndDeviceTreeHelper.IsAldarioDeviceObject(projectHandle, objectGuid))
            {
                return;
            }
            var _pageType = page.GetType();

            // Pages are matched by the simple name of their runtime type, so a page class with one
            // of these names in any namespace is hidden too.
            if (_pageType.Name != "StatusPage" && _pageType.Name != "DeviceInformationControl")
            {
                return;
            }
            // This only ever sets false, so it never turns a page on.
            showEditor = false;
        }

        public JalroDex()
        {
            // Any exception from initialization is swallowed: values added before the failing step
            // stay registered, later ones are skipped, and the provider is still created.
            try
            {
                initCustomizationValues();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs once per instance, and computed values such as ProductName and the
        /// profile-dependent flags are captured at this moment. Later license or profile changes do
        /// not alter the registered entries.
        /// </summary>
        private void initCustomizationValues()
        {
            //nachfolgende Werte NICHT auskommentieren!!! Auskommentierte Werte führen dazu, dass
            //die OEM-Anpassung nicht persistent ist!!! Und: Die Elreviaprojektdateien werden nicht korrekt angelegt!!!
            CustomizationValueCollection.SINGLETON.Add(null, "ProductName", ProductName);
            CustomizationValueCollection.SINGLETON.Add(null, "Icon" /* shown in Titlebar of popup dialogs */, ALDARIOIcon);
            CustomizationValueCollection.SINGLETON.Add(null, "ProductPathComponent", "COMBIVIS 6");
            CustomizationValueCollection.SINGLETON.Add(null, "AboutDialog", new AboutDialog());
            CustomizationValueCollection.SINGLETON.Add("OptionStorage", @"<UserRoot>/{816F0281-00D5-4d94-AF82-41F3F6A77C51}/LibraryBrowser2AdvancedLibraries", true);
            CustomizationValueCollection.SINGLETON.Add("OptionStorage", @"<UserRoot>/FeatureSettings/__FirstTimeInitialization__", true);
            // Outside the studio profile, the ShowGenericConfiguration option is also registered,
            // with false.
            if (!Common.StudioProfileEnabled)
            {
                CustomizationValueCollection.SINGLETON.Add("OptionStorage", @"<UserRoot>/{5F370A46-A40D-41dd-9B9E-8094E2158F4C}/ShowGenericConfiguration", false);
            }
            // Registers HideStatusAndInfoPage as the device editor's page appearance callback.
            CustomizationValueCollection.SINGLETON.Add("DeviceEditor", "AppearanceCallback", new PELTELOR.ElreVia.DeviceEditor.EditorPageAppearanceCallback(HideStatusAndInfoPage));

            //Tab "Account / Datum / Version" ausblenden
            CustomizationValueCollection.SINGLETON.Add("Frame", "DisplayOptionEditor_bbe87b93-de1e-49e5-8876-0a18ce0b895c", Common.StudioProfileEnabled); //CM=VersionInfoControl:ID=269
                                                                                                                                                            //Tab "Kompilation/Makro-Expansion" ausblenden
            CustomizationValueCollection.SINGLETON.Add("Frame", "DisplayOptionEditor_741c7dc6-0b10-436c-93ed-9da729b00b8a", Common.StudioProfileEnabled);
            //Tab "PLC-Konsole-Skript" ausblenden
            CustomizationValueCollection.SINGLETON.Add("Frame", "DisplayOptionEditor_0e43bf81-e078-4c3c-8913-f0b20ead4c0a", Common.StudioProfileEnabled);
            //Tab "Erstellungs- und Makro-Versionen" ausblenden
            CustomizationValueCollection.SINGLETON.Add("Frame", "DisplayOptionEditor_183f1dc7-0557-463d-b2a1-1356dc57c5af", Common.StudioProfileEnabled);
            //Tab "Emulation" ausblenden
            CustomizationValueCollection.SINGLETON.Add("Frame", "DisplayOptionEditor_b2f7c867-ebd6-4d2f-becc-6d90d71ff99d", false);
            //Im Profil studio keine Warnung beim Öffnen des PLC-Konfigurationsdialogs
            CustomizationValueCollection.SINGLETON.Add("FileCommands", "LossOfDataWarningBehavior", 1);
            CustomizationValueCollection.SINGLETON.Add("FileCommands", "LossOfDataWarningBehavior2", 1);

            CustomizationValueCollection.SINGLETON.Add("LanguageModelManager", "CompilerVersionFilter", true);
            CustomizationValueCollection.SINGLETON.Add("ElreViaSafetySIL3", "Version.ProductName", "SAFETY");
            CustomizationValueCollection.SINGLETON.Add("ElreViaSafetySIL3", "Version.StandardBase", APEnvironment.ProfileName);

            //Avoid "Check for updates" window and "Notification" tab
            CustomizationValueCollection.SINGLETON.Add(null, "NotificationCenterServerUrl", null);

            CustomizationValueCollection.SINGLETON.Add("OnlineHelp", "DisableWebHelp", true);

            // The menu and toolbar path callbacks are registered only for the base profile; the
            // studio profile registers neither.
            if (!Common.StudioProfileEnabled) // Menu&Toolbar: Base profile have seperate definitions
            {
                CustomizationValueCollection.SINGLETON.Add(null, "ElreViaOptMenuPathFunc", new Func<string, string, string>(getMenuStructureFilePath));
                CustomizationValueCollection.SINGLETON.Add(null, "ElreViaOptTbarPathFunc", new Func<string, string, string>(getToolbarStructureFilePath));
            }
        }

        /// <summary>
        /// Checks a few keys itself before the shared collection. The classic COM page mode and
        /// access rights page options yield true, MapVersion keys yield the version or null, and
        /// the classic device editor key reads the ALDARIO base option.
        /// </summary>
        public object GetValue(string section, string key)
        {
            if (section == "OptionStorage" && key == @"<UserRoot>/{5F370A46-A40D-41dd-9B9E-8094E2158F4C}/UseClassicComPageMode")
            {
                // Classic mode is forced always on alla ALDARIO profiles
                return true;
            }

            if (section == "OptionStorage" && key == @"<UserRoot>/{5F370A46-A40D-41dd-9B9E-8094E2158F4C}/ShowAccessRightsPage")
            {
                return true;
            }

            if (section == "LanguageModelManager" && key.StartsWith("MapVersion:"))
            {
                var version = key.Substring(key.IndexOf(":", StringComparison.Ordinal) + 1, key.Length - key.IndexOf(":", StringComparison.Ordinal) - 1);
                // A blacklisted version maps to null; any other version maps to itself unchanged.
                if (CompilerBlacklist.MatchesVersion(new Version(version)))
                {
                    return null;
                }
                else
                {
                    return version;
                }
            }

            if (section == "DeviceEditor" && key == "UseClassicDeviceEditor")
            {
                return ALDARIO.Combivis.Options.OptionAccess.BaseOptions.UseClassicDeviceEditor;
            }
            return CustomizationValueCollection.SINGLETON.GetValue(section, key);
        }

        /// <summary>
        /// Read on first use from CompilerVersionBlacklist.xml in the ALDARIO additionals folder
        /// and then cached. If reading fails for any reason, a default-constructed
        /// CompilerVersionBlacklist is used instead and the file is not read again.
        /// </summary>
        private IVersionFilter CompilerBlacklist
        {
            get
            {
                if (_compilerBlacklist == null)
                {
                    try
                    {
                        _compilerBlacklist = CompilerVersionBlacklist.ReadFromFile(Path.Combine(Common.ALDARIOAdditionalsPath, "CompilerVersionBlacklist.xml"));
                    }
                    catch (Exception)
                    {
                        _compilerBlacklist = new CompilerVersionBlacklist();
                    }
                }
                return _compilerBlacklist;
            }
        }

        /// <summary>
        /// Resolves to Settings\Standard_Base.opt.menu outside the studio profile and
        /// Settings\Standard.opt.menu inside it, one directory above the executable directory.
        /// </summary>
        private string getMenuStructureFilePath(string profile, string user)
        {
            if (!Common.StudioProfileEnabled)
            {
                return Path.Combine(Common.ElreViaExeDirectory, @"..\", "Settings", "Standard_Base.opt.menu");
            }
            return Path.Combine(Common.ElreViaExeDirectory, @"..\", "Settings", "Standard.opt.menu");
        }

        /// <summary>
        /// Makes the same profile choice as the menu path, for the toolbar definition files.
        /// </summary>
        private string getToolbarStructureFilePath(string profile, string user)
        {
            if (!Common.StudioProfileEnabled)
            {
                return Path.Combine(Common.ElreViaExeDirectory, @"..\", "Settings", "Standard_Base.opt.tbar");
            }
            return Path.Combine(Common.ElreViaExeDirectory, @"..\", "Settings", "Standard.opt.tbar");
        }

        private CompilerVersionBlacklist _compilerBlacklist;

        /// <summary>
        /// Follows GetValue's key handling. For the two device editor options it reports a value
        /// only while the user's option key holds no boolean of that name, and reports none once
        /// the user has stored one.
        /// </summary>
        public bool HasValue(string section, string key)
        {
            if (section == "OptionStorage" && key == @"<UserRoot>/{5F370A46-A40D-41dd-9B9E-8094E2158F4C}/UseClassicComPageMode")
            {
                // Each null-conditional step yields null when the user root or the device editor
                // subkey is missing, and null == true is false, so a missing key counts as no user
                // value.
                if (APEnvironment.OptionStorage.GetRootKey(OptionRoot.User)?.OpenSubKey(GUIDSTRING_OPTIONKEY_DEVICEEDITOR)?.HasValue("UseClassicComPageMode", typeof(bool)) == true)
                {
                    // Users defined return value
                    return false;
                }
                else
                {
                    // Classic mode is forced always on alla ALDARIO profiles
                    return true;
                }
            }

            if (section == "OptionStorage" && key == @"<UserRoot>/{5F370A46-A40D-41dd-9B9E-8094E2158F4C}/ShowAccessRightsPage")
            {
                if (APEnvironment.OptionStorage.GetRootKey(OptionRoot.User)?.OpenSubKey(GUIDSTRING_OPTIONKEY_DEVICEEDITOR)?.HasValue("ShowAccessRightsPage", typeof(bool)) == true)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }


            // Reports a value only for versions not on the blacklist, which matches GetValue
            // returning null for blacklisted ones.
            if (section == "LanguageModelManager" && key.StartsWith("MapVersion:"))
            {
                var version = key.Substring(key.IndexOf(":", StringComparison.Ordinal) + 1, key.Length - key.IndexOf(":", StringComparison.Ordinal) - 1);
                if (CompilerBlacklist.MatchesVersion(new Version(version)))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            if (section == "DeviceEditor" && key == "UseClassicDeviceEditor")
            {
                // Returns the option itself, so the key counts as present only while the classic
                // device editor option is on.
                return ALDARIO.Combivis.Options.OptionAccess.BaseOptions.UseClassicDeviceEditor;
            }
            return CustomizationValueCollection.SINGLETON.HasValue(section, key);
        }

    }

    [TypeGuid("{58C0F9A1-F401-40FF-AFAE-9B88C9D1B159}")]
    public class PermissionCheckerFactory : IPermissionCheckerFactory
    {
        /// <summary>
        /// Each call builds a new checker, which reloads the permission file through its own
        /// PersistentPermissions.
        /// </summary>
        public IPermissionChecker Create()
        {
            return new PermissionChecker();
        }

        public string Name => "ALDARIO COMBIVIS 6";
    }

    public class PermissionChecker : IPermissionChecker
    {
        static readonly Guid PermissionIDShowDetailedDeviceData = new Guid("{091C3108-813D-4DEB-AF2B-621EAF6DF915}");
        readonly List<IPermission> _aldarioPermissions;

        readonly PersistentPermissions _permissionMemory;

        public PermissionChecker()
        {
            _permissionMemory = new PersistentPermissions();

            // Only one permission is offered, showing detailed device data, and it is marked
            // editable.
            _aldarioPermissions = new List<IPermission>
            {
                new ALDARIOPermission(PermissionIDShowDetailedDeviceData, Resources.rsPermissionActionNameShow, Resources.rsShowDetailedDeviceDataPermissionTargetName, true),
            };
        }

        public IPermission[] GetAllPermissions()
        {
            return _aldarioPermissions.ToArray();
        }

        /// <summary>
        /// Linear search over the list; an unknown id yields null.
        /// </summary>
        public IPermission GetPermission(Guid permissionId)
        {
            foreach (var p in _aldarioPermissions)
            {
                if (p.Id.Equals(permissionId))
                {
                    return p;
                }
            }
            return null;
        }

        public PermissionState GetPermissionState(Guid groupId, Guid permissionId, bool resolveDefault)
        {
            return _permissionMemory.getPermission(groupId, permissionId, resolveDefault);
        }

        /// <summary>
        /// Applies the state to every pair of group and permission. Each change is written to disk
        /// at once, so 3 groups by 2 permissions can save the file up to 6 times.
        /// </summary>
        public void SetPermissionState(Guid[] groupIds, Guid[] permissionIds, PermissionState permissionState)
        {
            foreach (var groupId in groupIds)
            {
                foreach (var permissionId in permissionIds)
                {
                    _permissionMemory.setPermission(groupId, permissionId, permissionState);
                }
            }
        }

        public void SetPermissionState(Guid groupId, Guid permissionId, PermissionState permissionState)
        {
            _permissionMemory.setPermission(groupId, permissionId, permissionState);
        }
    }
}
