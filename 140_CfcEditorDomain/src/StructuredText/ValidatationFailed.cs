/*
 * Exception the identifier validator throws when a name breaks a rule.
 */
using System;

namespace CfcEditor.Domain.StructuredText;

public class ValidatationFailed : Exception
{
    public ValidatationFailed() : base() { }

    public ValidatationFailed(string message) : base(message) { }
}
