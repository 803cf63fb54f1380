// Stand-in of the host (IDE core) type PlugInCache: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using PELTELOR.ElreVia.Core.Licensing;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>
    /// The plug-in cache: every assembly (*.dll, *.exe) of the program folder and of the additional
    /// root folder is a plug-in; every class of it marked with [TypeGuid] is a type the component
    /// model can create. Assemblies that fail to load are skipped, and of an assembly whose types
    /// load only in part (e.g. WPF types under Mono) the types that did load are used.
    /// </summary>
    public class PlugInCache
    {
        readonly Dictionary<Guid, Type> _types = new Dictionary<Guid, Type>();
        readonly Dictionary<Type, PlugInInformation> _plugInOfType = new Dictionary<Type, PlugInInformation>();
        readonly List<PlugInInformation> _plugIns = new List<PlugInInformation>();
        readonly List<string> _loadErrors = new List<string>();

        public event EventHandler<LicenseProgressEventArgs> LicenseCheckProgressChanged;

        /// <summary>Errors met while loading plug-ins (file and reason).</summary>
        public IEnumerable<string> LoadErrors
        {
            get { return _loadErrors; }
        }

        /// <summary>Guids of the types that implement or derive from the named interface or class.</summary>
        public Guid[] GetTypes(string stInterfaceName)
        {
            return GetTypes(stInterfaceName, null);
        }

        public Guid[] GetTypes(string stInterfaceName, VersionConstraint versionConstraint)
        {
            lock (_types)
            {
                return _types.Where(kv => Implements(kv.Value, stInterfaceName)).Select(kv => kv.Key).ToArray();
            }
        }

        public Guid[] GetTypesFast(string stInterfaceName, VersionConstraint versionConstraint)
        {
            return GetTypes(stInterfaceName, versionConstraint);
        }

        public PlugInInformation GetPlugInInformation(PlugInName name)
        {
            lock (_types)
            {
                return _plugIns.FirstOrDefault(p => p.Name.Equals(name));
            }
        }

        /// <summary>The stand-in keeps no cache file: the information of the loaded plug-in, or null.</summary>
        public PlugInInformation GetPlugInInformationFromCacheFile(PlugInName name)
        {
            return GetPlugInInformation(name);
        }

        public IEnumerable<Guid> GetPlugInsFast()
        {
            lock (_types)
            {
                return _plugIns.Select(p => p.Name.Guid).Distinct().ToArray();
            }
        }

        public IEnumerable<Version> GetPlugInVersionsFast(Guid plugInGuid)
        {
            lock (_types)
            {
                return _plugIns.Where(p => p.Name.Guid == plugInGuid).Select(p => p.Name.Version).ToArray();
            }
        }

        /// <summary>The class registered under the guid, or null.</summary>
        public Type GetPlugInType(Guid typeGuid)
        {
            lock (_types)
            {
                Type type;
                return _types.TryGetValue(typeGuid, out type) ? type : null;
            }
        }

        /// <summary>What the cache knows of a type (its owning plug-in); null for a type no loaded plug-in holds.</summary>
        public TypeInformation GetTypeInformation(Guid typeGuid)
        {
            Type type = GetPlugInType(typeGuid);
            PlugInInformation info = type == null ? null : GetPlugInOfType(type);
            return info == null ? null : new TypeInformation(new OwningPlugInComponent(info.Name));
        }

        /// <summary>What the cache knows of a type; the stand-in loads one version of each plug-in, so the constraint changes nothing.</summary>
        public TypeInformation GetTypeInformation(Guid typeGuid, VersionConstraint versionConstraint)
        {
            return GetTypeInformation(typeGuid);
        }

        internal PlugInInformation GetPlugInOfType(Type type)
        {
            lock (_types)
            {
                PlugInInformation info;
                return _plugInOfType.TryGetValue(type, out info) ? info : null;
            }
        }

        internal IEnumerable<Type> AllTypes
        {
            get
            {
                lock (_types)
                {
                    return _types.Values.ToArray();
                }
            }
        }

        internal static bool Implements(Type type, string stName)
        {
            if (type.FullName == stName)
                return true;
            for (Type t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.FullName == stName)
                    return true;
            }
            try
            {
                return type.GetInterfaces().Any(i => i.FullName == stName);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the plug-ins of the folders. The licence of each plug-in that declares licence data
        /// is checked through the reporter; plug-ins whose check fails are reported to it, and it
        /// decides to check again (true) or to go on without them (false).
        /// </summary>
        internal void Load(IEnumerable<string> folders, ILicensingInitializationReporter reporter)
        {
            var loaded = new List<PlugInInformation>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string folder in folders.Where(Directory.Exists))
            {
                foreach (string file in Directory.GetFiles(folder, "*.dll").Concat(Directory.GetFiles(folder, "*.exe")).OrderBy(f => f, StringComparer.Ordinal))
                {
                    if (!seen.Add(Path.GetFileName(file)))
                        continue;
                    PlugInInformation info = LoadAssembly(file);
                    if (info != null)
                        loaded.Add(info);
                }
            }

            var licensed = CheckLicenses(loaded, reporter);
            lock (_types)
            {
                foreach (PlugInInformation info in licensed)
                {
                    _plugIns.Add(info);
                    foreach (Type type in GetLoadableTypes(info.Assembly))
                    {
                        TypeGuidAttribute attr;
                        try
                        {
                            if (!type.IsClass || type.IsAbstract)
                                continue;
                            attr = TypeGuidAttribute.FromType(type);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        if (attr == null || _types.ContainsKey(attr.Guid))
                            continue;
                        _types.Add(attr.Guid, type);
                        _plugInOfType[type] = info;
                    }
                }
            }
        }

        List<PlugInInformation> CheckLicenses(List<PlugInInformation> plugIns, ILicensingInitializationReporter reporter)
        {
            var protectedPlugIns = plugIns.Where(p => p.LicenseProtectionData.Length > 0).ToList();
            if (protectedPlugIns.Count == 0)
                return plugIns;
            var reporter2 = reporter as ILicensingInitializationReporter2;
            if (reporter2 != null)
                reporter2.Usage = ReporterUsage.Startup;
            while (true)
            {
                var missing = new List<PlugInInformation>();
                for (int i = 0; i < protectedPlugIns.Count; i++)
                {
                    LicenseCheckProgressChanged?.Invoke(this, new LicenseProgressEventArgs(protectedPlugIns[i].Title, i, protectedPlugIns.Count));
                    if (reporter == null || !reporter.CheckLicense(protectedPlugIns[i]))
                        missing.Add(protectedPlugIns[i]);
                }
                if (missing.Count == 0)
                    return plugIns;
                if (reporter == null || !reporter.ReportMissingLicenses(missing))
                    return plugIns.Except(missing).ToList();
            }
        }

        PlugInInformation LoadAssembly(string file)
        {
            Assembly assembly;
            try
            {
                var name = AssemblyName.GetAssemblyName(file);
                assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => AssemblyName.ReferenceMatchesDefinition(a.GetName(), name) && a.GetName().Name == name.Name)
                    ?? Assembly.LoadFrom(file);
            }
            catch (Exception ex)
            {
                // Not a .NET assembly, or one that cannot be loaded here.
                _loadErrors.Add(file + ": " + ex.Message);
                return null;
            }

            string title = assembly.GetName().Name;
            string description = Attr<AssemblyDescriptionAttribute>(assembly)?.Description ?? title;
            string company = Attr<AssemblyCompanyAttribute>(assembly)?.Company ?? string.Empty;
            title = Attr<AssemblyTitleAttribute>(assembly)?.Title ?? title;
            var guidAttr = Attr<System.Runtime.InteropServices.GuidAttribute>(assembly);
            Guid guid = guidAttr != null ? new Guid(guidAttr.Value) : NameGuid(assembly.GetName().Name);
            string[] licenseData = null, alternativeLicenseData = null;
            foreach (var meta in Attrs<AssemblyMetadataAttribute>(assembly))
            {
                if (meta.Key == "LicenseProtectionData")
                    licenseData = meta.Value.Split(';');
                else if (meta.Key == "AlternativeLicenseProtectionData")
                    alternativeLicenseData = meta.Value.Split(';');
            }
            return new PlugInInformation(new PlugInName(guid, assembly.GetName().Version), title, description, company, licenseData, alternativeLicenseData)
            {
                Assembly = assembly
            };
        }

        IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                _loadErrors.Add(assembly.GetName().Name + ": " + ex.LoaderExceptions.Where(e => e != null).Select(e => e.Message).FirstOrDefault());
                return ex.Types.Where(t => t != null);
            }
            catch (Exception ex)
            {
                _loadErrors.Add(assembly.GetName().Name + ": " + ex.Message);
                return new Type[0];
            }
        }

        static T Attr<T>(Assembly assembly) where T : Attribute
        {
            return Attrs<T>(assembly).FirstOrDefault();
        }

        static IEnumerable<T> Attrs<T>(Assembly assembly) where T : Attribute
        {
            try
            {
                return assembly.GetCustomAttributes(typeof(T), false).Cast<T>().ToArray();
            }
            catch (Exception)
            {
                return new T[0];
            }
        }

        static Guid NameGuid(string stName)
        {
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(stName)));
            }
        }
    }
}
