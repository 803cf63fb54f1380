// Missing code of part 141 (library manager editor), written for this build: the error state of a referenced library.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
    public enum LibraryErrorState
    {
        NoError,
        /// <summary>The library itself has an error (not installed, unlicensed, ...).</summary>
        Error,
        /// <summary>The library is fine, one of its dependencies is not.</summary>
        DependencyError,
        Tampered
    }
}
