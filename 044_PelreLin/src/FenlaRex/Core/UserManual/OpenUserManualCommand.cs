/*
 * Adds a help-menu list command that opens bundled user manuals. AddedToUI reads an embedded JSON
 * resource into a UserManualMapping, and until that has run, Subcommands stays empty, IsVisible
 * returns false and ExecuteBatch does nothing. The host lists the names from Subcommands and turns
 * a chosen position into a one-string argument through CreateBatchArguments. ExecuteBatch parses
 * that argument back, looks up the manual's relative path and opens the file from the component
 * root folder.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Resources;
using System.Drawing;

namespace PelreLin.FenlaRex.Core.UserManual
{
    [TypeGuid("{220C6E34-27D4-44A9-9DBB-4AB8025E0286}")]
    internal class OpenUserManualCommand : IListCommand
    {
        #region - Const/Readonly Field -

        public const string COMMAND_GUID = "{220C6E34-27D4-44A9-9DBB-4AB8025E0286}";
        internal static readonly System.Guid GUID_HELPCOMMANDCATEGORY =
            new System.Guid("{AB91AD5B-A221-457b-B0A7-04DEC62342CB}");

        private const string USER_MANUAL_MAPPING_RESOURCE_NAME = "PelreLin.FenlaRex.Core.UserManual.UserManualMapping.json";

        #endregion - Const/Readonly Field -

        #region - Private Field -

        /// <summary>
        /// Cached subcommand names; it starts as an empty array so Subcommands never returns null
        /// before the mapping loads.
        /// </summary>
        private string[] _subCommands = new string[] { };
        private UserManualMapping _userManualMapping;

        #endregion - Private Field -

        #region - IListCommand Implementation -

        public string[] BatchCommand
        {
            get
            {
                return new string[] { };
            }
        }

        public System.Guid Category
        {
            get { return GUID_HELPCOMMANDCATEGORY; }
        }

        public string Description
        {
            get { return Resource.USER_MANUAL_COMMAND_DESC; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string Name
        {
            get { return Resource.USER_MANUAL_COMMAND_NAME; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public string[] Subcommands
        {
            get
            {
                if (_userManualMapping == null)
                    return _subCommands;

                // Names are built once and then reused, so a later change of UI culture does not
                // rename the entries. An empty mapping leaves the cache empty, so it is rebuilt on
                // each call.
                if (_subCommands.Count() > 0)
                    return _subCommands;

                _subCommands = _userManualMapping.GetUserManualNameList(System.Threading.Thread.CurrentThread.CurrentUICulture).ToArray();
                return _subCommands;
            }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public void AddedToUI()
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(USER_MANUAL_MAPPING_RESOURCE_NAME))
            using (StreamReader reader = new StreamReader(stream))
            {
                _userManualMapping = UserManualMapping.FromJson(reader.ReadToEnd());
            }
        }

        public string[] CreateBatchArguments(int nIndex)
        {
            // The index travels as its decimal string, e.g. 2 becomes { "2" }, which ExecuteBatch
            // parses back into 2.
            return new string[] { nIndex.ToString() };
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments.Count() != 1)
                return;

            if (_userManualMapping == null)
                return;

            int index = int.Parse(arguments[0]);
            // Names were listed in the current UI culture, but the path is resolved in the
            // online-help culture option, so the two lookups can use different cultures.
            string path = _userManualMapping.GetUserManualPathByIndex(
                index, FenlaRex.Core.OptionSetting.OptionsHelper.OnlineHelpCulture);

            if (string.IsNullOrEmpty(path))
                return;

            string docPath = ComponentManager.Singleton.RootFolder + "\\" + path;

            if (!File.Exists(docPath))
                return;

            Process.Start(docPath);
        }

        public bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu)
                return false;

            if (_userManualMapping == null || !_userManualMapping.UserManuals.Any())
                return false;

            return true;
        }

        public void RemovedFromUI()
        {
        }

        #endregion - IListCommand Implementation -
    }
}
