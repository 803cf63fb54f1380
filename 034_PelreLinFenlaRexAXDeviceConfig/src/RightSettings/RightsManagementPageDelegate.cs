/*
 * Connects the device rights-management page to the shared rights-settings page logic. It sets up
 * the .drm save dialog, a rights synchronizer and the user-management field name, and loads and
 * saves with the rights reader and writer.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
  public class RightsManagementPageDelegate : RightSettingsControlDelegate
  {
    public RightsManagementPageDelegate(Control control, IDeviceEditor editor)
      : base(control, editor)
    {
      _saveToDiskDialog.DefaultExt = "drm";
      _saveToDiskDialog.Filter = String.Format("{0} {1}", Resource.DEVICE_RIGHT_MGMT_FILES, "(*.drm)|*.drm");
      this.Synchronizer = new RightsManagementSynchronizer(control, editor);
      _userMgmtFieldName = "_userMgmtPage";
    }

    protected override void LoadConfiguration(string file)
    {
      var reader = new RightsConfigReader(Control);
      // The bool from Read is ignored, so a reader that could not wire the control returns false
      // unnoticed here.
      reader.Read(file);
    }

    public override void Save(string path)
    {
      var writer = new RightsConfigWriter(Control);
      writer.Write(path);
    }

    public override string ToString()
    {
      return Resource.RIGHT_SETTINGS_ACCESS_RIGHTS_OPTION;
    }

    protected override bool PreconditionCheck(string fileName)
    {
      // Files without the drm extension are rejected before the base checks run.
      if (!CheckFileExtension(fileName, "drm"))
      {
        return false;
      }

      return base.PreconditionCheck(fileName);
    }
  }
}
