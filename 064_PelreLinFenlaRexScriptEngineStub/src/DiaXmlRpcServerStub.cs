using System;

namespace PelreLin.FenlaRex.ScriptEngineStub
{
    /// <summary>
    /// The XML-RPC service of the script engine stub (one object for all calls). A client calls
    /// execute_script(cmd_id, script): the script file runs through the script executor as job
    /// cmd_id, and the call returns what the script handed back through the automation proxy's
    /// add_result (an empty string when it handed back nothing).
    /// </summary>
    public class DiaXmlRpcServerStub : MarshalByRefObject
    {
        private readonly IExecuteContext _context = ScriptExecuteContext.Instance;

        public string execute_script(string cmd_id, string script)
        {
            var cmd = new ScriptCommand(new Guid(cmd_id), script);
            _context.AddCommand(cmd);
            try
            {
                ScriptExecutor.Instance.Execute(script);
            }
            finally
            {
                // A job that the script did not answer ends here.
                IScriptCommand left;
                _context.TryRemoveCommand(cmd.Id, out left);
            }
            return cmd.ReturnValue ?? string.Empty;
        }

        /// <summary>The service lives as long as its channel is registered.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
