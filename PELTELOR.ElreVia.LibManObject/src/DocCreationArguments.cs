// Missing code of part 146 (not shipped): the arguments of one documentation creation, written for this build from its callers.
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The library whose documentation is created, where it goes, and how far the creation is.</summary>
    internal class DocCreationArguments
    {
        internal DocCreationArguments(string stLibraryRootPath, string stDisplayName, string stCompany, string stTitle, Version version, int nProjectHandle, IProgressCallback progressCallback, DocumentationCreationStatus status)
        {
            LibraryRootPath = stLibraryRootPath;
            DisplayName = stDisplayName;
            LibraryCompany = stCompany;
            LibraryTitle = stTitle;
            LibraryVersion = version;
            ProjectHandle = nProjectHandle;
            ProgressCallback = progressCallback;
            Status = status;
        }

        internal string LibraryRootPath { get; }

        internal string DisplayName { get; }

        internal string LibraryCompany { get; }

        internal string LibraryTitle { get; }

        internal Version LibraryVersion { get; }

        internal int ProjectHandle { get; }

        internal IProgressCallback ProgressCallback { get; }

        internal DocumentationCreationStatus Status { get; set; }
    }
}
