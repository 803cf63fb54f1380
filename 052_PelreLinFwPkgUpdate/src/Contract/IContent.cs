/*
 * Declares a cloneable, equatable item with read-only id and hash, settable kind and paths, and a
 * stream.
 */
using System;
using System.IO;

namespace PelreLin.FwPkg.Update.Contract
{
    /// <summary>
    /// Folder is implicitly 2.
    /// </summary>
    public enum ContentType : int { Unknown = 0, File = 1, Folder }
    public interface IContent : ICloneable, IEquatable<IContent>
    {
        uint Id { get; }
        ContentType Type { get; set; }
        string Source { get; set; }
        string Destination { get; set; }

        string Hash { get; }

        Stream GetStream();
    }
}
