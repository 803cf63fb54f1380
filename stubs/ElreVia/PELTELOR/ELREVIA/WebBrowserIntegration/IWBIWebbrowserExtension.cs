// Stand-in of the host (IDE core) type IWBIWebbrowserExtension: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    /// <summary>Runs a script in the page shown and waits for its result.</summary>
    public interface IWBIWebbrowserExtension
    {
        WBIJavascriptResponse EvaluateScriptSync(string script, int nTimeoutMilliseconds);
    }
}
