// Stand-in of the host's plug-in manager command line tool (IPMCLI.exe): a plain replacement that completes or
// clears deferred plug-in installations; not the real tool.
using System;
using System.IO;
using System.Linq;

namespace IPMCLI
{
    /// <summary>
    /// --cdi [--af=folder]: completes the deferred installations: each sub-folder of
    /// &lt;folder&gt;/DeferredInstallations (folder: the additional folder, else this program's folder)
    /// is one installation; its *.plugin.dll files are moved into the folder, its prepare_*.txt
    /// markers are dropped, and the sub-folder is removed. -cldi=true: drops them all uninstalled.
    /// Exit code 0 on success, 1 on error.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string additionalFolder = OptionValue(args, "af");
            string root = string.IsNullOrEmpty(additionalFolder) || additionalFolder == "<Essentials>"
                ? AppDomain.CurrentDomain.BaseDirectory
                : additionalFolder;
            string deferredFolder = Path.Combine(root, "DeferredInstallations");
            try
            {
                if (args.Any(a => a.TrimStart('-', '/').StartsWith("cldi", StringComparison.OrdinalIgnoreCase)))
                {
                    if (Directory.Exists(deferredFolder))
                    {
                        foreach (string dir in Directory.GetDirectories(deferredFolder))
                            Directory.Delete(dir, true);
                    }
                    return 0;
                }
                if (args.Any(a => a.TrimStart('-', '/').Equals("cdi", StringComparison.OrdinalIgnoreCase)))
                {
                    if (Directory.Exists(deferredFolder))
                    {
                        foreach (string dir in Directory.GetDirectories(deferredFolder))
                        {
                            Console.WriteLine("Processing deferred installations " + Path.GetFileName(dir));
                            foreach (string plugIn in Directory.GetFiles(dir, "*.plugin.dll", SearchOption.AllDirectories))
                            {
                                string target = Path.Combine(root, Path.GetFileName(plugIn));
                                if (File.Exists(target))
                                    File.Delete(target);
                                File.Move(plugIn, target);
                            }
                            Directory.Delete(dir, true);
                        }
                    }
                    return 0;
                }
                Console.WriteLine("usage: IPMCLI --cdi [--af=folder] [--callingProcessId=id] | -cldi=true [--af=folder]");
                return 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
        }

        static string OptionValue(string[] args, string name)
        {
            foreach (string arg in args)
            {
                string a = arg.TrimStart('-', '/');
                if (a.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase))
                    return a.Substring(name.Length + 1).Trim('"');
            }
            return null;
        }
    }
}
