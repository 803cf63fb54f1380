/*
 * Memoizes two kinds of library lookups for the life of one context: placeholder resolutions keyed
 * by all six of their inputs, and library searches keyed by display name. On a miss, the caller
 * computes the answer and stores it with the matching Put method, and a later Get with the same
 * inputs then returns it. A Get reports true only for inputs stored earlier in this same object.
 * Both tables are created lazily on the first Put, so a context that is never written to holds no
 * tables, and stored results are never evicted.
 */
namespace PELTELOR.ElreVia.LibManObject
{
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Context for performing multiple library resolutions.
    /// </summary>
    class LibraryResolutionContext : ILibraryResolutionContext
    {
        /// <summary>
        /// Immutable key for the placeholder cache; two keys are equal only when all six fields
        /// match, with strings compared ordinally by ==.
        /// </summary>
        private class ResolvePlaceholderLibraryParameters
        {
            internal int RootLibManProjectHandle { get; private set; }
            internal System.Guid RootLibManObjectGuid { get; private set; }
            internal string PlaceholderName { get; private set; }
            internal string DefaultResolution { get; private set; }
            internal bool ConsiderRedirection { get; private set; }
            internal System.Guid ResolverGuid { get; private set; }

            internal ResolvePlaceholderLibraryParameters(int rootLibManProjectHandle, System.Guid rootLibManObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, System.Guid resolverGuid)
            {
                this.RootLibManProjectHandle = rootLibManProjectHandle;
                this.RootLibManObjectGuid = rootLibManObjectGuid;
                this.PlaceholderName = placeholderName;
                this.DefaultResolution = defaultResolution;
                this.ConsiderRedirection = considerRedirection;
                this.ResolverGuid = resolverGuid;
            }

            public override bool Equals(object obj)
            {
                ResolvePlaceholderLibraryParameters other = obj as ResolvePlaceholderLibraryParameters;
                return other != null &&
                    this.RootLibManProjectHandle == other.RootLibManProjectHandle &&
                    this.RootLibManObjectGuid == other.RootLibManObjectGuid &&
                    this.PlaceholderName == other.PlaceholderName &&
                    this.DefaultResolution == other.DefaultResolution &&
                    this.ConsiderRedirection == other.ConsiderRedirection &&
                    this.ResolverGuid == other.ResolverGuid;
            }

            public override int GetHashCode()
            {
                // Seeds the hash with one of two constants chosen by the redirection flag, then
                // XORs in every other field. Null strings are skipped, which agrees with Equals
                // because two null strings compare equal and add nothing, so equal keys always
                // hash alike.
                int hashCode = this.ConsiderRedirection ? 0x386FA107 : 0x701AF683;
                hashCode ^= this.RootLibManProjectHandle.GetHashCode();
                hashCode ^= this.RootLibManObjectGuid.GetHashCode();
                if (this.PlaceholderName != null)
                {
                    hashCode ^= this.PlaceholderName.GetHashCode();
                }
                if (this.DefaultResolution != null)
                {
                    hashCode ^= this.DefaultResolution.GetHashCode();
                }
                hashCode ^= this.ResolverGuid.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Value stored for a placeholder key; a null library is kept as given and handed back
        /// unchanged on a hit.
        /// </summary>
        private class ResolvePlaceholderLibraryResult
        {
            internal string Library { get; private set; }
            internal string ResolutionInfo { get; private set; }
            internal bool HasBeenRedirected { get; private set; }

            internal ResolvePlaceholderLibraryResult(string library, string resolutionInfo, bool hasBeenRedirected)
            {
                this.Library = library;
                this.ResolutionInfo = resolutionInfo;
                this.HasBeenRedirected = hasBeenRedirected;
            }
        }

        /// <summary>
        /// Contains mappings from <see cref="ResolvePlaceholderLibraryParameters"/> to <see cref="ResolvePlaceholderLibraryResult"/>.
        /// </summary>
        LDictionary<ResolvePlaceholderLibraryParameters, ResolvePlaceholderLibraryResult> _resolvePlaceholderLibraryResults;

        /// <summary>
        /// Value stored per display name; both members may be null, so a remembered failed search
        /// differs from a missing entry only by the Get method's return value.
        /// </summary>
        private class FindLibraryResult
        {
            internal IManagedLibrary Library { get; private set; }
            internal IManagedLibraryRepository Repos { get; private set; }

            internal FindLibraryResult(IManagedLibrary library, IManagedLibraryRepository repos)
            {
                Library = library;
                Repos = repos;
            }
        }

        /// <summary>
        /// Contains mappings from display names to <see cref="FindLibraryResult"/>.
        /// </summary>
        LDictionary<string, FindLibraryResult> _findLibraryResults;

        /// <summary>
        /// Returns true on a hit and copies the three stored values out. On a miss, including
        /// before anything has been stored, it returns false with the outputs set to null, null and
        /// false, so callers must check the return value rather than the outputs.
        /// </summary>
        internal bool GetResolvePlaceholderLibraryResult(int rootLibManProjectHandle, System.Guid rootLibManObjectGuid,
            string placeholderName, string defaultResolution, bool considerRedirection, System.Guid resolverGuid,
            out string result, out string resolutionInfo, out bool hasBeenRedirected)
        {
            ResolvePlaceholderLibraryResult temp;
            ResolvePlaceholderLibraryParameters p = new ResolvePlaceholderLibraryParameters(rootLibManProjectHandle, rootLibManObjectGuid,
                placeholderName, defaultResolution, considerRedirection, resolverGuid);
            // The null check covers a context in which no placeholder result has been stored yet.
            if (_resolvePlaceholderLibraryResults != null &&
                _resolvePlaceholderLibraryResults.TryGetValue(p, out temp))
            {
                result = temp.Library;
                resolutionInfo = temp.ResolutionInfo;
                hasBeenRedirected = temp.HasBeenRedirected;
                return true;
            }
            else
            {
                result = null;
                resolutionInfo = null;
                hasBeenRedirected = false;
                return false;
            }
        }

        internal void PutResolvePlaceholderLibraryResult(int rootLibManProjectHandle, System.Guid rootLibManObjectGuid,
            string placeholderName, string defaultResolution, bool considerRedirection, System.Guid resolverGuid,
            string result, string resolutionInfo, bool hasBeenRedirected)
        {
            ResolvePlaceholderLibraryParameters p = new ResolvePlaceholderLibraryParameters(rootLibManProjectHandle, rootLibManObjectGuid,
                placeholderName, defaultResolution, considerRedirection, resolverGuid);
            ResolvePlaceholderLibraryResult r = new ResolvePlaceholderLibraryResult(result, resolutionInfo, hasBeenRedirected);
            if (_resolvePlaceholderLibraryResults == null)
                _resolvePlaceholderLibraryResults = new LDictionary<ResolvePlaceholderLibraryParameters, ResolvePlaceholderLibraryResult>();
            // Stored under a key built from the same six inputs the Get method uses, so a later
            // Get with equal inputs finds this entry.
            _resolvePlaceholderLibraryResults[p] = r;
        }

        /// <summary>
        /// Looks up by exact display name; when nothing was stored, it returns false with both
        /// outputs null.
        /// </summary>
        internal bool GetFindLibraryResult(string displayName, out IManagedLibrary library, out IManagedLibraryRepository repos)
        {
            FindLibraryResult temp;
            if (_findLibraryResults != null &&
                _findLibraryResults.TryGetValue(displayName, out temp))
            {
                library = temp.Library;
                repos = temp.Repos;
                return true;
            }
            else
            {
                library = null;
                repos = null;
                return false;
            }
        }

        /// <summary>
        /// Accepts a null library as well, so a search that found nothing can be remembered too.
        /// </summary>
        internal void PutFindLibraryResult(string displayName, IManagedLibrary library, IManagedLibraryRepository repos)
        {
            FindLibraryResult r = new FindLibraryResult(library, repos);
            if (_findLibraryResults == null)
                _findLibraryResults = new LDictionary<string, FindLibraryResult>();
            _findLibraryResults[displayName] = r;
        }
    }
}
