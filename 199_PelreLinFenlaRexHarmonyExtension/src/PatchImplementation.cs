/*
 * Replaces two members of the new-project dialog with Harmony prefixes that always return false,
 * so the dialog's own code for them never runs. The OK-button prefix reads the chosen template,
 * name and location from the dialog's private members by reflection and stores them in its fields.
 * It then checks the naming rules, creates the target folder and records the location and template
 * in the options helper. If the check or the folder creation fails, it shows an error and keeps
 * the dialog open. The default-file-name prefix proposes the template's base name plus the lowest
 * number from 1 that no file or folder in the chosen location already uses.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.NewProjectDialogPatch
{

    [DiaAutoHarmonyPatchAttribute(
      guid: Constants.NEW_PROJ_DIALOG_PATCH_ID,
      typeName: "PELTELOR.ElreVia.FileCommands.NewProjectDialog",
      methodName: "OnOkButtonClick"
    )]
    public static class NewProjectDialogOKButtonPatch
    {
        const string PROPERTY_SELECTEDPROJECT_TEMPLATE = "SelectedProjectTemplate";
        const string PROPERTY_PATH = "Path";
        const string PROPERTY_TEXT = "Text";
        const string PROPERTY_DIALOG_RESULT = "DialogResult";
        const string PROPERTY_TEMPLATE_FOLDER = "TemplateFolder";
        const string PROPERTY_LASTPROJECT_TEMPLATE = "LastProjectTemplate";

        const string FIELD_NAMETEXT_BOX = "_nameTextBox";
        const string FIELD_LOCATION_COMBOBOX = "_locationComboBox";
        const string FIELD_TEMPLATE = "_stTemplate";
        const string FIELD_NAME = "_stName";
        const string FIELD_LOCATION = "_stLocation";


        /// <summary>
        /// All dialog members are looked up by the name constants above, so a renamed member yields
        /// a null value here at run time rather than a compile error.
        /// </summary>
        static bool Prefix(object __instance)
        {
            string templatePath = (string)Traverse.Create(Traverse.Create(__instance).Property(PROPERTY_SELECTEDPROJECT_TEMPLATE).GetValue()).Property(PROPERTY_PATH).GetValue();
            TextBox nameTextBox = (TextBox)Traverse.Create(__instance).Field(FIELD_NAMETEXT_BOX).GetValue();
            string locationText = (string)Traverse.Create(Traverse.Create(__instance).Field(FIELD_LOCATION_COMBOBOX).GetValue()).Property(PROPERTY_TEXT).GetValue();
            // For example, location "C:\Proj" and name "Demo" give "C:\Proj\Demo", the folder the
            // project goes into.
            string location = Path.Combine(locationText, nameTextBox.Text);

            //Local variable will be set in the following way:
            Traverse.Create(__instance).Field(FIELD_TEMPLATE).SetValue(templatePath);
            Traverse.Create(__instance).Field(FIELD_NAME).SetValue(nameTextBox.Text);
            Traverse.Create(__instance).Field(FIELD_LOCATION).SetValue(location);

            // The helper is static, hence the null target; a non-empty returned string is the
            // error message, while null or empty means the name passed.
            string assertResult = (string)AccessTools.Method("PELTELOR.ElreVia.FileCommands.FileCommandHelper:AssertNamingConventions").Invoke(null, new object[] { location, nameTextBox.Text, templatePath });
            if (!string.IsNullOrEmpty(assertResult))
            {
                APEnvironment.Engine.MessageService.Error(assertResult);
                nameTextBox.Focus();
                // A DialogResult of None stops the form from closing after the button click.
                Traverse.Create(__instance).Property(PROPERTY_DIALOG_RESULT).SetValue(DialogResult.None);
                return false; // skip the next logic so that the dialog will not be closed.
            }
            // The folder is created before any settings are written, so a failure leaves the
            // options untouched.
            if (!Directory.Exists(location))
            {
                try
                {
                    Directory.CreateDirectory(location);
                }
                catch (Exception ex) when (ex is IOException || ex is SystemException)
                {
                    // The full exception goes to the log, while the user sees only the formatted
                    // message with the entered name and parent location.
                    APEnvironment.LogWrapper.Error(nameof(NewProjectDialogOKButtonPatch), ex.ToString());
                    string msg = string.Format(
                                        CultureInfo.CurrentCulture,
                                        Resource.ERROR_FAILED_CREATE_FOLDER,
                                        nameTextBox.Text, locationText
                                        );
                    APEnvironment.Engine.MessageService.Error(msg);
                    Traverse.Create(__instance).Property(PROPERTY_DIALOG_RESULT).SetValue(DialogResult.None);
                    return false;
                }
            }

            MethodInfo method_OFL = AccessTools.Method("PELTELOR.ElreVia.FileCommands.OptionsHelper:AddNewProjectLocation");

            // when OK button is clicked, write setting value of the new template to general option
            string templatesFolder = (string)Traverse.Create(__instance).Property(PROPERTY_TEMPLATE_FOLDER).GetValue();
            // Stores the parent location typed in the combo box, not the combined project folder.
            method_OFL.Invoke(null, new object[] { locationText });

            // Strips the templates folder and one separator: with folder "C:\T" and template
            // "C:\T\Std\a.tpl", it skips 4 + 1 = 5 characters and stores "Std\a.tpl". The template
            // path must start with that folder plus a separator.
            Traverse.CreateWithType("PELTELOR.ElreVia.FileCommands.OptionsHelper").Property(PROPERTY_LASTPROJECT_TEMPLATE).SetValue(templatePath.Substring(templatesFolder.Length + 1));
            // The original OnOkButtonClick is skipped on success as well, so this prefix fully
            // replaces it.
            return false;
        }
    }

    [DiaAutoHarmonyPatchAttribute(
        guid: Constants.NEW_PROJ_DIALOG_PATCH_ID,
        typeName: "PELTELOR.ElreVia.FileCommands.NewProjectDialog",
        methodName: "get_DefaultFileName"
    )]
    public static class NewProjectDialogDefaultFileNamePatch
    {
        const string PROPERTY_SELECTED_PROJECT_TEMPLATE = "SelectedProjectTemplate";
        const string PROPERTY_DEFAULT_FILE_NAME = "DefaultFileName";
        const string PROPERTY_TEXT = "Text";
        const string FIELD_LOCATION_COMBOBOX = "_locationComboBox";

        public static bool Prefix(object __instance, ref string __result)
        {
            string templatePath = (string)Traverse.Create(Traverse.Create(__instance).Property(PROPERTY_SELECTED_PROJECT_TEMPLATE).GetValue()).Property(PROPERTY_DEFAULT_FILE_NAME).GetValue();
            string locationText = (string)Traverse.Create(Traverse.Create(__instance).Field(FIELD_LOCATION_COMBOBOX).GetValue()).Property(PROPERTY_TEXT).GetValue();

            try
            {
                // Starts at 1: if "Standard1" already exists as a file or folder, the loop tries
                // "Standard2" and stops at the first unused name.
                int number = 1;
                string defaultFileName;
                do
                {
                    defaultFileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}",
                    Path.GetFileNameWithoutExtension(templatePath), number++);
                } while (File.Exists(Path.Combine(locationText, defaultFileName))
                    || Directory.Exists(Path.Combine(locationText, defaultFileName)));
                // Drops any text after a last dot in the built name.
                __result = Path.GetFileNameWithoutExtension(defaultFileName);
            }
            catch (ArgumentException)
            { }
            // The original getter never runs, whether or not a name was found.
            return false;
        }
    }

}
