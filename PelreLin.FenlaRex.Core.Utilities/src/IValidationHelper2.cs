// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Message;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Also adds messages that point at a place in the object's source text.</summary>
    public interface IValidationHelper2 : IValidationHelper
    {
        void AddMessage(IValidationResult result, Severity severity, string text, Guid objectGuid, long position, short positionOffset, short length);

        /// <summary>Adds the power budget of the modules (power load, supply, exceeded) as a message of its own (034's hardware validators).</summary>
        void AddHWPowerMessage(IValidationResult result, Dictionary<Guid, IModulePowerInfo> powerInfos);
    }
}
