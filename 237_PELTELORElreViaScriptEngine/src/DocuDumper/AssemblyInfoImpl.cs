/*
 * Wraps a reflected assembly as an element for JSON output. Its Id is the assembly's full name,
 * and it exposes the assembly's name, version, location and public key token. The constructor asks
 * the root's dumper to classify the assembly. Only explicit, Interface or Plugin assemblies are
 * passed to Root.RegisterForProcessing, and ProcessElement then scans the assembly for attributes
 * through Root.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
    public class AssemblyInfoImpl : Element, IComparable<AssemblyInfoImpl>
    {
        private readonly Assembly _assembly;
        private readonly AssemblyName _name;

        internal AssemblyInfoImpl(Root root, Assembly assembly, bool explicitAssembly) : base(root, assembly.FullName, assembly)
        {
            Trace.Assert(root != null && assembly != null);
            _assembly = assembly;
            ExplicitAssembly = explicitAssembly;
            Kind = root._docuDumper.GetAssemblyKind(assembly);

            // Other kinds are still wrapped but are not registered, so their attributes are not
            // scanned through this element.
            if (explicitAssembly || Kind == AssemblyKind.Interface || Kind == AssemblyKind.Plugin)
            {
                root.RegisterForProcessing(this);
            }

            _name = assembly.GetName();
        }

        public string FullName => Id;
        public AssemblyKind Kind { get; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(false)]
        public bool ExplicitAssembly { get; }
        public string Location => _assembly.Location;
        public string CodeBase => _assembly.CodeBase;
        public override string Name => _name.Name;
        public string Version => _name.Version?.ToString();
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string PublicKeyToken
        {
            get
            {
                var tokenBytes = _name.GetPublicKeyToken();
                // Unsigned assemblies have no token bytes; returning null lets Json.NET omit the
                // property.
                if (tokenBytes == null || tokenBytes.Length == 0) return null;
                // BitConverter yields pairs such as "B7-7A-5C", and stripping the dashes gives the
                // compact uppercase form "B77A5C".
                return BitConverter.ToString(tokenBytes).Replace("-", "");
            }
        }

        internal override void ProcessElement()
        {
            Root.ScanAssemblyForAttributes(this, _assembly);
        }

        /// <summary>
        /// Ordinal comparison of full names gives a sort order that does not depend on culture.
        /// </summary>
        public int CompareTo(AssemblyInfoImpl other) => StringComparer.Ordinal.Compare(FullName, other.FullName);
    }
}
