/*
 * Writes the symbol set authorization objects by passing the objects model's rights objects and
 * the target path to the page's private Serialize method. When the model's sentinel is missing or
 * has no children, no file is written and false is returned. Exceptions, including one from a
 * missing model, are logged and give false.
 */
using System;
using System.Windows.Forms;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Controls.Controls;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    internal class SymbolSetAuthorizationConfigWriter : ConfigWriter
    {
        private readonly ITreeTableModel _objectsModel;

        public SymbolSetAuthorizationConfigWriter(Control control) : base(control)
        {
            _objectsModel = Reflection.GetPrivateFieldValue(control, "_objectsModel") as ITreeTableModel;
        }

        public override string FileName { get; } = "SymbolAuthManagement.dsm";

        public override bool Write(string fileName)
        {
            var result = false;
            try
            {
                if (_objectsModel.Sentinel == null || _objectsModel.Sentinel.ChildCount <= 0)
                {
                    return result;
                }
                // Serialize receives the objects first, then the path.
                var obj = Reflection.GetProperty(_objectsModel, "GetDeviceRightsObject3s");
                Reflection.InvokePrivateMethod(Control, "Serialize", obj, fileName);
                result = true;
            }
            catch (Exception ex)
            {
                LogWrapper.Info(this.ToTypeFullName(), ex.Message, null);
            }
            return result;
        }
    }
}
