using System;

namespace PelreLin.FenlaRex.ScriptEngineStub
{
    /// <summary>
    /// One script job: the script file to run and the value the script returns for it.
    /// </summary>
    public interface IScriptCommand
    {
        Guid Id { get; }

        string ScriptFile { get; }

        /// <summary>Set by the script through the automation proxy's add_result.</summary>
        string ReturnValue { get; set; }
    }
}
