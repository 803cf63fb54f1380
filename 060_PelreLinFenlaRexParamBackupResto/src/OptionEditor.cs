/*
 * Adds an application-level options page and stores the default folder for parameter backup files.
 * OptionEditor takes its name, description and icons from Resources, creates an OptionControl and
 * hands Save back to that control. OptionsHelper keeps one string value under a fixed subkey of
 * the application option root. Reads fall back to a folder under the user's Personal folder when
 * no string is stored. CreateDefaultValue writes that fallback only when it is missing.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    [TypeGuid("{A92E442B-DCCC-4F02-B97D-C80C62A5498B}")]
    public class OptionEditor : IOptionEditor2
    {
        public string Description
        {
            get { return Resources.OPTION_EDITOR_DESC; }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return Resources.OPTION_EDITOR_NAME; }
        }

        public OptionRoot OptionRoot
        {
            get { return OptionRoot.Application; }
        }

        public Icon SmallIcon
        {
            get { return Resources.Option_Common; }
        }

        public Control CreateControl()
        {
            return new OptionControl();
        }

        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            // The cast assumes the control came from CreateControl; any other control type throws
            // InvalidCastException here.
            return ((OptionControl)control).Save(ref stMessage, ref failedControl);
        }

        public bool IsVisible()
        {
            return true;
        }
    }

    internal static class OptionsHelper
    {
        public static readonly string SUB_KEY_IDENTIFIER = "{7180FE42-BE26-4C08-AE6E-B998AB6D3364}";

        private const string PARAM_BACKUP_DEFAULT_DIRECTORY_OPTION = "ParameterBackupDefaultDirectory";

        public static string ParameterBackupDefaultDirectory
        {
            get
            {
                // HasValue checks for the string type, so a value stored under another type is
                // treated as absent and the default is returned.
                if (!OptionKey.HasValue(PARAM_BACKUP_DEFAULT_DIRECTORY_OPTION, typeof(string)))
                {
                    return DefaultDirectory;
                }

                return (string)OptionKey[PARAM_BACKUP_DEFAULT_DIRECTORY_OPTION];
            }
            set
            {
                OptionKey[PARAM_BACKUP_DEFAULT_DIRECTORY_OPTION] = value;
            }
        }

        private static string DefaultDirectory
        {
            get
            {
                return System.IO.Path.Combine(
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                    @"Example Vendor\ParameterBackupRestore");
            }
        }

        private static IOptionKey OptionKey
        {
            // Each access resolves the subkey again through the option storage; no key object is
            // kept between calls.
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Application).CreateSubKey(SUB_KEY_IDENTIFIER); }
        }

        /// <summary>
        /// Repeated calls are harmless: once a string value exists, it is left untouched.
        /// </summary>
        public static void CreateDefaultValue()
        {
            if (!OptionKey.HasValue(PARAM_BACKUP_DEFAULT_DIRECTORY_OPTION, typeof(string)))
            {
                OptionKey[PARAM_BACKUP_DEFAULT_DIRECTORY_OPTION] = DefaultDirectory;
            }
        }
    }
}
