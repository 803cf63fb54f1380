namespace PelreLin.FenlaRex.ScriptEngineStub
{
    /// <summary>
    /// What a running script calls to hand back its result. Scripts get the proxy from the
    /// component model by its type guid {D3C7080E-5BD0-4CA0-B4C9-DCC639AD1171}.
    /// </summary>
    public interface IDiaAutomationProxy
    {
        /// <summary>
        /// The result of the script job cmdId (a GUID string); the result text is JSON (e.g. 42,
        /// "text"). A job that is not waiting is ignored.
        /// </summary>
        void add_result(string cmdId, string result);
    }
}
