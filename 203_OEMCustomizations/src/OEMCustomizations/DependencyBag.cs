/*
 * Holds the providers that the static accessors read, filled by the dependency injector from the
 * attributes on each property; the customization service is marked optional, the engine and object
 * manager are not.
 */
namespace OEMCustomizations
{
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.ComponentModel;
  using PELTELOR.ElreVia.Core.Objects;


  internal class DependencyBag : IDependencyInjectable
  {
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

    [InjectSingleInstance(Shared = true, Optional = true)]
    public ISharedSingleInstanceProvider<IOEMCustomizationService> OEMCustomizationService { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

    public void InjectionComplete()
    {

    }

  }
}
