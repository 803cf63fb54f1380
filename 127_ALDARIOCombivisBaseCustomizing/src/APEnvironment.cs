/*
 * Gives static access to platform services, the active profile and several type GUIDs, all read
 * through one lazily created DependencyBag. The first property read builds the bag, and building
 * it runs the dependency injection. Later reads reuse that bag.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Options;

namespace ALDARIO.Combivis.Base.Customizing
{
    internal static class APEnvironment
    {
        private static readonly Lazy<DependencyBag> s_bag =
            new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// The shared provider's Value is read on every access, and Frame calls Engine again each
        /// time instead of caching the frame.
        /// </summary>
        public static IEngine Engine => s_bag.Value.EngineProvider.Value;

        public static IFrame Frame => Engine.Frame;

        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        public static Guid PrintCommandTypeGuid => s_bag.Value.PrintCommandTypeInfo.TypeGuid;

        public static Guid Hsp5DeviceCategoryTypeGuid => s_bag.Value.Hsp5DeviceCategoryTypeInfo.TypeGuid;

        public static Guid FieldbusDeviceCategoryTypeGuid => s_bag.Value.FieldbusDeviceCategoryTypeInfo.TypeGuid;

        public static Guid ALDARIODeviceCategoryTypeGuid => s_bag.Value.ALDARIODeviceCategoryTypeInfo.TypeGuid;

        public static Guid SecurityScreenStatusFieldTypeGuid => s_bag.Value.SecurityScreenStatusFieldTypeInfo.TypeGuid;


        /// <summary>
        /// ProfileName and Profile both come from the injected active-profile information;
        /// AboutDialog shows the name and lists the profile's entries.
        /// </summary>
        public static string ProfileName => s_bag.Value.ProfileInformation.ProfileName;
        public static Profile Profile => s_bag.Value.ProfileInformation.Profile;
    }
}
