// This proxy interface class is applied to the "Node" class with TabularDeclaration Editor.
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IVariableNodeProxy : IReflectionProxy
    {
        /// <summary>
        /// Each getter returns false when the value cannot be read; the setters return a bool
        /// result.
        /// </summary>
        bool GetName(object variableNode, out string name);

        bool GetDataType(object variableNode, out string dataType);

        bool GetComment(object variableNode, out string comment);

        bool SetComment(object variableNode, string comment);

        bool GetAttributes(object variableNode, out string attributes);

        bool SetAttribute(object variableNode, string attribute);
    }
}
