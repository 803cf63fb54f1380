/*
 * Connects the users-and-groups page to the shared rights-settings page logic. It chooses the file
 * extension and the save flow according to whether runtime and user management are at least SP16.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
  public class UserManagementPageDelegate : RightSettingsControlDelegate
  {
    public UserManagementPageDelegate(Control control, IDeviceEditor editor)
      : base(control, editor)
    {
      _saveToDiskDialog.DefaultExt = "dum";
      _saveToDiskDialog.Filter = String.Format("{0} {1}", Resource.DEVICE_USER_MGMT_FILES, "(*.dum)|*.dum");
      this.Synchronizer = new UserManagementSynchronizer(control, editor);
    }

    protected override void LoadConfiguration(string file)
    {
      var reader = UsersConfigReaderFactory.Create(Control);
      reader.Read(file);
    }

    public override void Save()
    {
      // When the check passes, the writer is called directly with an empty path instead of through
      // the base Save flow.
      if (RightSettingsPageHelper.Instance.AreRuntimeAndUserMgmtAtLeastSP16(Control))
      {
        Save(string.Empty);
      }
      else
      {
        base.Save();
      }
    }

    public override void Save(string path)
    {
      var writer = UsersConfigWriterFactory.Create(Control);
      writer.Write(path);
    }

    public override string ToString()
    {
      return Resource.RIGHT_SETTINGS_USERS_ANG_GROUPS_OPTION;
    }

    /// <summary>
    /// Names of the control's group and user list models, supplied to the base class.
    /// </summary>
    protected override string[] ObjectModelNames => new string[] { "_groupListModel", "_userListModel" };

    protected override bool PreconditionCheck(string fileName)
    {
      // Newer setups accept only dum2 files, older ones only dum files.
      string extension = RightSettingsPageHelper.Instance.AreRuntimeAndUserMgmtAtLeastSP16(Control) ? "dum2" : "dum";
      // A wrong extension is rejected without a prompt. With empty models the load goes ahead.
      // Otherwise the user must answer Yes, with No as the default. The base precondition is not
      // called here.
      return CheckFileExtension(fileName, extension) &&
            (IsObjectModelNullOrEmpty ||
              APEnvironment.MessageService.Prompt(Resource.PROMPT_OVERWRIGHT_CONFIGURATION, PromptChoice.YesNo, PromptResult.No, "Prompt_OverwriteConfiguration") == PromptResult.Yes);
    }
  }
}
