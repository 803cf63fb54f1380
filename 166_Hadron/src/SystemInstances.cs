namespace Hadron
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Core.Views;

    /// <summary>
    /// This helper class Hadron SystemInstances namespace.
    /// </summary>
    internal static class SystemInstances
    {
        /// <summary>
        /// Gets the engine.
        /// </summary>
        /// <value>
        /// The current <see cref="IEngine"/>.
        /// </value>
        public static IEngine Engine
        {
            get
            {
                // Every accessor forwards to the platform's global instance on each call, so the
                // current instance is always returned and nothing is cached.
                return AP.Engine;
            }
        }

        /// <summary>
        /// Gets the language model manager.
        /// </summary>
        /// <value>
        /// The current <see cref="ILanguageModelManager"/>.
        /// </value>
        public static ILanguageModelManager LanguageModelMgr
        {
            get
            {
                // Callers use this to get precompile contexts when resolving watchdog and I/O
                // address expressions.
                return AP.LanguageModelMgr;
            }
        }

        /// <summary>
        /// Gets the frame form.
        /// </summary>
        /// <value>
        /// The current <see cref="IWinFormWrapper"/>.
        /// </value>
        public static IWinFormWrapper FrameForm
        {
            get
            {
                return AP.FrameForm;
            }
        }

        /// <summary>
        /// Gets the object manager.
        /// </summary>
        /// <value>
        /// The current <see cref="IObjectManager"/>.
        /// </value>
        public static IObjectManager ObjectMgr
        {
            get
            {
                // Object enumeration and read access for the redundancy checks and area updates
                // all go through here.
                return AP.ObjectMgr;
            }
        }

        /// <summary>
        /// Gets the online manager.
        /// </summary>
        /// <value>
        /// The current <see cref="IOnlineManager"/>.
        /// </value>
        public static IOnlineManager OnlineMgr
        {
            get
            {
                return AP.OnlineMgr;
            }
        }

        /// <summary>
        /// Gets the option storage.
        /// </summary>
        /// <value>
        /// The current <see cref="IOptionStorage"/>..
        /// </value>
        public static IOptionStorage OptionStorage
        {
            get
            {
                return AP.OptionStorage;
            }
        }
    }
}
