// Missing code of part 180 (not shipped): the members of the plug-in's common helpers that the newer half (part 146) calls, written for this build.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELTELOR.ElreVia.LibManObject
{
    internal abstract partial class Common
    {
        /// <summary>
        /// The folder of a library's documentation for the user's language: the two-letter language name ("en",
        /// "de", ...), or the default folder for the invariant culture.
        /// </summary>
        internal static string CulturePath
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                return string.IsNullOrEmpty(culture.Name) ? DocumentationProvider.DEFAULT_CULTURE : culture.TwoLetterISOLanguageName.ToLowerInvariant();
            }
        }

        /// <summary>The firm codes of a comma-separated list (as written to the repository index); entries that are no number are skipped.</summary>
        internal static IEnumerable<uint> ParseFirmCodes(string stFirmCodes)
        {
            var firmCodes = new List<uint>();
            if (string.IsNullOrEmpty(stFirmCodes))
                return firmCodes;
            foreach (string stFirmCode in stFirmCodes.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                uint firmCode;
                if (uint.TryParse(stFirmCode.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out firmCode))
                    firmCodes.Add(firmCode);
            }
            return firmCodes;
        }

        /// <summary>Identifiers are made by <see cref="MakeValidIdentifier"/> without any cached state: nothing to reset when the project changes.</summary>
        internal static void ResetUnicodeIdentifiers()
        {
        }

        /// <summary>
        /// The placeholder reference of that name (compared without regard to case) in the library manager object,
        /// resolved by the resolver (Guid.Empty: the default placeholder resolution); null when there is none.
        /// </summary>
        internal static IPlaceholderLibManItem FindPlaceholderLibraryInLibMan(int nProjectHandle, Guid libManObjectGuid, string stPlaceholderName, Guid resolverGuid)
        {
            ILibManObject libManObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, libManObjectGuid).Object as ILibManObject;
            if (libManObject == null)
                return null;
            foreach (IPlaceholderLibManItem placeholder in libManObject.GetAllLibraries(false).OfType<IPlaceholderLibManItem>())
            {
                if (!string.Equals(placeholder.PlaceholderName, stPlaceholderName, StringComparison.OrdinalIgnoreCase))
                    continue;
                IPlaceholderLibManItem2 placeholder2 = placeholder as IPlaceholderLibManItem2;
                if (placeholder2 == null || placeholder2.ResolverGuid == resolverGuid
                    || (resolverGuid == Guid.Empty && placeholder2.ResolverGuid == PlaceholderResolution.TypeGuid))
                    return placeholder;
            }
            return null;
        }

        /// <summary>As the other overload, and the result before a version wildcard in it ("Title, * (Company)") was resolved.</summary>
        public static string ResolvePlaceholderLibrary(ILibraryResolutionContext ctx,
            int nRootLibManProjectHandle, Guid rootLibManObjectGuid, string stPlaceholderName,
            string stDefaultResolution, bool bConsiderRedirection, Guid resolverGuid,
            out string stResolutionInfo, out bool bHasBeenRedirected, out string stResultPossiblyWithWildcard)
        {
            Guid parentObjectGuid = Guid.Empty;
            if (APEnvironment.ObjectMgr.ExistsObject(nRootLibManProjectHandle, rootLibManObjectGuid))
                parentObjectGuid = APEnvironment.ObjectMgr.GetMetaObjectStub(nRootLibManProjectHandle, rootLibManObjectGuid).ParentObjectGuid;
            try
            {
                return APEnvironment.LibraryLoader.ResolvePlaceholderLibrary(nRootLibManProjectHandle, parentObjectGuid, stPlaceholderName,
                    stDefaultResolution, bConsiderRedirection, resolverGuid, out stResolutionInfo, out bHasBeenRedirected, out stResultPossiblyWithWildcard);
            }
            catch
            {
                bHasBeenRedirected = false;
                stResolutionInfo = Strings.ResolutionInfoUnknown;
                stResultPossiblyWithWildcard = null;
                return null;
            }
        }
    }
}
