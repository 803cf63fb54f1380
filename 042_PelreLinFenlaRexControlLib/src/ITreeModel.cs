/*
 * Untyped tree access: children of a parent object, and whether it has any.
 */
using System.Collections;

namespace PelreLin.FenlaRex.ControlLib
{
    public interface ITreeModel
    {
        IEnumerable GetChildren(object parent);
        bool HasChildren(object parent);
    }
}
