// Missing vendor code (ALDARIO.Combivis.WizardModel), written for part 086: an offline wizard of an ALDARIO device.
namespace ALDARIO.Combivis.WizardModel
{
    /// <summary>
    /// A wizard plug-in that works on the device's offline parameters, so that it can be attached
    /// below a new device. Its callers only ask whether a wizard type is one; they use no member.
    /// </summary>
    public interface IKEBWizard
    {
    }
}
