// Written for this build: the older object driver's access to the host's engine and object manager (not shipped with
// 266; its copy of the activation check's environment is built in 269), injected through the component model.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TMObjects
{
    static class APEnvironment
    {
        static readonly Lazy<Bag> s_bag = new Lazy<Bag>(() => new Bag());

        public static IEngine9 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IObjectManager21 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        class Bag : IDependencyInjectable
        {
            public Bag()
            {
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            public void InjectionComplete()
            {
            }

            [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }
            [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IObjectManager21> ObjectMgrProvider { get; private set; }
        }
    }
}
