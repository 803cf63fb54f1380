/*
 * Loads and saves variable declarations in an archive file by object type, and exposes an error
 * message after a failure.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.Archive
{
    public interface IVarArchiveFile
    {
        string ErrorMessage { get; }

        bool Load(string filePath, string objType, out IList<VarDeclaration> allVariables);

        bool Save(string filePath, IEnumerable<VarDeclaration> variables, string objType);
    }
}
