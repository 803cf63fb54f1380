// Missing vendor code (CodeBase.Customization.Serializable), written for this build from its caller (the OEM customization
// file's root element has a Profibus part); not the vendor's own file. Compiled into 013_CodeBase. Nothing reads its
// settings, so it keeps none (its XML is read and left aside).
namespace CodeBase.Customization.Serializable
{
    public class OemProfibus
    {
    }
}
