/*
 * Script driver whose load hook hands the shared module repository to scripts under the name
 * "modulerepository".
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ApplicationComposer;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    [TypeGuid("{C039F1E9-F989-4F62-A4C5-C1899EF38A20}")]
    public class ScriptDriverModuleRepositoryObject : IScriptDriver
    {
        public static readonly string SCRIPT_DRIVER_PREFIX = "acs";

        #region IScriptDriver Members

        public void OnDriverLoad(IScriptExecutor executor)
        {
            // Every executor that loads this driver gets the same SINGLETON instance, so all
            // scripts share one repository object.
            executor.ProvideObjectForScript("modulerepository", ScriptModuleRepository.SINGLETON);
        }

        #endregion
    }
}
