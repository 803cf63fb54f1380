using System;
using System.Reflection;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    /// <summary>
    /// Reads the Index property of a cell value object whose type is only known at run time.
    /// </summary>
    internal class CellValueProxy : ICellValueProxy, IReflectionProxy
    {
        public bool GetIndex(object cellValueObj, out int index)
        {
            index = -1;
            if (cellValueObj == null)
            {
                return false;
            }

            var val = ReflectionUtility.GetProperty(
                "Index",
                cellValueObj,
                BindingFlags.Public | BindingFlags.Instance);
            if (val == null)
            {
                return false;
            }
            // Assumes Index is an int; another type makes this cast throw.
            index = (int)val;

            return true;
        }
    }
}
