// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (one finding of a validator).
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>One finding: the object it is about, its text, the field of the editor it points at, its severity.</summary>
    internal class ValidationResult
    {
        public readonly Guid objectGuid;
        public readonly string message;
        public readonly ValidationPos position;
        public readonly Severity severity;

        internal ValidationResult(Guid objectGuid, string message, ValidationPos position)
            : this(objectGuid, message, position, Severity.Error)
        {
        }

        /// <summary>A finding about a port: its submodule number (1..255) is carried in bits 12..19 of the position.</summary>
        internal ValidationResult(Guid objectGuid, string message, ushort portSubmoduleNr, ValidationPos position)
            : this(objectGuid, message, (ValidationPos)((long)position | ((long)(portSubmoduleNr & 0xFF) << 12)), Severity.Error)
        {
        }

        internal ValidationResult(Guid objectGuid, string message, ValidationPos position, Severity severity)
        {
            this.objectGuid = objectGuid;
            this.message = message;
            this.position = position;
            this.severity = severity;
        }
    }
}
