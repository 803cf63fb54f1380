// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
namespace Fdt.ClrExtension.Common.HostProcess
{
    /// <summary>
    /// Diagnostic output of the surrogate process.
    /// </summary>
    internal static class ConsoleWindow
    {
        public static void WriteLine(string text)
        {
            System.Console.WriteLine(text);
        }
    }
}
