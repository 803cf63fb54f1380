/*
 * Connects the symbol-authorization page to the shared rights-settings page logic. It uses a .dsm
 * save dialog, a symbol synchronizer and the _userMgmtConfigurator field name, and loads and saves
 * through the symbol-set reader and writer.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
  public class SymbolAuthorizationPageDelegate : RightSettingsControlDelegate
  {
    public SymbolAuthorizationPageDelegate(Control control, IDeviceEditor editor)
      : base(control, editor)
    {
      _saveToDiskDialog.DefaultExt = "dsm";
      _saveToDiskDialog.Filter = String.Format("{0} {1}", Resource.DEVICE_SYMB_MGMT_FILES, "(*.dsm)|*.dsm");
      this.Synchronizer = new SymbolAuthorizationSynchronizer(control, editor);
      // This is the same private field from which SymbolSetAuthorizationConfigReader takes the
      // user management.
      _userMgmtFieldName = "_userMgmtConfigurator";
    }

    protected override void LoadConfiguration(string file)
    {
      var reader = new SymbolSetAuthorizationConfigReader(Control);
      reader.Read(file);
    }

    public override void Save(string path)
    {
      var writer = new SymbolSetAuthorizationConfigWriter(Control);
      writer.Write(path);
    }

    public override string ToString()
    {
      return Resource.RIGHT_SETTINGS_SYMBOL_RIGHTS_OPTION;
    }

    protected override bool PreconditionCheck(string fileName)
    {
      // The dsm extension is required before the base precondition runs.
      if (!CheckFileExtension(fileName, "dsm"))
      {
        return false;
      }

      return base.PreconditionCheck(fileName);
    }
  }
}
