/*
 * Collects messages that are added one at a time and read back as a list.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface
{
    public interface IValidationResult
    {
        void AddMessage(PELTELOR.ElreVia.Core.Messages.IMessage message);
        IList<PELTELOR.ElreVia.Core.Messages.IMessage> Messages { get; }
    }
}
