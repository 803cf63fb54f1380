using System;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.TestManager.Controls
{
    /// <summary>
    /// Contains references to test script and process where the test script came from
    /// </summary>
    [ReleasedInterface()]
    public interface ITestScriptDragData
    {
        /// <summary>
        /// handle to process 
        /// </summary>
        int SourceProcessHandle { get; set; }

        /// <summary>
        /// location of the questioned test script repository
        /// </summary>
        String SourceRepositoryUri { get; set; }

        /// <summary>
        /// full name of the test script, including categories
        /// </summary>
        String ScriptFullName { get; set; }

        /// <summary>
        /// version of the test script; delimiter '.', i.e. "1.2.3.4"
        /// </summary>
        String ScriptVersion { get; set; }
    }
}
