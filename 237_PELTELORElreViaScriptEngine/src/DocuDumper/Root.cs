/*
 * Builds the complete documentation model and serves as the root object of the JSON. Initialize
 * first collects entry points from the script executor and queues the script driver assemblies. It
 * then runs a worklist over three queues, taking assemblies before types before elements, until
 * all three are empty. Elements register themselves for processing, and resolving type ids through
 * CheckTypeAndGetId queues further types, so the model grows until every referenced type and its
 * assembly is recorded. Attributes on scanned assemblies can add or extend entry points, external
 * documentation links, doc strings and extra types.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

using PELTELOR.ElreVia.Utilities;

using IronPython.Runtime.Types;

using Newtonsoft.Json;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Root
    {
        /// <summary>
        /// Fixed marker meaning "not set"; EntryPointImpl uses it as the default of
        /// EntryPointValue, so a stored null can be told apart from a value that was never set.
        /// </summary>
        internal const string NULL_SENTINEL = "DC937C18-E9F0-434d-85B7-1B8F499E378A|32741A41-1094-4669-9BA6-466C93595DBA";

        [JsonProperty(Order = -10)]
        public MetaInfoImpl MetaData { get; } = new MetaInfoImpl();

        [JsonProperty(Order = -9)]
        public Dictionary<string, EntryPointImpl> EntryPoints { get; } = new Dictionary<string, EntryPointImpl>();

        [JsonProperty(Order = -8)]
        public IList<TypeInfoImpl> Types => this._typeInfos.Sorted;
        [JsonProperty(Order = -7)]
        public IList<AssemblyInfoImpl> Assemblies => this._assemblyInfos.Sorted;
        [JsonProperty(Order = -6, NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<string> TypingImportHints => this._importHints;
        [JsonProperty(Order = -5)]
        public SortedSet<ExtensionInformationImpl> ExtensionInformations { get; } = new SortedSet<ExtensionInformationImpl>();
        /// <summary>
        /// Order 100 places the log after every other section of the JSON.
        /// </summary>
        [JsonProperty(Order = 100)]
        public Log Log => _docuDumper.Log;

        internal readonly DocuDumper _docuDumper;
        private readonly Queue<Element> _elementsToProcess = new Queue<Element>();
        private readonly DuplicateFreeQueue<Type> _requiredTypes = new DuplicateFreeQueue<Type>();
        private readonly DuplicateFreeQueue<Assembly> _requiredAssemblies = new DuplicateFreeQueue<Assembly>();
        private readonly SpecialMap<Assembly, AssemblyInfoImpl> _assemblyInfos = new SpecialMap<Assembly, AssemblyInfoImpl>(null);
        private readonly SpecialMap<Type, TypeInfoImpl> _typeInfos;
        private readonly Dictionary<Type, string> _remappedMemberTypes = new Dictionary<Type, string>();
        internal readonly MultiDict<Type, Uri> ExternalDocumentationLinksForTypes = MultiDict<Type, Uri>.Create(false);
        internal readonly MultiDict<Type, string> CustomDocStringsForTypes = MultiDict<Type, string>.Create(false);
        
        internal Predicate<object> AllowedObjects => this._docuDumper._allowedObjects;

        internal Root(DocuDumper docuDumper)
        {
            // The predicate captures this, so the map can only be built in the constructor; it
            // checks that a type's assembly already has an AssemblyInfoImpl.
            this._typeInfos = new SpecialMap<Type, TypeInfoImpl>(ti => this._assemblyInfos.Contains(ti._type.Assembly));
            this._docuDumper = docuDumper;
            // Seeds the type queue so that System.Object is documented once Initialize runs.
            this._requiredTypes.Add(typeof(object));
        }

        bool _initialized;

        /// <summary>
        /// Do all the work required for gathering information.
        /// </summary>
        internal void Initialize()
        {
            // Once the loop has finished, the flag makes later calls return without rebuilding
            // anything.
            if (_initialized)
                return;
            this.ScanEntryPoints();
            this.AddScriptDriverAssemblies();
            // Each pass handles one item: assemblies first, then types, then elements. Types and
            // elements can queue more work, so the loop ends only when all three queues are empty
            // at the same time.
            while (this._requiredAssemblies.HasEntries || this._requiredTypes.HasEntries || this._elementsToProcess.Count > 0)
            {
                if (this._requiredAssemblies.HasEntries)
                {
                    var nextAssembly = this._requiredAssemblies.GetNextEntry();
                    if (!this._assemblyInfos.Contains(nextAssembly))
                    {
                        AssemblyInfoImpl newestAssemblyInfo = new AssemblyInfoImpl(this, nextAssembly, this._docuDumper._additionalAssemblies.Contains(nextAssembly));
                        this._assemblyInfos.Add(nextAssembly, newestAssemblyInfo);
                    }
                }
                else if (this._requiredTypes.HasEntries)
                {
                    // The type is only peeked here. If its assembly is not known yet, the assembly
                    // is queued and the loop restarts; assemblies take priority, so the next pass
                    // records the assembly and the pass after that handles this same type.
                    var nextType = this._requiredTypes.PeekNextEntry();
                    if (!this._assemblyInfos.TryGetValue(nextType.Assembly, out var assemblyInfo))
                    {
                        this._requiredAssemblies.Add(nextType.Assembly);
                        continue;
                    }
                    // The type is dequeued only now that its assembly info exists; a type that is
                    // already known is dropped without creating a second TypeInfoImpl.
                    var dequeueUnused = this._requiredTypes.GetNextEntry();
                    if (!this._typeInfos.Contains(nextType))
                    {
                        Trace.Assert(dequeueUnused == nextType);
                        TypeInfoImpl newestTypeInfo = new TypeInfoImpl(this, nextType, assemblyInfo);
                        this._typeInfos.Add(nextType, newestTypeInfo);
                    }
                }
                else if (this._elementsToProcess.Count > 0)
                    _elementsToProcess.Dequeue().ProcessElement();
            }
            this._initialized = true;
        }

        private void ScanEntryPoints()
        {
            this.Log.Info("Scanning entry points...");
            // Remember default identities to skip:
            var toSkip = this._docuDumper._executor.MembersInProvidedModule.Select(i => i.Key).ToHashSet();
            // Load other drivers:
            this._docuDumper._executor.LoadDrivers(this._docuDumper._allowedDrivers);
            // Scan script engine objects
            foreach (var kvp in this._docuDumper._executor.MembersInProvidedModule.ConcatNullable(this._docuDumper._additionalEntryPoints))
            {
                var identity = kvp.Key;
                var instance = kvp.Value;
                if(toSkip.Contains(identity))
                    continue;
                if(!this.AllowedObjects(instance))
                    continue;
                // The first entry for an identity wins. A later one is dropped, with a warning
                // only if it refers to a different object by reference.
                if (this.EntryPoints.TryGetValue(identity, out var existingEntry))
                {
                    if (existingEntry.Instance != instance)
                    {
                        this.Log.Warning("Skipping duplicate entry point '{0}': '{1}' [{2}] <-> '{3}' [{4}]", identity, existingEntry.Instance, CheckTypeAndGetId(existingEntry._effectiveType), instance, CheckTypeAndGetId(instance.GetType()));
                    }
                    continue;
                }
                EntryPointKind kind = GuessEntryPointKindForInstance(instance);
                Type effective = GetEffectiveType(instance);
                EntryPointImpl entryPoint = EntryPointImpl.Create(this, instance, kind, identity, effective);
                this.EntryPoints.Add(identity, entryPoint);
            }
        }

        /// <summary>
        /// Write the “legacy” script driver assembly names into the AssemblyInfos part.
        /// </summary>
        private void AddScriptDriverAssemblies()
        {
            this.Log.Info("Collecting script driver assemblies...");
            // Queues the assembly of each registered script driver so it is recorded even when no
            // entry point refers to one of its types.
            foreach (var driver in APEnvironment.ScriptDrivers)
                _requiredAssemblies.Add(driver.GetType().Assembly);
        }

        internal void RegisterForProcessing(Element element)
        {
            _elementsToProcess.Enqueue(element);
        }

        /// <summary>
        /// Python types are classified by their underlying CLR type: Enum for enums and Type
        /// otherwise. Any delegate is a Function, and every other object is an Instance.
        /// </summary>
        private static EntryPointKind GuessEntryPointKindForInstance(object instance)
        {
            if (instance is PythonType pyType)
            {
                if (pyType.__clrtype__().IsEnum)
                    return EntryPointKind.Enum;
                return EntryPointKind.Type;
            }
            if (instance is Delegate)
                return EntryPointKind.Function;
            return EntryPointKind.Instance;
        }

        /// <summary>
        /// A Python type backed by a CLR type in a non-dynamic assembly yields that CLR type; a
        /// Python type whose CLR type is dynamic, and any other object, yields the instance's
        /// runtime type. instance must not be null.
        /// </summary>
        private static Type GetEffectiveType(object instance)
        {
            if (instance is PythonType pyType)
            {
                Type clrType = pyType.__clrtype__();
                if (!clrType.Assembly.IsDynamic)
                    return clrType;
            }
            return instance.GetType();
        }

        /// <summary>
        /// Returns the id that stands for a type in the JSON, and returns null only for a null
        /// type. Existing type infos and earlier remapped ids are reused. A type with a usable
        /// assembly qualified name returns that name and is queued for documentation. Any other
        /// type gets a synthetic id that is computed once and cached in _remappedMemberTypes.
        /// </summary>
        internal string CheckTypeAndGetId(Type type)
        {
            if (type == null)
                return null;
            if (this._typeInfos.TryGetValue(type, out var typeInfoImpl))
                return typeInfoImpl.Id;
            if (this._remappedMemberTypes.TryGetValue(type, out var id))
                return id;
            // Types that contain generic parameters (T[], List<T>) count as having no assembly qualified name
            // also where the runtime (Mono) gives them one; else two different T[] would get the same id.
            if (type.AssemblyQualifiedName != null && !(type.ContainsGenericParameters && !type.IsGenericTypeDefinition))
            {
                // Queuing the type here is what pulls referenced types into the model during
                // Initialize.
                _requiredTypes.Add(type);
                return type.AssemblyQualifiedName;
            }
            if (type.IsGenericParameter)
            {
                // Distinct drops a constraint that is reached twice. Example: a parameter
                // constrained to IDisposable and IComparable keeps both; they are sorted ordinally
                // by assembly qualified name, so IComparable comes first, and joined with "&&".
                List<Type> constraints = FlattenGenericParameterConstraints(type).Distinct().ToList();
                if (constraints.Count == 0)
                    id = null;
                else if (constraints.Count == 1)
                {
                    _requiredTypes.Add(constraints[0]);
                    id = constraints[0].AssemblyQualifiedName;
                }
                else
                {
                    constraints.Sort((a, b) => StringComparer.Ordinal.Compare(a.AssemblyQualifiedName, b.AssemblyQualifiedName));    // sort for predictable output
                    _requiredTypes.AddRange(constraints);
                    id = String.Join("&&", constraints.Select(t => t.AssemblyQualifiedName));
                }
            }
            else if (type.IsGenericType)
            {
                // generic type definition, otherwise the assembly qualified name would not be null:
                id = "<generictype>" + type.Name + "," + type.Namespace + "," + type.Assembly.FullName;
            }
            else
            {
                // other weird type, maybe dynamically created
                id = "<weirdtype>" + type.FullName + "," + type.Assembly.FullName;
            }
            // Reached when a generic parameter has no usable constraint, so that parameter is
            // documented as System.Object. Object is not queued here, but the constructor seeds
            // it.
            if (string.IsNullOrWhiteSpace(id))
                id = typeof(object).AssemblyQualifiedName;      // ultima ratio
            // Add cannot meet a duplicate key, because the lookup above already returned any
            // cached id for this type.
            _remappedMemberTypes.Add(type, id);
            return id;
        }

        /// <summary>
        /// A constraint with no assembly qualified name that is itself a generic parameter is
        /// replaced by that parameter's own constraints, recursively. Any other such constraint,
        /// for example an open constructed type, yields nothing and is dropped.
        /// </summary>
        private static IEnumerable<Type> FlattenGenericParameterConstraints(Type type)
        {
            if (!type.IsGenericParameter)
                yield break;
            Type[] constraints = type.GetGenericParameterConstraints();
            foreach (var constraint in constraints)
            {
                if (constraint.AssemblyQualifiedName != null)
                    yield return constraint;
                else
                {
                    foreach (var simpleConstraint in FlattenGenericParameterConstraints(constraint))
                    {
                        yield return simpleConstraint;
                    }
                }
            }
        }

        /// <summary>
        /// Entry point attributes are read first, then documentation attributes, and then exported
        /// types are queued. All results go into the shared queues and maps rather than being
        /// returned.
        /// </summary>
        internal void ScanAssemblyForAttributes(AssemblyInfoImpl assemblyInfoImpl, Assembly assembly)
        {
            this.ScanAssemblyForInjectedExternalTypeAttributes(assembly);
            this.ScanAssemblyForInjectedExternalInstanceAttributes(assembly);
            this.ScanAssemblyForAdditionalDocumentationAttributes(assembly);
            this.ScanAssemblyForAdditionalTypes(assemblyInfoImpl, assembly);
        }

        private static readonly string[] NO_STRINGS = Array.Empty<string>();

        private void ScanAssemblyForAdditionalTypes(AssemblyInfoImpl info, Assembly assembly)
        {
            foreach (var type in assembly.GetExportedTypes())
            {
                // An explicit hide marker excludes a type even if it also carries one of the
                // inclusion markers below.
                if (type.IsDefined(typeof(HideFromScriptDocuAttribute), false))
                    continue;
                // Force inclusion:
                if (type.IsDefined(typeof(InjectedTypeAttribute), false)
                    || type.IsDefined(typeof(InjectedInstanceAttribute), false)
                    || type.IsDefined(typeof(ExtendsAttribute), false)
                    || type.IsDefined(typeof(IncludeIntoScriptDocuAttribute), false)
                    || type.IsDefined(typeof(ExtensionName), false)
                    || type.IsDefined(typeof(VersionHintAttribute), false))
                {
                    _requiredTypes.Add(type);
                }
            }
        }

        private void ScanAssemblyForAdditionalDocumentationAttributes(Assembly assembly)
        {
            foreach (var link in assembly.GetCustomAttributes(typeof(ExternalDocumentationLink), false).OfType<ExternalDocumentationLink>())
            {
                // Incomplete attributes are skipped with a warning rather than stopping the scan.
                if (link.Type == null || link.Url == null)
                {
                    this.Log.Warning("Ignoring invalid [ExternalDocumentationLink] Attribute in assembly {0}", assembly.FullName);
                    continue;
                }
                ExternalDocumentationLinksForTypes.Add(link.Type, link.Url);
            }
            foreach (var custom in assembly.GetCustomAttributes(typeof(CustomDocString), false).OfType<CustomDocString>())
            {
                if (custom.Type == null || String.IsNullOrWhiteSpace(custom.DocString))
                {
                    this.Log.Warning("Ignoring invalid [CustomDocString] Attribute in assembly {0}", assembly.FullName);
                    continue;
                }
                CustomDocStringsForTypes.Add(custom.Type, custom.DocString);
            }
        }

        private void ScanAssemblyForInjectedExternalTypeAttributes(Assembly assembly)
        {
            foreach (var externalTypeAttr in assembly.GetCustomAttributes(typeof(InjectedExternalTypeAttribute), false).OfType<InjectedExternalTypeAttribute>())
            {
                // Types named by this attribute become Enum or Type entry points, depending on
                // whether the injected type is an enum.
                ParseExternalInjectionAttribute(externalTypeAttr, externalTypeAttr.InjectedType,
                    injectedType => injectedType.IsEnum ? EntryPointKind.Enum : EntryPointKind.Type);
            }
        }

        private void ScanAssemblyForInjectedExternalInstanceAttributes(Assembly assembly)
        {
            foreach (var externalInstanceAttr in assembly.GetCustomAttributes(typeof(InjectedExternalInstanceAttribute), false).OfType<InjectedExternalInstanceAttribute>())
            {
                var injectedType = externalInstanceAttr.InjectedType;
                object ins = externalInstanceAttr.Instance;
                // The kind comes from the declared injected type: any delegate type gives a
                // Function, and anything else an Instance.
                EntryPointKind Func(Type t) => typeof(Delegate).IsAssignableFrom(t) ? EntryPointKind.Function : EntryPointKind.Instance;
                ParseExternalInjectionAttribute(externalInstanceAttr, injectedType, Func, ins);
            }
        }

        /// <summary>
        /// Creates or extends the entry point named by the attribute. A name is required, and for
        /// Type and Enum kinds it falls back to the injected type's name. An existing entry point
        /// with that name, such as one found by ScanEntryPoints, is extended rather than replaced.
        /// </summary>
        internal void ParseExternalInjectionAttribute(AbstractInjectionAttribute attr, Type injectedType, Func<Type, EntryPointKind> kindCallback, object instance = null)
        {
            string stSince = attr.Since;
            string stName = attr.Name;
            var exposedInterfaceTypes = attr.ExposedInterfaces;
            string additionalExtensionName = attr.AdditionalExtensionName;

            var kind = kindCallback(injectedType);
            if (String.IsNullOrWhiteSpace(stName))
            {
                if(kind == EntryPointKind.Type || kind == EntryPointKind.Enum)
                    stName = injectedType.Name;
            }
            if (String.IsNullOrWhiteSpace(stName))
            {
                this.Log.Warning("Ignoring [InjectedExternalType] without name for type {0}",
                    injectedType.AssemblyQualifiedName ?? injectedType.FullName ?? injectedType.Name);
                return;
            }

            if (!this.EntryPoints.TryGetValue(stName, out var info))
            {
                this.Log.Info("Creating explicit entry point {0} defined by attribute.", stName);
                // A new entry point records the attribute itself as Instance and keeps the
                // sentinel value until an instance is supplied below.
                info = new EntryPointImpl(this, attr, kind, stName, injectedType);
                this.EntryPoints.Add(stName, info);
            }

            info.ConsiderAdditionalExtensionName(additionalExtensionName);

            if (instance != null)
            {
                // The comparison is by reference, and a freshly created entry point still holds
                // the sentinel, so any supplied instance replaces it.
                if (instance != info.EntryPointValue)
                {
                    this.Log.Info("EntryPoint {0}: Value {1} upgraded to {2} by attribute.", stName, info.EntryPointValue, instance);
                    info.EntryPointValue = instance;
                }
            }
            if (!string.IsNullOrWhiteSpace(stSince))
            {
                // SetSince keeps the first value, so a Since set by an earlier attribute, or by
                // the VersionHint on the entry point's own type, is not overridden.
                info.SetSince(stSince);
            }

            if (exposedInterfaceTypes?.Length > 0)
            {
                // A single null entry means "explicitly none" and stores an empty list. Otherwise
                // each type is turned into an id, which also queues it, and null types are skipped
                // with a warning.
                if (exposedInterfaceTypes.Length == 1 && exposedInterfaceTypes[0] == null)
                {
                    info.ExposedInterfaces = NO_STRINGS;
                    return;
                }

                List<string> typeIds = new List<string>(exposedInterfaceTypes.Length);
                foreach (var t in exposedInterfaceTypes)
                {
                    string id = CheckTypeAndGetId(t);
                    if (id == null)
                        this.Log.Warning("Ignoring null exposed interface for entry point {0}", stName);
                    else
                        typeIds.Add(id);
                }
                info.ExposedInterfaces = typeIds;
            }
        }

        /// <summary>
        /// The result is decided only when exactly one of the two markers is present. Both markers
        /// together log a warning and give Unknown, just as no marker or a null provider does.
        /// </summary>
        internal ExplicitVisibility CalculateVisibility(ICustomAttributeProvider info)
        {
            if (info != null)
            {
                var hide = info.GetCustomAttributes(typeof(HideFromScriptDocuAttribute), false).OfType<HideFromScriptDocuAttribute>().FirstOrDefault();
                var include = info.GetCustomAttributes(typeof(IncludeIntoScriptDocuAttribute), false).OfType<IncludeIntoScriptDocuAttribute>().FirstOrDefault();
                if (hide == null && include != null)
                    return ExplicitVisibility.IncludeIntoScriptDocu;
                if (hide != null && include == null)
                    return ExplicitVisibility.HideFromScriptDocu;
                if (hide != null)
                {
                    Log.Warning("Ignoring contradicting Attributes [HideFromScriptDocu] and [IncludeIntoScriptDocu] at {0}", info.ToString());
                }
            }
            return ExplicitVisibility.Unknown;
        }

        internal string GetUniqueParameterName(ParameterInfo parameterInfo)
        {
            string stParamDetails;
            // Resolving the type id also queues that type for documentation.
            string stMemberDetails = GetUniqueMemberName(parameterInfo.Member);
            if (parameterInfo.IsRetval)
                stParamDetails = $"Return Value {parameterInfo} of {stMemberDetails}";
            else
                stParamDetails = $"Parameter {parameterInfo} of {stMemberDetails}";
            return stParamDetails;
        }

        /// <summary>
        /// Uses ReflectedType when it is set, otherwise DeclaringType; when neither is set, the
        /// text "&lt;unknown type&gt;" is used.
        /// </summary>
        internal string GetUniqueMemberName(MemberInfo methodInfo)
        {
            string typeDetails = CheckTypeAndGetId(methodInfo.ReflectedType ?? methodInfo.DeclaringType) ??
                                 (methodInfo.ReflectedType ?? methodInfo.DeclaringType)?.ToString() ??
                                 "<unknown type>";
            return $"Member {methodInfo} of Type {typeDetails}";
        }

        private ISet<string> _importHints;
        private static readonly Type[] NO_TYPES = Array.Empty<Type>();

        /// <summary>
        /// Each TypeHint attribute adds its Python type names as given and its .NET types as ids
        /// from CheckTypeAndGetId, which also queues those types; blank entries are skipped. The
        /// element's set is created only on the first real hint, and because it is sorted,
        /// duplicates collapse.
        /// </summary>
        internal void ParseTypeHints(ICustomAttributeProvider info, ref ISet<string> typeHints)
        {
            var hintAttrs = info
                .GetCustomAttributes(typeof(TypeHintAttribute), false)
                .OfType<TypeHintAttribute>();
            foreach (var hintAttr in hintAttrs)
            {
                IList<string> hints = hintAttr.PythonTypes ?? NO_STRINGS;
                var types = hintAttr.DotNetTypes ?? NO_TYPES;
                foreach (var singleHint in hints.Concat(types.Select(CheckTypeAndGetId)))
                {
                    if (String.IsNullOrWhiteSpace(singleHint))
                        continue;

                    if (typeHints == null)
                        typeHints = new SortedSet<string>();

                    typeHints.Add(singleHint);
                }
                // Typing imports are a comma-separated list collected for the whole document, not
                // per element: "List, Optional" adds "List" and "Optional" to the shared
                // TypingImportHints set.
                if (!String.IsNullOrWhiteSpace(hintAttr.TypingImports))
                {
                    var importHints = hintAttr.TypingImports.Split(',').Select(s => s.Trim());
                    foreach (var singleHint in importHints)
                    {
                        if (String.IsNullOrWhiteSpace(singleHint))
                            continue;

                        if (_importHints == null)
                            _importHints = new SortedSet<string>();

                        _importHints.Add(singleHint);
                    }
                }
            }
        }
    }
}
