// Stand-in of the host (IDE core) type AuthFile: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>The host's file access (plain file access in the stand-in). (Members are added as parts need them.)</summary>
    public static class AuthFile
    {
        public static bool Exists(string stPath)
        {
            return File.Exists(stPath);
        }

        /// <summary>Creates (or empties) the file and returns it opened for writing.</summary>
        public static string ReadAllText(string stPath, System.Text.Encoding encoding)
        {
            return File.ReadAllText(stPath, encoding);
        }

        public static void AppendAllLines(string stPath, System.Collections.Generic.IEnumerable<string> lines)
        {
            File.AppendAllLines(stPath, lines);
        }

        public static void Delete(string stPath)
        {
            File.Delete(stPath);
        }

        public static AuthFileStream Create(string stPath)
        {
            return new AuthFileStream(stPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
        }

        public static void Copy(string stSourcePath, string stDestinationPath, bool bOverwrite)
        {
            File.Copy(stSourcePath, stDestinationPath, bOverwrite);
        }

        /// <summary>Opens the file for writing, created or emptied.</summary>
        public static AuthFileStream OpenWrite(string stPath)
        {
            return new AuthFileStream(stPath, FileMode.Create, FileAccess.Write, FileShare.None);
        }

        public static AuthFileStream OpenRead(string stPath)
        {
            return new AuthFileStream(stPath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public static void Move(string stSourcePath, string stDestinationPath)
        {
            File.Move(stSourcePath, stDestinationPath);
        }

        public static System.DateTime GetLastWriteTime(string stPath)
        {
            return File.GetLastWriteTime(stPath);
        }

        public static AuthFileStream Open(string stPath, FileMode mode)
        {
            return new AuthFileStream(stPath, mode, mode == FileMode.Append ? FileAccess.Write : FileAccess.ReadWrite, FileShare.None);
        }

        public static AuthFileStream Open(string stPath, FileMode mode, FileAccess access, FileShare share)
        {
            return new AuthFileStream(stPath, mode, access, share);
        }

        public static void WriteAllLines(string stPath, System.Collections.Generic.IEnumerable<string> lines)
        {
            File.WriteAllLines(stPath, lines);
        }

        public static FileAttributes GetAttributes(string stPath)
        {
            return File.GetAttributes(stPath);
        }

        public static void SetAttributes(string stPath, FileAttributes attributes)
        {
            File.SetAttributes(stPath, attributes);
        }

        public static System.DateTime GetCreationTimeUtc(string stPath)
        {
            return File.GetCreationTimeUtc(stPath);
        }

        public static System.DateTime GetLastAccessTimeUtc(string stPath)
        {
            return File.GetLastAccessTimeUtc(stPath);
        }

        public static System.DateTime GetLastWriteTimeUtc(string stPath)
        {
            return File.GetLastWriteTimeUtc(stPath);
        }

        public static void SetCreationTime(string stPath, System.DateTime time)
        {
            File.SetCreationTime(stPath, time);
        }

        public static void SetCreationTimeUtc(string stPath, System.DateTime time)
        {
            File.SetCreationTimeUtc(stPath, time);
        }

        public static void SetLastAccessTime(string stPath, System.DateTime time)
        {
            File.SetLastAccessTime(stPath, time);
        }

        public static void SetLastAccessTimeUtc(string stPath, System.DateTime time)
        {
            File.SetLastAccessTimeUtc(stPath, time);
        }

        public static void SetLastWriteTime(string stPath, System.DateTime time)
        {
            File.SetLastWriteTime(stPath, time);
        }

        public static void SetLastWriteTimeUtc(string stPath, System.DateTime time)
        {
            File.SetLastWriteTimeUtc(stPath, time);
        }

        public static string[] ReadAllLines(string stPath)
        {
            return File.ReadAllLines(stPath);
        }
    }
}
