using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using InstallerAPI.JSONConverter;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>
    /// The installer as the plug-in reaches it: the installer program (Installer.exe beside the IDE) is run with a
    /// command; the data goes to it as JSON on its standard input, its answer comes back as JSON.
    /// </summary>
    public class InstallerConsoleService
    {
        public static string InstallerPath
        {
            get { return Path.Combine(ComponentManager.Singleton.RootFolder, "Installer.exe"); }
        }

        public bool IsInstallerAvailable
        {
            get { return File.Exists(InstallerPath); }
        }

        /// <summary>
        /// For each entry of the search criteria that <paramref name="toSearchCriteria"/> makes of
        /// <paramref name="items"/>, the newest add-on that satisfies it, in the order of the entries; an entry that no
        /// add-on satisfies gives an add-on with an empty id, or is left out where not <paramref name="bIncludeUnresolved"/>.
        /// </summary>
        public IEnumerable<IAddOnInformation> DiscoverAddOns(IEnumerable<GuidAndVersion> items, bool bIncludeUnresolved, Func<IEnumerable<GuidAndVersion>, string> toSearchCriteria)
        {
            List<GuidAndVersion> list = items.ToList();
            if (list.Count == 0)
                return new IAddOnInformation[0];
            return Read<List<IAddOnInformation>>(Run("discover", toSearchCriteria(list))).Where(a => bIncludeUnresolved || a.Id != Guid.Empty).ToList();
        }

        /// <summary>
        /// The add-ons that provide the types; where several versions of one add-on do, the selector picks one (the
        /// newest where it picks none).
        /// </summary>
        public IEnumerable<IAddOnInformation> GetNecessaryAddOns(IEnumerable<GuidAndVersion> types, AddOnVersionSelector versionSelector)
        {
            List<GuidAndVersion> list = types.ToList();
            if (list.Count == 0)
                return new IAddOnInformation[0];
            return Read<List<IAddOnInformation>>(Run("addons", list.ToJSON()))
                .GroupBy(a => a.Id)
                .Select(byId => versionSelector?.Invoke(byId.Key, byId.ToList()) ?? byId.OrderByDescending(a => a.Version).First())
                .ToList();
        }

        /// <summary>The installations that hold every item: types (<paramref name="bTypes"/>) or plug-ins, in the version given.</summary>
        public IEnumerable<IInstallation> GetMatchingInstallations(IEnumerable<GuidAndVersion> items, bool bTypes)
        {
            return Read<List<IInstallation>>(Run("installations", items.ToJSON(), bTypes ? "--types" : "--plugins"));
        }

        public bool CanCreateInstallation(string profileName)
        {
            return Read<bool>(Run("cancreate", new JObject { ["Profile"] = profileName }.ToString(Formatting.None)));
        }

        /// <summary>Installs the add-ons into this installation; afterwards the installer opens the project.</summary>
        public void InstallAddOns(IEnumerable<IAddOnInformation> addOns, string projectPath)
        {
            Run("install", new JObject { ["AddOns"] = JArray.Parse(addOns.ToDeploymentServerJSON()), ["Location"] = ComponentManager.Singleton.RootFolder, ["Project"] = projectPath }.ToString(Formatting.None));
        }

        /// <summary>Installs the add-ons into this installation; afterwards the installer starts it with the arguments.</summary>
        public void InternalInstallAddOns(IEnumerable<IAddOnInformation> addOns, string startArgs)
        {
            Run("install", new JObject { ["AddOns"] = JArray.Parse(addOns.ToDeploymentServerJSON()), ["Location"] = ComponentManager.Singleton.RootFolder, ["StartArgs"] = startArgs }.ToString(Formatting.None));
        }

        /// <summary>Has the installer start an installation with the arguments.</summary>
        public void Start(string startArgs)
        {
            Run("start", new JObject { ["StartArgs"] = startArgs }.ToString(Formatting.None));
        }

        /// <summary>Has the installer make an installation of the profile with exactly these plug-ins, then start it.</summary>
        public void CreateFixedInstallation(IEnumerable<GuidAndVersion> plugIns, string profile, string startArgs, string installationName)
        {
            Run("create", new JObject { ["PlugIns"] = JArray.Parse(plugIns.ToJSON()), ["Profile"] = profile, ["StartArgs"] = startArgs, ["Name"] = installationName }.ToString(Formatting.None));
        }

        static T Read<T>(string stJson)
        {
            return JsonConvert.DeserializeObject<T>(stJson, new VersionConverter(), new ConcreteTypeConverter<IAddOnInformation, AddOnInformation>(),
                new ConcreteTypeConverter<IInstallation, Installation>());
        }

        static string Run(string stCommand, string stInput, params string[] options)
        {
            var psi = new ProcessStartInfo(InstallerPath, string.Join(" ", new[] { stCommand }.Concat(options)))
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(psi))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(stInput);
                process.StandardInput.Close();
                string stOutput = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(string.Format(Strings.InstallerFailed, stCommand, error.Result.Trim()));
                return stOutput;
            }
        }
    }
}
