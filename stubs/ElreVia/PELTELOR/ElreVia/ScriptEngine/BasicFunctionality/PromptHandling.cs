// Stand-in of the host (IDE core) type PromptHandling: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>How the prompts of a script run are handled (flags).</summary>
    [Flags]
    public enum PromptHandling
    {
        /// <summary>Prompts go to the message service of the program (the user answers).</summary>
        forward_simple_prompts = 1,
        /// <summary>Prompts are answered from the script's prompt answers, or with their default.</summary>
        process_simple_prompts = 2,
        /// <summary>Processed prompts are also printed.</summary>
        print_simple_prompts = 4,
        /// <summary>Without a user interface, the script's ui asks nothing on screen (the console variant).</summary>
        PROMPT_NONE = 8,
        /// <summary>The script's ui prompts through the program's own message service (the real UI), not the script's replacement.</summary>
        real_ui = 16
    }
}
