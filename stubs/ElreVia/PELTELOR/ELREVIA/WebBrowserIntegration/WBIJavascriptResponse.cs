// Stand-in of the host (IDE core) type WBIJavascriptResponse: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    /// <summary>The result of a script: its value when it succeeded, else a message.</summary>
    public class WBIJavascriptResponse
    {
        public bool Success { get; set; }

        public object Result { get; set; }

        public string Message { get; set; }
    }
}
