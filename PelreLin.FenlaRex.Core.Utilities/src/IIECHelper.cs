// Written for this build: the family's utility interface (not shipped), with the members its callers use.

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>IEC identifiers: checks and builds them from free text.</summary>
    public interface IIECHelper
    {
        bool IsIECIdentifier(string identifier);
        string BuildIECIdentifier(string identifier);
        string ReplaceToIECIdentifier(string identifier);
    }
}
