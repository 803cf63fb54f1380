// Stand-in of the host (IDE core) type IScriptMessage: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A message of the message storage as scripts see it.</summary>
    public interface IScriptMessage
    {
        IExtendedObject<IScriptProject> project { get; }
        IExtendedObject<IScriptObject> @object { get; }
        long position { get; }
        string position_text { get; }
        short position_offset { get; }
        short length { get; }
        string text { get; }
        Severity severity { get; }
        Color FontColor { get; }
        bool has_details_handler { get; }
        void call_details_handler();
        Icon icon { get; }
        uint? number { get; }
        string prefix { get; }
    }
}
