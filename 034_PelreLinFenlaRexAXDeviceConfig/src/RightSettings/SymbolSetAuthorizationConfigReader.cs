/*
 * Loads a saved symbol-authorization file into the symbol page control through reflection. The
 * control's own DeSerialize parses the file. New symbol and rights tree models are then built from
 * the result and swapped into the control's fields and views. The handler is rewired to the new
 * rights model, both models are refilled, and the page is marked unchanged.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
  internal class SymbolSetAuthorizationConfigReader : ConfigReader
  {
    public SymbolSetAuthorizationConfigReader(Control control)
      : base(control)
    {
    }

    public override string FileName => "SymbolAuthManagement.dsm";

    public override bool Read(string fileName)
    {
      // A null result leaves the page untouched, and the method returns true in either case.
      object dsmStruct = Reflection.InvokePrivateMethod(Control, "DeSerialize", fileName);

      if (dsmStruct != null)
      {
        object symbolsTreeView = Reflection.GetPrivateFieldValue(Control, "_symbolsView");
        object symbolsTreeModel = Reflection.CreateInstance(Control.GetType().Assembly.GetType("PELTELOR.ElreVia.SymbolConfigEditor.SymbolsTreeTableModel"),
                                                            BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                                                            symbolsTreeView, dsmStruct);
        // The model is stored in the control's field and set as the view's model, so both refer to
        // the same new instance.
        Reflection.SetPrivateFieldValue(Control, "_objectsModel", symbolsTreeModel);
        Reflection.SetProperty(symbolsTreeView, "Model", symbolsTreeModel);

        var rightsTreeViewType = Control.GetType().Assembly.GetType("PELTELOR.ElreVia.SymbolConfigEditor.SymbolRightsTreeTableModel");
        var rightsView = Reflection.GetPrivateFieldValue(Control, "_rightsView");
        var userManagement = Reflection.GetProperty(Reflection.GetPrivateFieldValue(Control, "_userMgmtConfigurator"), "UserManagement");
        var rightsMgmt = Reflection.GetPrivateFieldValue(Control, "_rightsMgmt");

        // Built after the symbol model is installed, from the same symbols view plus the rights
        // view, user management and rights manager taken from the control.
        object rightsTreeModel = Reflection.CreateInstance(rightsTreeViewType,
                                                           BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                                                           symbolsTreeView, rightsView, userManagement, rightsMgmt);
        Reflection.SetPrivateFieldValue(Control, "_rightsModel", rightsTreeModel);

        EventInfo ei = rightsTreeModel.GetType().GetEvent("PermissionsChangedEvent", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        MethodInfo method = Reflection.GetPrivateMethodInfo(Control, "_rightsModel_PermissionsChangedEvent");
        Delegate d = Delegate.CreateDelegate(ei.EventHandlerType, Control, method);
        // CreateDelegate with the same target and method gives a delegate equal to any earlier
        // one, so removing before adding leaves at most one subscription of the control's handler.
        ei.GetRemoveMethod(true)?.Invoke(rightsTreeModel, new object[] { d });
        ei.GetAddMethod(true)?.Invoke(rightsTreeModel, new object[] { d });

        Reflection.SetProperty(rightsView, "Model", rightsTreeModel);
        Reflection.InvokePrivateMethod(symbolsTreeModel, "Refill");
        Reflection.InvokePrivateMethod(rightsTreeModel, "Refill");

        Reflection.SetPrivateFieldValue(Control, "_bChanged", false);
        Reflection.InvokePrivateMethod(Control, "UpdateControlStates");
      }

      return true;
    }
  }
}
