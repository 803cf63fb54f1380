// Stand-in of the host (IDE core) type SystemInstances: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Shortcuts to the system instances of the running program.</summary>
    public static class SystemInstances
    {
        public static IEngine Engine
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IEngine>(); }
        }

        /// <summary>The engine, or null before the system instances are created.</summary>
        public static IEngine EngineOrNull
        {
            get { return ComponentManager.Singleton.TryGetSystemInstance<IEngine>(); }
        }

        /// <summary>The engine's current message service, taking keys.</summary>
        public static IMessageServiceWithKeys MessageService
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IMessageServiceWithKeys>(); }
        }

        public static Online.IOnlineManager OnlineMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<Online.IOnlineManager>(); }
        }

        public static Objects.IObjectManager ObjectMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<Objects.IObjectManager>(); }
        }

        public static LanguageModel.ILanguageModelManager LanguageModelMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<LanguageModel.ILanguageModelManager>(); }
        }

        public static Options.IOptionStorage OptionStorage
        {
            get { return ComponentManager.Singleton.GetSystemInstance<Options.IOptionStorage>(); }
        }

        public static IMessageStorage MessageStorage
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IMessageStorage>(); }
        }

        /// <summary>The main window, or null without one.</summary>
        public static System.Windows.Forms.Form FrameForm
        {
            get { return EngineOrNull?.Frame?.Form; }
        }
    }
}
