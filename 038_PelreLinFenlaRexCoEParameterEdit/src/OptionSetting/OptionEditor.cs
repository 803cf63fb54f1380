/*
 * Provides a project-level options page and an export entry, both tied to one option subkey named
 * by a GUID string. OptionEditor supplies the page's texts and icon, creates an OptionControl and
 * hands saving to it. OptionsHelper reads and writes one boolean under that subkey and falls back
 * to true when no boolean is stored. ExportableOption stores that default when constructed and
 * exposes the subkey as its export path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;

namespace PelreLin.FenlaRex.CoEParameterEditor.OptionSetting
{
    #region OptionEditor

    [TypeGuid("{E02E30C6-8B9C-487C-A9FD-01A7BE1CB53A}")]
    public class OptionEditor : IOptionEditor2
    {
        public String Description
        {
            get { return Resource.OPTION_EDITOR_DESC; }
        }

        public System.Drawing.Icon LargeIcon
        {
            // Reuses the small icon, so both sizes show the same image.
            get { return this.SmallIcon; }
        }

        public string Name
        {
            get { return Resource.OPTION_EDITOR_NAME; }
        }

        public OptionRoot OptionRoot
        {
            get { return OptionRoot.Project; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return Resource.Option_Common; }
        }

        public Control CreateControl()
        {
            return new OptionControl();
        }

        /// <summary>
        /// The control must be the OptionControl made by CreateControl, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            return ((OptionControl)control).Save(ref stMessage, ref failedControl);
        }

        public bool IsVisible()
        {
            return true;
        }
    }

    #region Helper

    internal abstract class OptionsHelper
    {
        public static readonly string SUB_KEY_IDENTIFIER = "{6728310F-1FBA-498C-88AF-96BCBBDE3E1C}";
        private const string SHOW_COEPARAMETERS_OPTION = "ShowCoEParametersConfig";
        /// <summary>
        /// Fallback value, which the shown code never reassigns.
        /// </summary>
        private static bool isShowCoEParamsByCategory = true;

        /// <summary>
        /// Writes only when no boolean is stored, so a saved false stays false.
        /// </summary>
        public static void CreateDefaultValue()
        {
            if (!OptionKey.HasValue(SHOW_COEPARAMETERS_OPTION, typeof(bool)))
            {
                OptionKey[SHOW_COEPARAMETERS_OPTION] = isShowCoEParamsByCategory;
            }
        }

        public static bool ShowCoEParamsByCateConfig
        {
            get
            {
                // With no stored boolean, the getter returns the default true without writing it.
                if (OptionKey.HasValue(SHOW_COEPARAMETERS_OPTION, typeof(bool)))
                {
                    return (bool)OptionKey[SHOW_COEPARAMETERS_OPTION];
                }
                return isShowCoEParamsByCategory;
            }
            set
            {
                OptionKey[SHOW_COEPARAMETERS_OPTION] = value;
            }
        }

        private static IOptionKey OptionKey
        {
            get
            {
                // Each access fetches the subkey afresh from project option storage.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY_IDENTIFIER);
            }
        }
    }

    #endregion

    #region Exportable Option

    [TypeGuid("{1B48828C-FA9F-4947-88CD-7B9765BC38C3}")]
    public class ExportableOption : IExportableOption
    {
        /// <summary>
        /// Stores the default first, so the subkey holds a value before it is exported.
        /// </summary>
        public ExportableOption()
        {
            OptionsHelper.CreateDefaultValue();
        }

        public string Name
        {
            get { return Resource.OPTION_EDITOR_NAME; }
        }

        public IEnumerable<string> Path
        {
            get { return PATH; }
        }

        public OptionRoot Root
        {
            get { return OptionRoot.Project; }
        }

        /// <summary>
        /// One element, the same subkey identifier that OptionsHelper reads and writes.
        /// </summary>
        private static readonly string[] PATH = { OptionsHelper.SUB_KEY_IDENTIFIER };
    }

    #endregion

    #endregion
}
