// Stand-in of the host (IDE core) type BuildCommandHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.BuildCommands
{
    /// <summary>What the build commands (Generate code) run.</summary>
    public static class BuildCommandHelper
    {
        /// <summary>Generates the code of the application; the language model manager's errors pass to the caller.</summary>
        public static void GenerateCode(Guid applicationGuid)
        {
            var languageModel = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            languageModel.Compile(applicationGuid);
        }
    }
}
