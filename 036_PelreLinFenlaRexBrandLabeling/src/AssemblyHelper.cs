/*
 * Reads build and version information for an assembly from its file on disk. GetBuildDateTime
 * walks the PE headers to the COFF file header, maps it onto ImageFileHeader and turns its link
 * timestamp into local time. GetProductVersion prefers the file's version resource and falls back
 * to the assembly name's version. Both methods return a default value for a null assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace PelreLin.FenlaRex.BrandLabeling
{
    /// <summary>
    /// 用於讀取當前Assembly建置日期與產品版號
    /// </summary>
    public static class AssemblyHelper
    {
        /// <summary>
        /// 取得建置日期
        /// </summary>
        /// <param name="assembly"></param>
        /// <returns></returns>
        public static DateTime GetBuildDateTime(Assembly assembly)
        {
            if (assembly == null)
                return default(DateTime);

            // Location may carry a file URI prefix, so File.Exists and FileStream are given the
            // cleaned path.
            string fileName = GetCleanPath(assembly.Location);

            if (File.Exists(fileName))
            {
                byte[] raw = new byte[Math.Max(Marshal.SizeOf(typeof(ImageFileHeader)), 4)];

                using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    // In the PE format, offset 0x3C of the DOS header holds the file offset of the
                    // PE signature.
                    fileStream.Position = 0x3C;
                    fileStream.Read(raw, 0, 4);
                    fileStream.Position = BitConverter.ToUInt32(raw, 0);
                    // Skips the four-byte PE signature so that the next read starts at the file
                    // header.
                    fileStream.Read(raw, 0, 4);
                    // Fills the whole buffer, which is 20 bytes: the combined size of
                    // ImageFileHeader's seven fields.
                    fileStream.Read(raw, 0, raw.Length);
                }

                GCHandle handle = GCHandle.Alloc(raw, GCHandleType.Pinned);

                try
                {
                    ImageFileHeader imageFileHeader = (ImageFileHeader)Marshal.PtrToStructure(
                        handle.AddrOfPinnedObject(),
                        typeof(ImageFileHeader)
                        );

                    // TimeDateStamp counts seconds since the Unix epoch, and there are 10,000,000
                    // ticks per second. For example, a stamp of 86400 lands one day after the
                    // epoch before conversion to local time.
                    return TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1) + new TimeSpan(imageFileHeader.TimeDateStamp * 10000000L));
                }
                finally
                {
                    handle.Free();
                }
            }
            return default(DateTime);
        }

        /// <summary>
        /// 取得產品版號字串
        /// </summary>
        /// <param name="assembly"></param>
        /// <returns></returns>
        public static string GetProductVersion(Assembly assembly)
        {
            if (assembly == null)
                return String.Empty;

            if (File.Exists(GetCleanPath(assembly.Location)))
                return FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion;

            return assembly.GetName().Version.ToString(3);
        }

        private static string GetCleanPath(string path)
        {
            path = path.Replace('/', '\\');
            string dotShit = "file:\\\\\\";
            int idx = path.IndexOf(dotShit);

            if (idx >= 0)
                return path.Remove(idx, dotShit.Length);

            return path;
        }
    }

    public struct ImageFileHeader
    {
        public ushort Machine;
        public ushort NumberOfSections;
        public uint TimeDateStamp;
        public uint PointerToSymbolTable;
        public uint NumberOfSymbols;
        public ushort SizeOfOptionalHeader;
        public ushort Characteristics;
    }
}
