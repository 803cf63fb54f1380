/*
 * Creates general messages for an object GUID, or compile messages when a display level is given.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PelreLin.FenlaRex.Core.Interface.Message
{
    public interface IMessageFactory
    {
        IGeneralMessage Create(Severity severity, string text, Guid objectGuid);

        ICompileMessage Create(Severity severity, string text, Guid objectGuid, int displayLevel);
    }
}
