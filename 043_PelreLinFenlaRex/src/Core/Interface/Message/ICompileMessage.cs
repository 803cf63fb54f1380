/*
 * A general message that adds an integer display level.
 */
namespace PelreLin.FenlaRex.Core.Interface.Message
{
    public interface ICompileMessage : IGeneralMessage
    {
        int DisplayLevel { get; }
    }
}
