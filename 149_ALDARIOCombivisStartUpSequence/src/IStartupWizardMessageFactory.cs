/*
 * Declares a factory that builds a validation message from text and a message type.
 */
namespace ALDARIO.Combivis.StartUpSequence
{
    public interface IStartupWizardMessageFactory
    {
        IStartUpStepValidationMessage CreateMessage(string message, MessageType messageType);
    }
}
