using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace CodeBase
{
    /// <summary>
    /// This class is deprecated. Each member will be removed as soon as the corresponding service becomes unavailable from AP.
    /// The singleton was created as an aside effect and should not have been used to provide system wide instances. 
    /// Instead of getting the service from this class use the static private variables of appplication partes or 
    /// if the above workaround is unavailable use
    ///     SEDI.Core.Base.ServiceLocator.GetInstance<IOptionStorage>();
    /// in order to gain access to the available service.
    /// </summary>
    internal static class SystemInstances
    {
        /// <summary>
        /// Each getter forwards to AP on every access and keeps no copy, so callers always get the
        /// service AP currently exposes.
        /// </summary>
        public static IEngine Engine { get { return AP.Engine; } }

        public static ILanguageModelManager LanguageModelMgr { get { return AP.LanguageModelMgr; } }

        public static IMessageStorage MessageStorage { get { return AP.MessageStorage; } }

        /// <summary>
        /// The PLCopenXML import uses this to find imported objects by name.
        /// </summary>
        public static IObjectManager ObjectMgr { get { return AP.ObjectMgr; } }

        public static IOnlineManager OnlineMgr { get { return AP.OnlineMgr; } }

        public static IOptionStorage OptionStorage { get { return AP.OptionStorage; } }

        public static ITargetSettingsManager TargetSettingsMgr { get { return AP.TargetSettingsMgr; } }
    }
}
