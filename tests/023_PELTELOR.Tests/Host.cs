using System;
using System.Collections;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace EthercatTests
{
    /// <summary>
    /// The program as the tests run it: the host with its system instances, the device repository reading a fresh folder of
    /// this run (the repository setting names it), and a folder where the tests write their description files.
    /// </summary>
    public static class Host
    {
        const string REPOSITORY_OPTION_KEY = "{A7749CBB-5959-468e-90E4-DA809585CDE3}";

        static readonly Lazy<string> s_folder = new Lazy<string>(() =>
        {
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            ComponentManager.Singleton.CreateSystemInstances(null);
            string folder = Path.Combine(Path.GetTempPath(), "ethercat023-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "repository"));
            Directory.CreateDirectory(Path.Combine(folder, "files"));
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                try
                {
                    Directory.Delete(folder, true);
                }
                catch (IOException)
                {
                }
            };
            var entry = new ArrayList { "Test Repository", new Uri(Path.Combine(folder, "repository")).ToString(), "True" };
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey(REPOSITORY_OPTION_KEY)["DeviceRepositories"] = new ArrayList { entry };
            return folder;
        });

        public static void Start()
        {
            string folder = s_folder.Value;
        }

        /// <summary>Writes the text into a new file of the tests' folder; returns its path.</summary>
        public static string WriteFile(string text, string fileName)
        {
            Start();
            string folder = Path.Combine(s_folder.Value, "files", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, fileName);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>The program's device repository (176's).</summary>
        public static IDeviceRepository Repository
        {
            get
            {
                Start();
                return ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            }
        }

        public static T Create<T>(string stTypeGuid)
        {
            Start();
            return (T)ComponentManager.Singleton.CreateInstance(new Guid(stTypeGuid));
        }
    }
}
