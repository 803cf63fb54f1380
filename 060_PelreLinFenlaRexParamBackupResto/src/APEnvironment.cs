/*
 * Gives the plug-in's code one static point for reaching host services and helpers. Every property
 * goes through a single DependencyBag that is built on the first property read. Most properties
 * return a provider's cached Value. LogWrapper and CustomizedOnlineService instead call a
 * factory's Create on each read. The helper properties ask UtilityAllocator.GetUtility on each
 * read. Initialize does nothing, so no setup call is needed before using the properties.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal static class APEnvironment
    {
        /// <summary>
        /// A Lazy built with only a factory delegate uses the thread-safe ExecutionAndPublication
        /// mode, so concurrent first reads still construct exactly one bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(delegate () { return new DependencyBag(); });

        /// <summary>
        /// Empty body: calling it does not force the bag to be created; that still happens on the
        /// first property read.
        /// </summary>
        public static void Initialize()
        {
        }

        public static IEngine Engine
        {
            get { return s_bag.Value.ElreViaEngineProvider.Value; }
        }

        public static IUtilityAllocator UtilityAllocator
        {
            get { return s_bag.Value.UtilityAllocator.Value; }
        }

        public static IProjectStructureHelper PSHelper
        {
            // Not cached in the bag: each read asks UtilityAllocator again, and the same holds for
            // the editor, file, device type and device object helpers below.
            get { return UtilityAllocator.GetUtility<IProjectStructureHelper>(); }
        }

        public static IFieldbusHelper FieldbusHelper
        {
            get { return s_bag.Value.FieldbusHelperProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static IOnlineManager14 OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        public static IEnumerable<IOEMCustomizationProvider> OEMCustomizationProviders
        {
            get { return s_bag.Value.OEMCustomizationProvidersProvider.Value; }
        }

        public static ILogWrapper LogWrapper
        {
            // Calls Create on every read instead of reading a cached Value, so two reads need not
            // give the same wrapper; keep the returned object if one instance is wanted.
            get { return s_bag.Value.LogWrapperFactory.Value.Create(); }
        }

        public static ICustomizedOnlineService CustomizedOnlineService
        {
            get { return s_bag.Value.CustomizedOnlineServiceProvider.Create(); }
        }

        public static IEditorHelper EditorHelper
        {
            get { return UtilityAllocator.GetUtility<IEditorHelper>(); }
        }

        public static IFileHelper FileHelper
        {
            get { return UtilityAllocator.GetUtility<IFileHelper>(); }
        }

        public static IOnlineHelpService2 OnlineHelpService
        {
            get { return s_bag.Value.OnlineHelpService.Value; }
        }

        public static IDeviceTypeHelper DeviceTypeHelper
        {
            get { return UtilityAllocator.GetUtility<IDeviceTypeHelper>(); }
        }

        public static IDeviceObjectHelper DeviceObjectHelper
        {
            get { return UtilityAllocator.GetUtility<IDeviceObjectHelper>(); }
        }

        public static IPlcShellCmdExecutorWrapper PlcShellCmdExecutorWrapper
        {
            get { return s_bag.Value.PlcShellCmdExecutorWrapperProvider.Value; }
        }

        public static PelreLin.FenlaRex.Core.Interface.ShellCmds.IAccessCodeShellCmd AccessCodeShellCmd
        {
            get { return s_bag.Value.AccessCodeShellCmdProvider.Value; }
        }
    }
}
