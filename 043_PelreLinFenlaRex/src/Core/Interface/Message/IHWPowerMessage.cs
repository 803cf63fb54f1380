/*
 * A message carrying power information for each module, keyed by GUID.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface.Message
{
   public interface IHWPowerMessage :PELTELOR.ElreVia.Core.Messages.IMessage
    {
        Dictionary<Guid, IModulePowerInfo> HWPowerInfos { get; }
    }
}
