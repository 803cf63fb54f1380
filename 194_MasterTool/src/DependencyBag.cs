/*
 * Holds the engine-level providers and the frame-form proxy that AP reads. The properties have
 * private setters and no code here assigns them, so their values come only from the
 * InjectDependencies call. Any property that call leaves unset stays null.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using Waa.DiagramEditor.OemSettings;
using PELTELOR.ElreVia.Core.Views;
namespace MasterTool
{
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection runs inside the constructor, so the properties are already filled when AP's
        /// Lazy hands this object out.
        /// </summary>
        public DependencyBag() => ComponentModel.Singleton.InjectDependencies(this, GetType());

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOemCommonFeatures> OemCommonFeaturesProvider { get; private set; }

        #region IDependencyInjectable Members

        /// <summary>
        /// Required by IDependencyInjectable; nothing runs after injection.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #endregion
    }
}
