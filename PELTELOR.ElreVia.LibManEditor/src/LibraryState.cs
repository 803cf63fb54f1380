// Missing code of part 141 (library manager editor), written for this build: the state of a library of the repository (its icon).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
    public enum LibraryState
    {
        /// <summary>Not evaluated (yet).</summary>
        Unknown,
        Available,
        Unavailable,
        /// <summary>Not installed, but the reference is optional.</summary>
        UnavailableOptional,
        /// <summary>Not installed, but the placeholder needs no resolution.</summary>
        UnavailableNotRequired,
        Unlicensed,
        /// <summary>Its signature does not verify.</summary>
        Tampered,
        /// <summary>Signed without a certificate.</summary>
        SignedLegacy,
        SignedWithCertificate,
        /// <summary>Not loaded yet (can be tried again).</summary>
        NotYetAvailable,
        GeneralError
    }
}
