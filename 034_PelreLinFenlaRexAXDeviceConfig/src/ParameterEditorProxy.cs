/*
 * Reaches into a parameter editor page by reflection to get at its tree table. It reads the page's
 * non-public Model property, then either that model's non-public UnderlyingModel as a
 * DefaultTreeTableModel, or a column position from the model's public GetIndexOfColumn.
 */
using System.Reflection;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class ParameterEditorProxy : IParameterEditorProxy, IReflectionProxy
    {
        public DefaultTreeTableModel GetTreeTableModel(IEditorPage page)
        {
            var model = ReflectionUtility.GetProperty("Model",
                page,
                BindingFlags.NonPublic | BindingFlags.Instance);
            return ReflectionUtility.GetProperty("UnderlyingModel",
                model,
                BindingFlags.NonPublic | BindingFlags.Instance)
                as DefaultTreeTableModel;
        }

        public int GetIndexOfColumn(IEditorPage page, int columnId)
        { 
            var model = ReflectionUtility.GetProperty("Model",
                page,
                 BindingFlags.NonPublic | BindingFlags.Instance);

            var val = ReflectionUtility.InvokeMethod(
                "GetIndexOfColumn", 
                model,
                model.GetType(),
                BindingFlags.Instance | BindingFlags.Public,
                new object[] {columnId});
            
            // A null result from the call is reported as -1; any other result is unboxed as an
            // int.
            if (val != null)
            {
                return (int)val;
            }

            return -1;
        }
    }
}
