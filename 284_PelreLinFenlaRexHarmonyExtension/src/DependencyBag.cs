using System.ComponentModel.Composition;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Options;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.WatcherListColWidthPatch;

/// <summary>
/// Die Container DLL verwaltet die Abhängigkeiten
/// </summary>
public class DependencyBag: IDependencyInjectable
{
    #region impl. IDependencyInjectable

    /// <summary>
    /// Der Konstruktor einer <see cref="IDependencyInjectable"/>.
    /// </summary>
    public DependencyBag()
    {
        // The constructor fills the injected provider properties, so they are set as soon as the
        // bag exists.
        ComponentModel.Singleton.InjectDependencies(this, GetType());
    }



    /// <summary>
    /// Alle Abhängigkeiten wurden installiert.
    /// </summary>
    public void InjectionComplete() {}

    #endregion

    /// <inheritdoc cref="IOptionStorage"/>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

    /// <inheritdoc cref="IHarmonyPatchHelper"/>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IHarmonyPatchHelper> HarmonyPatchHelperProvider { get; private set; }
}
