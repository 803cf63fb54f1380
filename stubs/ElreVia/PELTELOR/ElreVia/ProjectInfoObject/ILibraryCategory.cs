// Stand-in of the host (IDE core) type ILibraryCategory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
    /// <summary>A library category of the project information (stored with the project's categories).</summary>
    public interface ILibraryCategory
    {
        Guid Id { get; }

        /// <summary>The category above it, or Guid.Empty.</summary>
        Guid ParentCategoryId { get; }

        string DefaultName { get; }

        /// <summary>The name in the culture; the default name when there is none and <paramref name="bReturnDefaultNameIfNotPresent"/>, else null.</summary>
        string GetLocalizedName(CultureInfo cultureInfo, bool bReturnDefaultNameIfNotPresent);

        /// <summary>The version of the category's definition (a newer one replaces an older).</summary>
        IVersion Version { get; }
    }
}
