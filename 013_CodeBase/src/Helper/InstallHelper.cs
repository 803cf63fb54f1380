using System;
using System.IO;

using Microsoft.Win32;

namespace CodeBase.Helper
{
    /// <summary>Holds methods to help install/uninstall the product.</summary>
    public static class InstallHelper
    {
        /// <summary>Set the specified executable to specified DPI mode.</summary>
        /// <param name="executablePath">the executable path.</param>
        public static void SetDpi(string executablePath)
        {
            // The full path is used as the registry value name, so relative paths must resolve to
            // the same key each time.
            string fullExecutablePath = Path.GetFullPath(executablePath);

            // The extension check is case-sensitive, so ".EXE" is rejected.
            if (Path.GetExtension(fullExecutablePath) != ".exe")
            {
                throw new ArgumentException($"The path '{executablePath}' is not from an executable file.", nameof(executablePath));
            }

            // registry key
            string registryKeyName = @"HKEY_CURRENT_USER\Software\Microsoft\Windows NT\CurrentVersion\" +
                "AppCompatFlags\\Layers";

            // Writing under the current user's compatibility layers makes Windows start that
            // executable without DPI awareness for this user only.
            Registry.SetValue(registryKeyName, fullExecutablePath, "~ DPIUNAWARE", RegistryValueKind.String);
        }
    }
}
