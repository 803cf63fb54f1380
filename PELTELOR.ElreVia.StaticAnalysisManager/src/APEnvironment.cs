// Written for this build: 089's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;

    /// <exclude/>
    static class APEnvironment
    {
        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        /// <summary>The plug-ins that compute static analysis results.</summary>
        public static IEnumerable<IStaticAnalysisParticipator> StaticAnalysisParticipators
        {
            get { return s_bag.Value.StaticAnalysisParticipatorsProvider.Value; }
        }

        /// <summary>The host's "generate code" command, or null when no loaded plug-in has it.</summary>
        public static IStandardCommand CreateGenerateCodeCommand()
        {
            return s_bag.Value.GenerateCodeCommandProvider.Create();
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
