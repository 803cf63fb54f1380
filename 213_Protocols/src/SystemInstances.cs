/*
 * Exposes the platform's core services as static read-only properties, each forwarding to the
 * matching member of AP, so other classes in this namespace can reach the engine, language model,
 * message, object, option and target-settings managers through one place. Each property reads AP
 * on every access and caches nothing.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace Protocols
{
    internal static class SystemInstances
    {
        
        public static IEngine Engine
        {
            get { return AP.Engine; }
        }

        
        public static ILanguageModelManager LanguageModelMgr
        {
            get { return AP.LanguageModelMgr; }
        }

        
        public static IMessageStorage MessageStorage
        {
            get { return AP.MessageStorage; }
        }

        
        public static IObjectManager ObjectMgr
        {
            get { return AP.ObjectMgr; }
        }

        
        public static IOptionStorage OptionStorage
        {
            get { return AP.OptionStorage; }
        }

        
        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return AP.TargetSettingsMgr; }
        }
    }
}
