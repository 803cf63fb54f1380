/*
 * Reloads a device rights-management page from a saved rights file. It reads the page control's
 * private fields through reflection, parses the file as XML through AuthFile, loads the XML into
 * the rights manager, and refills both table models.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
  internal class RightsConfigReader : ConfigReader
  {
    private readonly IDeviceRightsManagement _rightsMgmt;
    private readonly object _objectsModel;
    private readonly object _rightsModel;

    public RightsConfigReader(Control control)
      : base(control)
    {
      // Any of these can end up null, including when the field is not an IDeviceRightsManagement;
      // Read then refuses the import.
      _rightsMgmt = Reflection.GetPrivateFieldValue(control, "_rightsMgmt") as IDeviceRightsManagement;
      _objectsModel = Reflection.GetPrivateFieldValue(control, "_objectsModel");
      _rightsModel = Reflection.GetPrivateFieldValue(control, "_rightsModel");
    }

    /// <summary>
    /// This is also the entry name that CompondRightsConfigReader looks up inside the combined
    /// archive.
    /// </summary>
    public override string FileName => "RightsManagement.drm";

    public override bool Read(string fileName)
    {
      var doc = new System.Xml.XmlDocument();

      using (AuthFileStream authFileStream = AuthFile.OpenRead(fileName))
      {
        doc.Load(authFileStream);
      }

      // The file is parsed before this check, so a malformed file throws even when the control
      // could not be wired.
      if (_rightsMgmt == null || _objectsModel == null || _rightsModel == null)
      {
        APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), "Failed to initialize _rightsMgmt, _objectsModel or _rightsModel.");
        return false;
      }

      _rightsMgmt.Load(doc.DocumentElement);
      Reflection.InvokePrivateMethod(_objectsModel, "Refill");
      Reflection.InvokePrivateMethod(_rightsModel, "Refill");

      // After the refills show the loaded data, clearing the changed flag treats it as the page's
      // unmodified state, and the control states are then updated.
      Reflection.SetPrivateFieldValue(Control, "_bChanged", false);
      Reflection.InvokePrivateMethod(Control, "UpdateControlStates");

      return true;
    }
  }
}
