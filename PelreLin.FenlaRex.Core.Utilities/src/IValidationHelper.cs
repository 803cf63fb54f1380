// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using System;
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Adds a validation message (text, severity, the object it is about) to a validation result.</summary>
    public interface IValidationHelper
    {
        /// <summary>A message about no object (Guid.Empty).</summary>
        void AddMessage(IValidationResult result, Severity severity, string text);

        void AddMessage(IValidationResult result, Severity severity, string text, Guid objectGuid);

        /// <summary>A compile message shown at the given display level (e.g. the editor page to open).</summary>
        void AddMessage(IValidationResult result, Severity severity, string text, Guid objectGuid, long displayLevel);
    }
}
