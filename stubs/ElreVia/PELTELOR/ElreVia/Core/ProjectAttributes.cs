// Stand-in of the host (IDE core) type ProjectAttributes: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>The attributes a project is created or opened with (the guids are the stand-in's own).</summary>
    public static class ProjectAttributes
    {
        /// <summary>The primary project (the one the user works on).</summary>
        public static readonly Guid Primary = new Guid("{6A1F0C3E-2B7D-4E58-9C41-0D8B3E5A7F21}");

        /// <summary>The project provides a language model (its objects are compiled).</summary>
        public static readonly Guid ProvidesLanguageModel = new Guid("{6A1F0C3E-2B7D-4E58-9C41-0D8B3E5A7F22}");

        /// <summary>The project is opened read-only.</summary>
        public static readonly Guid ReadOnly = new Guid("{6A1F0C3E-2B7D-4E58-9C41-0D8B3E5A7F23}");

        /// <summary>The project is a library.</summary>
        public static readonly Guid Library = new Guid("{6A1F0C3E-2B7D-4E58-9C41-0D8B3E5A7F24}");

        /// <summary>The project is a compiled library (its language model is stored, not its source).</summary>
        public static readonly Guid CompiledLibrary = new Guid("{6A1F0C3E-2B7D-4E58-9C41-0D8B3E5A7F25}");
    }
}
