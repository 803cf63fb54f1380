/*
 * Builds a list of assembly names for uninstall: Main reads a mode, a DLL directory and an output
 * directory from the arguments, CreateUninstallList loads every DLL under that directory tree and
 * collects each assembly's full name, and Main writes one name per line to "<mode>List.lst" in the
 * output directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace ALDARIO.Combivis.Setup
{
    /// <summary>
    /// アンインストール情報(機能の削除)の一覧を作成する
    /// </summary>
    class AssemblyListCreater
    {
        static void Main(string[] args)
        {
            // Mode, DLL directory and output directory are all required; with fewer arguments
            // nothing is written.
            if (args.Length < 3) return;

            List<string> createlist = new List<string>();
            // Only the exact, case-sensitive mode "uninstall" is handled; any other mode exits
            // without creating a file.
            if (args[0].Equals("uninstall"))
            {
                createlist = CreateUninstallList(args[1]);
            }
            else
            {
                return;
            }

            //作成
            FileStream fs = new FileStream(Path.Combine(args[2], args[0] + "List.lst"), System.IO.FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            sw.AutoFlush = true;
            foreach (string str in createlist)
            {
                sw.WriteLine(str);
            }
            sw.Flush();
            fs.Close();
            fs.Dispose();
        }

        /// <summary>
        /// 削除（アンインストール）情報を入れた一覧を作成
        /// </summary>
        /// <returns>一覧</returns>
        private static List<string> CreateUninstallList(string assemblyDir)
        {
            List<string> assemblylist = new List<string>();
            DirectoryInfo di = new DirectoryInfo(assemblyDir);
            // Subdirectories are searched too, so nested DLLs are listed.
            FileInfo[] di_dlllist = di.GetFiles("*.dll", System.IO.SearchOption.AllDirectories);
            List<string> elist = new List<string>();
            foreach (var dllist in di_dlllist)
            {
                try
                {
                    Assembly asm = Assembly.LoadFrom(dllist.FullName);
                    // ToString gives the full display name: name, version, culture and public key
                    // token.
                    assemblylist.Add(asm.ToString());
                }
                catch (Exception)
                {
                    try
                    {
                        // A reflection-only load is tried when the normal load fails.
                        Assembly asm = Assembly.ReflectionOnlyLoadFrom(dllist.FullName);
                        assemblylist.Add(asm.ToString());
                    }
                    catch (Exception readex)
                    {
                        elist.Add(string.Format("[{0}]  {1}", dllist.FullName, readex.Message));
                    }
                }
            }

            return assemblylist;
        }
    }
}
