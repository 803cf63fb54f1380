/*
 * Handler that reports how well it matches a message and may offer a replacement, where the bool
 * result says whether a new message came back through the out parameter.
 */
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.Core.Interface.Validator;

namespace PelreLin.FenlaRex.Core.Interface.MessageDetailsHandlers
{
    /// <summary>
    /// 对消息详情进行处理的处理程序
    /// </summary>
    public interface IDiaMessageDetailsHandler
    {
        MatchCode GetMatch(IMessage message);
        bool TryReplaceMessageWithHandler(IMessage message, out IMessage3 newMessage);
    }
}
