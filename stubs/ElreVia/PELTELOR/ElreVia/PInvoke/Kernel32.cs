// Stand-in of the host (IDE core) type Kernel32: a plain replacement so the parts compile and run; not the real host.
using System;
using Microsoft.Win32.SafeHandles;

namespace PELTELOR.ElreVia.PInvoke
{
    /// <summary>
    /// Console calls of Windows' kernel32, as plain stand-ins that work on Mono: the process
    /// already has its console there, so attaching and allocating succeed without doing anything.
    /// </summary>
    public static class Kernel32
    {
        /// <summary>A handle for the standard stream (its file descriptor 0, 1 or 2; not owned).</summary>
        public static SafeFileHandle GetStdHandle(StdHandleType type)
        {
            int fd = type == StdHandleType.STD_INPUT_HANDLE ? 0 : type == StdHandleType.STD_OUTPUT_HANDLE ? 1 : 2;
            return new SafeFileHandle(new IntPtr(fd), false);
        }

        public static bool SetStdHandle(StdHandleType type, SafeFileHandle handle)
        {
            return true;
        }

        public static bool AttachConsole(int nProcessId)
        {
            return true;
        }

        /// <summary>
        /// The short (8.3) form of the path: this machine's file systems have no short names, so it is the full path
        /// (cut to the buffer). The length of the path; the buffer size needed when it does not fit.
        /// </summary>
        public static uint GetShortPathName(string stLongPath, System.Text.StringBuilder shortPath, uint nBufferSize)
        {
            if (stLongPath == null)
                return 0;
            shortPath.Clear();
            if (stLongPath.Length >= nBufferSize)
                return (uint)stLongPath.Length + 1;
            shortPath.Append(stLongPath);
            return (uint)stLongPath.Length;
        }

        public static bool AllocConsole()
        {
            return true;
        }
    }
}
