/*
 * Decides where libraries are downloaded from. If any secure server provider is registered, the
 * URLs and address checks come from those providers. Otherwise the server list stored in the
 * download options is used. Disabled servers are tested separately against the options' disabled
 * list.
 */
namespace PELTELOR.ElreVia.LibManObject.LibraryDownload
{
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.LibManObject.Options;
    using PELTELOR.ElreVia.Utilities;
    using global::ELREVIA.Security.SecurityManager;

    internal static class LibraryDownloadServerHelper
    {
        public static bool IsUsingSecureServer()
        {
            return APEnvironment.SecureServerProviders.Any();
        }

        public static IList<string> GetAvailableLibraryDownloadServers()
        {
            IList<string> availableUrls = new List<string>();
            // Providers take precedence entirely: once one provider exists, the options list is
            // ignored, even if the providers return no URLs.
            if (APEnvironment.SecureServerProviders.Any())
            {
                foreach (ISecureServerProvider provider in APEnvironment.SecureServerProviders)
                {
                    availableUrls.AddRange(provider.GetServerUrls(ServerUsage.DownloadLibraries));
                }
            }
            else
            {
                foreach (object url in LibraryDownloadOptionsHelper.LibraryDownloadServers)
                {
                    availableUrls.Add(url as string);
                }
            }
            return availableUrls;
        }

        public static bool CheckLibraryDownloadUri(IDownloadFromServerInfo urlToCheck)
        {
            bool checkSucceeded = false;
            // The check succeeds as soon as any provider accepts the address; with no provider
            // registered the loop does not run and the result is false.
            foreach (ISecureServerProvider provider in APEnvironment.SecureServerProviders)
            {
                if (provider.IsValidServerAddress(ServerUsage.CheckDownloadLibraries, urlToCheck))
                {
                    checkSucceeded = true;
                    break;
                }
            }

            return checkSucceeded;
        }

        internal static bool IsServerActive(string serverUrlToCheck)
        {
            foreach (object disabledUrl in LibraryDownloadOptionsHelper.LibraryDownloadDisabledServers)
            {
                string disabledUrlString = disabledUrl as string;
                // This is an exact, case-sensitive string match, so a URL that differs only in
                // case or by a trailing slash still counts as active.
                if (serverUrlToCheck == disabledUrlString)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
