// Written for this build: part of 004's own code that was not shipped (the host services the sequence editor uses).
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The host's services as the sequence editor uses them (the system instances of the component model).</summary>
    internal static class APEnvironment
    {
        public static IEngine Engine => SystemInstances.Engine;

        public static IObjectManager ObjectMgr => SystemInstances.ObjectMgr;

        public static IOptionStorage OptionStorage => SystemInstances.OptionStorage;

        public static IOnlineManager15 OnlineMgr => (IOnlineManager15)SystemInstances.OnlineMgr;

        public static ILanguageModelManager21 LanguageModelMgr => (ILanguageModelManager21)SystemInstances.LanguageModelMgr;

        public static IMessageStorage MessageStorage => SystemInstances.MessageStorage;

        /// <summary>A new undo manager of its own (an instance of the loaded plug-in type that implements IUndoManager).</summary>
        public static IUndoManager CreateUndoMgr()
        {
            var type = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IUndoManager).FullName).FirstOrDefault();
            return ComponentManager.Singleton.CreateInstance<IUndoManager>(type);
        }
    }
}
