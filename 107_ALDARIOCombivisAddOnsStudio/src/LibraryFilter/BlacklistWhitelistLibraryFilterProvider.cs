/*
 * Decides whether a library is shown: the project's compiler version is checked first, and only at
 * or above COMPILER_MIN_VERSION is the injected list filter asked, using the display name. The
 * library guid and expert-mode flag are ignored.
 */
namespace ALDARIO.Combivis.AddOns.Studio.LibraryFilter
{
    using System;
    using System.IO;

    using ALDARIO.Combivis.Utilities;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.LibManObject;

    [TypeGuid("{cba76da3-a72a-4cae-9636-43c86a63d5d1}")]
    public class BlacklistWhitelistLibraryFilterProvider : ILibraryFilterProvider
    {
        public static readonly string COMPILER_MIN_VERSION = "3.5.9.70";
        
        private ICompilerVersionManager4 _compilerVersionManager;

        /// <summary>
        /// The default wiring builds the filter from the whitelist and blacklist text files in the
        /// additionals path, and takes the version manager from the component manager.
        /// </summary>
        public BlacklistWhitelistLibraryFilterProvider()
            : this(new BlacklistWhitelistLibraryFilter(Path.Combine(ALDARIOUtilities.Common.ALDARIOAdditionalsPath, "LibraryWhitelist.txt"), Path.Combine(ALDARIOUtilities.Common.ALDARIOAdditionalsPath, "LibraryBlacklist.txt")), 
            ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager4>())
        {
        }

        public BlacklistWhitelistLibraryFilterProvider(IBlacklistWhitelistLibraryFilter blacklistWhitelistLibraryFilter, ICompilerVersionManager4 compilerVersionManager)
        {
            this.BlackAndWhiteListFilter = blacklistWhitelistLibraryFilter;
            this._compilerVersionManager = compilerVersionManager;
        }

        public IBlacklistWhitelistLibraryFilter BlackAndWhiteListFilter { get; set; }

        public bool DisplayLibrary(int nProjectHandle, Guid libManObjectGuid, string stDisplayName, bool bExpertMode)
        {
             //This functionality is only supported by compiler version 3.5.9.70 and above
            if (_compilerVersionManager.CompilerVersionToUse(nProjectHandle) < Version.Parse(COMPILER_MIN_VERSION))
			{
				return true;
			}
			
            return BlackAndWhiteListFilter.ShouldLibraryBeVisible(stDisplayName);
        }
    }
}
