using System;

namespace PelreLin.FenlaRex.ScriptEngineStub
{
    /// <summary>
    /// The script jobs received and not answered yet, by id.
    /// </summary>
    internal interface IExecuteContext
    {
        /// <summary>Throws when a job with the same id is waiting already.</summary>
        void AddCommand(IScriptCommand cmd);

        /// <summary>Takes the job out; false when no job has that id.</summary>
        bool TryRemoveCommand(Guid id, out IScriptCommand cmd);
    }
}
