// Missing vendor code (Waa.DiagramEditor.OemSettings), written for this build from its callers (194's dependency bag,
// which only holds a provider of it; no member is used).
namespace Waa.DiagramEditor.OemSettings
{
    /// <summary>The OEM features common to the product's editors.</summary>
    public interface IOemCommonFeatures
    {
    }
}
