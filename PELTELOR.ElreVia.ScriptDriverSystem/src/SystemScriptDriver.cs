// Written for this build: 082's script driver (not shipped), the plug-in by which the script engine gets the object "system".
namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

    /// <summary>
    /// Gives each executor its own "system" object, and the enumerations that its members take (Severity, PromptChoice,
    /// PromptResult, PromptHandling).
    /// </summary>
    [TypeGuid("{5E0B7D42-91C3-4F6A-8D25-3A7C1E9B4F60}")]
    public class SystemScriptDriver : IScriptDriver
    {
        public void OnDriverLoad(IScriptExecutor executor)
        {
            executor.ProvideObjectForScript("system", new SystemImpl(executor));
            executor.ProvideObjectForScript("Severity", executor.Engine.PrepareType(typeof(Severity)));
            executor.ProvideObjectForScript("PromptChoice", executor.Engine.PrepareType(typeof(PromptChoice)));
            executor.ProvideObjectForScript("PromptResult", executor.Engine.PrepareType(typeof(PromptResult)));
            executor.ProvideObjectForScript("PromptHandling", executor.Engine.PrepareType(typeof(PromptHandling)));
        }
    }
}
