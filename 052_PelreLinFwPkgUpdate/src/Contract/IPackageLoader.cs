using System;

namespace PelreLin.FwPkg.Update.Contract
{
    /// <summary>
    /// Loads packages of one manifest format version.
    /// </summary>
    public interface IPackageLoader
    {
        /// <summary>
        /// The manifest format version this loader handles.
        /// </summary>
        Version Version { get; }
        /// <summary>
        /// Create an instance of IPackage from the specified source.
        /// </summary>
        /// <param name="source">The path of the package</param>
        IPackage Create(string source);
    }
}
