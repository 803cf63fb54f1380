// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
namespace PELTELOR.ElreVia.TestManager.MessageService
{
    /// <summary>Level of a message that a message pattern answers.</summary>
    public enum MessageType
    {
        Error,
        Warning,
        Info,
        Information,
        Prompt,
        Query,
        MultipleChoice,
        CustomPrompt,
        WithCustomControls,
        /// <summary>A prompt with custom controls (the name 254 uses).</summary>
        CustomControlsPrompt,
        /// <summary>A prompt with several choices (the name 256 uses).</summary>
        MultipleChoicePrompt
    }
}
