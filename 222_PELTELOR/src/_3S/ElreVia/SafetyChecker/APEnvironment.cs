/*
 * Gives static access to the engine, message storage, object manager, build message category and a
 * CRC calculator factory, all read from one lazily created DependencyBag. The bag, and the
 * dependency injection it runs, is built on first use of any member and reused afterwards.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.SafetyChecker
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Each property reads the provider's Value on every call; nothing is cached in this class
        /// beyond the bag itself.
        /// </summary>
        public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }

        public static IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }

        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

        public static IMessageCategory BuildCategory { get { return s_bag.Value.BuildCategoryProvider.Value; } }

        /// <summary>
        /// Calls Create rather than Value; unlike the other providers, the bag's CRC calculator
        /// provider is not injected with Shared = true.
        /// </summary>
        public static ISafetyCrcCalculator CreateCrcCalculator()
        {
            return s_bag.Value.CrcCalculatorProvider.Create();
        }

        /// <summary>
        /// A Lazy built from a factory uses execution-and-publication thread safety by default, so
        /// concurrent first callers share one bag and its constructor runs once.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
        {
            var bag = new DependencyBag();
            return bag;
        });
    }
}
