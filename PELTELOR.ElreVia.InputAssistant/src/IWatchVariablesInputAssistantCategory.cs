// Written for this build: the input assistant's own interface of its watch variables category (not shipped).
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The category of the variables that can be watched (those of the programs and global variable lists), a selector its items are collected through.</summary>
    public interface IWatchVariablesInputAssistantCategory : IInputAssistantCategory2, ISelector
    {
        string Name { get; set; }

        AcceptSignatureEventHandler CallbackSignature { set; }

        AcceptVariableEventHandler CallbackVariable { set; }
    }
}
