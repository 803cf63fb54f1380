/*
 * Declares replacing the declarations of given variable names with one declaration object.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.VariableExtension
{
    public interface IVarDeclareObjectParser
    {
        bool ReplaceDeclaration(string[] varNames, IDiaVarDeclaration varObj);
    }
}
