// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>Lets an URL field accept text that is no URL (e.g. an expression resolved later).</summary>
    public delegate void AdditionallyAllowedTextValidator(string stText, out bool bAccepted, out string stMessage);
}
