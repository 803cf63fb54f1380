/*
 * Describes the environment that produced the dump: generator assembly, time, user, machine,
 * active profile and runtime versions. Each property is computed when it is read, so the values
 * reflect the moment of serialization. The class has no opt-in attribute, so Json.NET writes all
 * of its public properties.
 */
using System;
using System.Globalization;
using System.Reflection;

using IronPython.Hosting;

using Newtonsoft.Json;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
    public sealed class MetaInfoImpl
    {
        [JsonProperty(Order = -2)]
        public string Generator => this.GetType().Assembly.FullName;
        [JsonProperty(Order = -1)]
        public string Timestamp => DateTimeOffset.Now.ToString(CultureInfo.InvariantCulture);
        public string Username => Environment.UserName;
        public string Machine => Environment.MachineName;
        public string ProfileName => APEnvironment.ProfileName;
        public bool ProfileHasExtensions => APEnvironment.ActiveProfile.HasExtensions();
        public string ProfileHashCode => ((uint)APEnvironment.ActiveProfile.GetHashCode()).ToString("X8", CultureInfo.InvariantCulture);
        public string TargetFramework => Assembly.GetEntryAssembly().ImageRuntimeVersion;
        public string ActualFramework => Environment.Version.ToString();
        public string OS => Environment.OSVersion.ToString();
    }
}
