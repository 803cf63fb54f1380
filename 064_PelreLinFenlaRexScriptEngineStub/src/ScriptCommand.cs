using System;

namespace PelreLin.FenlaRex.ScriptEngineStub
{
    internal class ScriptCommand : IScriptCommand
    {
        public ScriptCommand(Guid id, string scriptFile)
        {
            Id = id;
            ScriptFile = scriptFile;
        }

        public Guid Id { get; }

        public string ScriptFile { get; }

        public string ReturnValue { get; set; }
    }
}
