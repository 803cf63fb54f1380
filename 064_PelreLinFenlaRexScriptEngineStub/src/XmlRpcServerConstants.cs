namespace PelreLin.FenlaRex.ScriptEngineStub
{
    /// <summary>
    /// Where the XML-RPC service listens: http://&lt;host&gt;:&lt;port&gt;/END_POINT. Without a
    /// port on the command line (--enableScriptEngineRpc) DEF_PORT_ID is used, or the next free
    /// one of the ten after it.
    /// </summary>
    internal static class XmlRpcServerConstants
    {
        public const int DEF_PORT_ID = 8989;
        public const string END_POINT = "DiaScriptEngine";
    }
}
