using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VarDeclObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.VariableExtension
{
    public interface IDiaVarDeclaration:IVarDeclaration2
    {
        void SetAddress(string address);
        /// <summary>
        /// Set replaces the existing comment, while AddComment appends to it.
        /// </summary>
        void SetComment(string comment);
        void AddComment(string text);
        void SetPragmas(string pragmas);
        void AddPragma(string text);
    }
}
