/*
 * Static accessors hand out the engine, object manager and customization service, each read
 * through a provider in one dependency bag that a lazy wrapper creates on first use.
 */
namespace OEMCustomizations
{
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Objects;
  using CodeDependency;

  internal static class AP
  {
    static readonly ILazy<DependencyBag> LazyBag = DependencyManager.Create<DependencyBag>();

    public static IEngine Engine
    {
      get {return LazyBag.Value.EngineProvider.Value;}
    }

    public static IObjectManager8 ObjectMgr
    {
      get { return LazyBag.Value.ObjectMgrProvider.Value;}
    }

    public static IOEMCustomizationService OEMCustomizationService
    {
      get { return LazyBag.Value.OEMCustomizationService.Value; }
    }

  }
}
