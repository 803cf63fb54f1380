using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    /// <summary>
    /// <i>Non-API</i><br/>
    /// Just a bag for dependencies that need to be injected into multiple classes. To reduce typing and
    /// to avoid depending on which classes exactly are using a certain dependency, all clases just depend
    /// on all singletons within this bag. A class will actually only use a few of these dependencies. This
    /// is not elegant but saves a lot of typing.
    /// </summary>
    class DependencyBag :
        IDependencyInjectable
    {
        /// <summary>
        /// The constructor fills every [InjectSingleInstance] property below through the component
        /// model, so a bag is usable as soon as it is built.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; nothing has to be set up after injection.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<GVLObject.IGVLObject> GVLObjectProvider { get; private set; }

        /// <summary>
        /// Shared providers hand every consumer the same manager instance; the non-shared ones
        /// below are the plain single-instance providers.
        /// </summary>
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<POUObject.IPOUObject> POUObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IFolderObject> FolderObjectProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSpecificInstance("{2F7E6B13-D849-4A05-97C1-8E3B5D0A6F29}")]
        public ISingleInstanceProvider<CFCObject.ICFCElement> CFCBoxElementObjectProvider { get; private set; }

        /// <summary>
        /// Input and output pins share the ICFCItem type but come from separate providers, so each
        /// must keep its own attribute.
        /// </summary>
        [InjectSpecificInstance("{5D2C8F41-A736-4B09-9E15-C7B04D3A8F62}")]
        public ISingleInstanceProvider<CFCObject.ICFCItem> CFCInputPinObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<CFCObject.ICFCText> CFCTextObjectProvider { get; private set; }

        [InjectSpecificInstance("{B8E14A27-3F6D-4C92-A0D5-61E9F7C2B348}")]
        public ISingleInstanceProvider<CFCObject.ICFCItem> CFCOutputPinObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<CFCObject.ICFCConnection> CFCConnectionObjectProvider { get; private set; }

        /// <summary>
        /// Box, input and output elements all use ICFCElement; only the property name tells them
        /// apart.
        /// </summary>
        [InjectSpecificInstance("{94C0A5E8-1B62-4F37-AD93-3E7F2C814B5D}")]
        public ISingleInstanceProvider<CFCObject.ICFCElement> CFCInputElementObjectProvider { get; private set; }

        [InjectSpecificInstance("{C1B96E42-7A08-4D53-B2F4-5D8E0A37C916}")]
        public ISingleInstanceProvider<CFCObject.ICFCElement> CFCOutputElementObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<CFCObject.ICFCImplementationObject> CFCImplementationObjectProvider { get; private set; }

    }
}
