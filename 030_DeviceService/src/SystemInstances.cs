namespace DeviceService
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Alternative to the <see cref="ISystemInstanceProvider"/> for system instances.
    /// This would be the preferred way for accessing system instance. This enhances
    /// readability and hides the type used in the <see cref="ISystemInstanceProvider"/> method signature.
    /// </summary>
    internal static class SystemInstances
    {
        /// <summary>
        /// These forward to AP, so callers see the same instances as code that uses AP directly.
        /// </summary>
        public static IEngine Engine => AP.Engine;

        public static ILanguageModelManager LanguageModelMgr => AP.LanguageModelMgr;

        public static IObjectManager ObjectMgr => AP.ObjectMgr;
    }
}
