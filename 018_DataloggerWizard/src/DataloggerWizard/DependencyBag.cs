/*
 * Gathers four shared single-instance providers for use elsewhere in the wizard. Its constructor
 * passes the new object and its runtime type to the component model singleton for injection. The
 * properties have private setters, so outside code can only read them.
 */
using NextoSet;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace DataloggerWizard
{
  internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        #region DI

        /// <summary>
        /// Shared = true is set on all four properties, matching their shared provider types.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<INextoSetRepository> NextoSetRepo { get; private set; }

        #endregion DI

        #region IDependencyInjectable Members

        /// <summary>
        /// Empty, so nothing further runs once injection is complete.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #endregion
    }
}
