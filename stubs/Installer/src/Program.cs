// Stand-in of the host product's installer program (Installer.exe): a plain replacement, not the real installer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Installer
{
    /// <summary>
    /// Installer.exe COMMAND [--types | --plugins]; the data of a command comes as JSON on standard input, the answer
    /// goes as JSON to standard output. Exit code 0 on success, 1 on error (message on standard error).
    /// The installer's store is the folder named by the environment variable ELREVIA_INSTALLER_FOLDER, else the
    /// folder InstallerStore beside this program: add-ons (*.addon) and installations (*.installation).
    ///   discover        input: search entries {"plugIn":"{\"Types\":[{\"Guid\":g}]}"} (an add-on that provides one of
    ///                   the types) or {"plugIn":"{\"Guid\":g, \"Version\":v}"} (an add-on that holds the plug-in, in
    ///                   version v where given), comma-joined; output: for each entry the newest add-on that satisfies
    ///                   it, or one with an empty id.
    ///   addons          input: [{"Guid":type,"Version":v}]; output: every add-on (each version) that provides one of
    ///                   the types, in plug-in version v where given.
    ///   installations --types | --plugins   input: [{"Guid","Version"}]; output: the installations that hold all.
    ///   cancreate       input: {"Profile":p}; output: whether an installation of profile p can be made (one is known).
    ///   install         input: {"AddOns":[{"Key":{"Id2":..,"Id":..},"Version":..}], "Location":folder, "Project" or
    ///                   "StartArgs"}: installs these add-ons of the store into the installation in folder (each
    ///                   recorded as folder/Packages/ID_VERSION.package, other versions of it removed).
    ///   start           input: {"StartArgs"}; create  input: {"PlugIns","Profile","StartArgs","Name"}.
    /// What the stand-in cannot carry out (starting the IDE afterwards, making an installation) is appended to
    /// requests.log in the store.
    /// </summary>
    static class Program
    {
        static readonly Version VersionEmpty = new Version(0, 0, 0, 0);

        static int Main(string[] args)
        {
            try
            {
                string command = args.Length > 0 ? args[0] : string.Empty;
                string input = Console.IsInputRedirected ? Console.In.ReadToEnd() : string.Empty;
                object result = Run(command, args.Skip(1).ToArray(), input);
                if (result != null)
                    Console.Out.Write(JsonConvert.SerializeObject(result, new VersionConverter()));
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        static string Store
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("ELREVIA_INSTALLER_FOLDER");
                return string.IsNullOrEmpty(folder) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallerStore") : folder;
            }
        }

        static List<T> Read<T>(string pattern)
        {
            if (!Directory.Exists(Store))
                return new List<T>();
            return Directory.GetFiles(Store, pattern).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => JsonConvert.DeserializeObject<T>(File.ReadAllText(f), new VersionConverter())).ToList();
        }

        static bool VersionMatches(Version version, Version wanted)
        {
            return wanted == null || wanted.Equals(VersionEmpty) || Equals(version, wanted);
        }

        static object Run(string command, string[] args, string input)
        {
            List<AddOnDescription> addOns = Read<AddOnDescription>("*.addon");
            switch (command)
            {
                case "discover":
                    return JArray.Parse("[" + input + "]").Select(entry =>
                    {
                        JObject plugIn = JObject.Parse((string)entry["plugIn"]);
                        Func<PlugInDescription, bool> matches;
                        if (plugIn["Types"] != null)
                        {
                            var types = plugIn["Types"].Select(t => new Guid((string)t["Guid"])).ToList();
                            matches = p => p.Types.Any(types.Contains);
                        }
                        else
                        {
                            var guid = new Guid((string)plugIn["Guid"]);
                            var version = plugIn["Version"] == null ? null : new Version((string)plugIn["Version"]);
                            matches = p => p.Guid == guid && VersionMatches(p.Version, version);
                        }
                        return addOns.Where(a => a.PlugIns.Any(matches)).OrderByDescending(a => a.Version).FirstOrDefault() ?? new AddOnDescription();
                    }).ToList();
                case "addons":
                    var wantedTypes = JsonConvert.DeserializeObject<List<PlugInDescription>>(input, new VersionConverter());
                    return addOns.Where(a => a.PlugIns.Any(p => wantedTypes.Any(w => p.Types.Contains(w.Guid) && VersionMatches(p.Version, w.Version)))).ToList();
                case "installations":
                    bool types = args.Contains("--types");
                    var wanted = JsonConvert.DeserializeObject<List<PlugInDescription>>(input, new VersionConverter());
                    return Read<InstallationDescription>("*.installation")
                        .Where(i => wanted.All(w => i.PlugIns.Any(p => (types ? p.Types.Contains(w.Guid) : p.Guid == w.Guid) && VersionMatches(p.Version, w.Version))))
                        .ToList();
                case "cancreate":
                    string profile = (string)JObject.Parse(input)["Profile"];
                    return Read<InstallationDescription>("*.installation").Any(i => string.Equals(i.Profile, profile, StringComparison.OrdinalIgnoreCase));
                case "install":
                    JObject request = JObject.Parse(input);
                    Install((string)request["Location"], (JArray)request["AddOns"], addOns);
                    Record(command, args, input);
                    return null;
                case "start":
                case "create":
                    Record(command, args, input);
                    return null;
                default:
                    throw new ArgumentException("Unknown command '" + command + "'.");
            }
        }

        static void Install(string location, JArray requested, List<AddOnDescription> addOns)
        {
            if (string.IsNullOrEmpty(location) || !Directory.Exists(location))
                throw new ArgumentException("No installation at '" + location + "'.");
            string packages = Path.Combine(location, "Packages");
            Directory.CreateDirectory(packages);
            foreach (JToken request in requested)
            {
                var id = new Guid((string)request["Key"]["Id"]);
                var version = new Version((string)request["Version"]);
                AddOnDescription addOn = addOns.FirstOrDefault(a => a.Id == id && a.Version == version);
                if (addOn == null)
                    throw new ArgumentException("The add-on " + id + " " + version + " is not in the store.");
                foreach (string file in Directory.GetFiles(packages, id.ToString("N") + "_*.package"))
                    File.Delete(file);
                new XElement("Package", new XAttribute("Id", addOn.Id), new XAttribute("Version", addOn.Version), new XAttribute("Name", addOn.Name ?? string.Empty))
                    .Save(Path.Combine(packages, addOn.Id.ToString("N") + "_" + addOn.Version + ".package"));
            }
        }

        static void Record(string command, string[] args, string input)
        {
            Directory.CreateDirectory(Store);
            File.AppendAllText(Path.Combine(Store, "requests.log"),
                JsonConvert.SerializeObject(new { Command = command, Arguments = args, Input = input }) + Environment.NewLine);
        }
    }
}
