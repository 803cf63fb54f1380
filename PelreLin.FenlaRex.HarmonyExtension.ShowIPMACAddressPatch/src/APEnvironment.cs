// Written for this build: 241's host access (not shipped), with the members its callers use.
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.ShowIPMACAddressPatch
{
    internal static class APEnvironment
    {
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IHarmonyPatchHelper HarmonyPatchHelper => s_bag.Value.HarmonyPatchHelperProvider.Value;

        public static IOnlineManager14 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        /// <summary>A new log wrapper of the family's log factory on each read.</summary>
        public static ILogWrapper LogWrapper => s_bag.Value.LogWrapperFactoryProvider.Value.Create();

        public static IPlcShellCmdExecutorWrapper2 PlcShellCmdExecutorWrapper => s_bag.Value.PlcShellCmdExecutorWrapperProvider.Value;

        class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            public void InjectionComplete()
            {
            }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IHarmonyPatchHelper> HarmonyPatchHelperProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IOnlineManager14> OnlineMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IPlcShellCmdExecutorWrapper2> PlcShellCmdExecutorWrapperProvider { get; private set; }
        }
    }
}
