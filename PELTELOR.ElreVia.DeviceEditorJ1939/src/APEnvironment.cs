// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its access to the host services and to the plug-in's own single instance).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    internal static class APEnvironment
    {
        static readonly J1939Singleton s_j1939 = new J1939Singleton();

        public static IObjectManager ObjectMgr
        {
            get { return SystemInstances.ObjectMgr; }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return SystemInstances.LanguageModelMgr; }
        }

        /// <summary>What the plug-in keeps once for the program (its clipboard).</summary>
        public static J1939Singleton J1939Singleton
        {
            get { return s_j1939; }
        }
    }

    internal class J1939Singleton
    {
        public ClipboardManager ClipboardManager { get; } = new ClipboardManager();
    }
}
