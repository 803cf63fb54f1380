// Stand-in of the host (IDE core) type IInputAssistantArgumentsFormatter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Formats the arguments of a call the input assistant inserts.</summary>
    public interface IInputAssistantArgumentsFormatter
    {
        /// <summary>The argument list of a call of <paramref name="signature"/>, as it is inserted after the name.</summary>
        string FormatString(Core.LanguageModel.ISignature signature);
    }
}
