/*
 * Supplies icons for managed libraries according to their signature state. LazyIcon holds an icon
 * that may arrive later. The provider's constructor creates one empty LazyIcon per library display
 * name, then fills them in list order from a background task. Callers get a LazyIcon at once, and
 * GetOrLoading shows the unknown-type icon until the icon is filled in. Dispose only cancels the
 * background loop. Libraries outside the initial set get their icon computed synchronously.
 */
using System;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using System.Threading.Tasks;
using System.Threading;

namespace PELTELOR.ElreVia.LibManEditor.LibraryRepository
{
    public sealed class LazyIcon
    {
        /// <summary>
        /// Null means the icon has not been delivered yet.
        /// </summary>
        Icon _icon = null;

        public LazyIcon() { }

        LazyIcon(Icon icon)
        {
            _icon = icon ?? throw new ArgumentNullException(nameof(icon));
        }

        public static LazyIcon FromComplete(Icon icon)
        {
            return new LazyIcon(icon);
        }

        public void Complete(Icon icon)
        {
            // Null is rejected so that null keeps meaning "still loading". A second call replaces
            // the stored icon.
            _icon = icon ?? throw new ArgumentNullException(nameof(icon));
        }

        public bool TryGet(out Icon icon)
        {
            icon = _icon;
            return (_icon != null);
        }

        public Icon GetOrLoading()
        {
            if (TryGet(out Icon icon))
                return icon;

            return LibraryIconProvider.ICON_UNKNOWN_LIBRARY_TYPE;
        }
    }
    public sealed class LibraryIconProvider : IDisposable
    {
        readonly private LDictionary<string, LazyIcon> _htIcons;

        readonly CancellationTokenSource _cts;

        public LibraryIconProvider(IManagedLibrary[] relevantLibraries)
        {
            // The key is the display name, so GetLibraryIcon finds an entry only for a library
            // whose DisplayName matches one given here.
            _htIcons = relevantLibraries
                .ToLDictionary(lib => lib.DisplayName, lib => new LazyIcon());
            _cts = new CancellationTokenSource();
            var ct = _cts.Token;
            Task.Run(() =>
            {
                foreach (IManagedLibrary library in relevantLibraries)
                {
                    // The safe variant never throws, so one failing library does not stop the loop
                    // and still receives the unavailable icon.
                    Icon icon = DetermineLibraryIconSafe(library);
                    _htIcons[library.DisplayName].Complete(icon);
                    // Cancellation is checked only after the current library is completed. Passing
                    // ct to Task.Run also skips the loop entirely if cancellation comes before the
                    // task starts.
                    if (ct.IsCancellationRequested)
                        return;
                }
            }, ct);
        }
        public void Dispose()
        {
            // Icons already completed stay valid. Pending ones keep showing the loading icon.
            _cts.Cancel();
        }

        public LazyIcon GetLibraryIcon(IManagedLibrary library)
        {
            // A preloaded entry is returned even if still pending, so the caller sees the icon
            // appear once the background loop reaches it.
            if (_htIcons.TryGetValue(library.DisplayName, out LazyIcon icon))
                return icon;

            // Libraries not given to the constructor are computed on the calling thread.
            return LazyIcon.FromComplete(DetermineLibraryIconSafe(library));
        }

        /// <summary>
        /// Any exception from the check maps to the unavailable-library icon.
        /// </summary>
        public static Icon DetermineLibraryIconSafe(IManagedLibrary library)
        {
            try
            {
                return DetermineLibraryIcon(library, out _);
            }
            catch
            {
                return ICON_UNAVAILABLE_LIBRARY;
            }
        }

        public static Icon DetermineLibraryIcon(IManagedLibrary library)
        {
            return DetermineLibraryIcon(library, out _);
        }

        public static Icon DetermineLibraryIcon(IManagedLibrary library, out LibraryState eLibraryState)
        {
            // This stays Available unless a signed, legacy or tampered case below overwrites it.
            eLibraryState = LibraryState.Available;

            // A library that is not IManagedLibrary6, or does not support verification, gets the
            // plain icon.
            if (library is IManagedLibrary6 mlib6 && mlib6.SupportsVerification)
            {
                if (mlib6.IsVerified())
                {
                    // Verified without a certificate counts as a legacy signature.
                    if (mlib6.Certificate == null)
                    {
                        eLibraryState = LibraryState.SignedLegacy;
                        return LibraryIconProvider.ICON_SIGNED_LIB_LEGACY;
                    }
                    else if (APEnvironment.SecurityMgr.IsUntrustedSelfSignedCertificate(mlib6.Certificate))
                    {
                        // An untrusted self-signed certificate shows the plain icon and leaves the
                        // state Available.
                        return LibraryIconProvider.ICON_LIBRARY;
                    }
                    else if (mlib6.IsCertificateExpired || Common.IsTSACertificateExpired(library as IManagedLibrary7))
                    {
                        // An expired signing certificate or an expired timestamp certificate also
                        // falls back to the plain icon with state Available.
                        return LibraryIconProvider.ICON_LIBRARY;
                    }
                    eLibraryState = LibraryState.SignedWithCertificate;
                    return LibraryIconProvider.ICON_SIGNED_LIBRARY;
                }
                else
                {
                    // A library that supports verification but fails it is marked tampered.
                    eLibraryState = LibraryState.Tampered;
                    return LibraryIconProvider.ICON_TAMPERED_LIBRARY;
                }
            }
            else
            {
                return LibraryIconProvider.ICON_LIBRARY;
            }
        }

        /// <summary>
        /// The icons are loaded from embedded resources when the type is initialized. This one
        /// doubles as the placeholder that GetOrLoading shows while loading.
        /// </summary>
        public static readonly Icon ICON_UNKNOWN_LIBRARY_TYPE = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryIconProvider), "PELTELOR.ElreVia.LibManEditor.Resources.TryToReload.ico");
        public static readonly Icon ICON_LIBRARY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryIconProvider), "PELTELOR.ElreVia.LibManEditor.Resources.ManagedLibrary.ico");
        public static readonly Icon ICON_SIGNED_LIBRARY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryIconProvider), "PELTELOR.ElreVia.LibManEditor.Resources.SignedLibWithDeps.ico");
        public static readonly Icon ICON_SIGNED_LIB_LEGACY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryIconProvider), "PELTELOR.ElreVia.LibManEditor.Resources.SignedLegacyLibrary.ico");
        public static readonly Icon ICON_TAMPERED_LIBRARY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryIconProvider), "PELTELOR.ElreVia.LibManEditor.Resources.TamperedLibrary.ico");
        public static readonly Icon ICON_UNAVAILABLE_LIBRARY = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryIconProvider), "PELTELOR.ElreVia.LibManEditor.Resources.UnavailableLibrary.ico");
    }
}
