/*
 * Exports one reflected type, keyed by Root.CheckTypeAndGetId, with its assembly, kind, declaring
 * type and optional documentation extras held by Root. The constructor registers the type with
 * Root. ProcessElement then resolves the base type and interfaces, and creates a wrapper for each
 * public member, each wrapper registering itself in turn. Finally it reads extends and injection
 * attributes into Root's shared collections. Instances sort by ordinal Id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using PELTELOR.ElreVia.ScriptEngine.DocuDumper;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
	/// <summary>
	/// Container for exported type information. To be serialized into json.
	/// </summary>
	public sealed class TypeInfoImpl : Element, IComparable<TypeInfoImpl>
	{
		internal readonly Type _type;
		private readonly AssemblyInfoImpl _assembly;
		private readonly TypeKind _typeKind;
		public List<MemberInfoImpl> Members { get; } = new List<MemberInfoImpl>();

		internal TypeInfoImpl(Root root, Type type, AssemblyInfoImpl assembly) : base(root, root.CheckTypeAndGetId(type), type)
		{
			Trace.Assert(root != null && type != null && assembly != null);
			_type = type;
			_assembly = assembly;
			root.RegisterForProcessing(this);
			// The type kind decides how members and the base type are handled; enums and delegates
			// take their own branches.
			_typeKind = DocuDumper.GetTypeKind(_type);

			// Only nested types have a DeclaringType.
			Declaringtype = Root.CheckTypeAndGetId(_type.DeclaringType);
		}

		public override string Name => _type.Name;

		public string Namespace => _type.Namespace;

		public string Assembly => _assembly.Id;

		public string Flags => _type.Attributes.ToString();

		public string Kind => _typeKind.ToString();

		public bool ExportableInterface => Root._docuDumper.IsExportableInterface(_type);

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string Declaringtype { get; }

		internal override void ProcessElement()
		{
			ProcessRelatedTypes();
			ProcessMembers();
			ProcessAttributes();
		}

		private void ProcessRelatedTypes()
		{
			var isInScope = IsInScope();
			// An enum or delegate base is never exported. A base is also dropped when this type is
			// out of scope or the base class is not public.
			if (_type.BaseType != null && _typeKind != TypeKind.Enum && _typeKind != TypeKind.Delegate &&
			    isInScope && _type.BaseType.IsVisible)
			{
				BaseType = Root.CheckTypeAndGetId(_type.BaseType);
			}
			else
			{
				BaseType = null;
			}

			var interfaces = _type.GetInterfaces();
			// Interfaces that enums and delegates inherit from their framework bases are not
			// listed. A type without interfaces keeps null here, so the property is omitted.
			if (interfaces.Length == 0 || _typeKind == TypeKind.Enum || _typeKind == TypeKind.Delegate)
			{
				Interfaces = null;
				return;
			}
			Interfaces = new List<string>(interfaces.Length);
			// Interfaces for which Root returns no id are dropped, so the list can be shorter than
			// GetInterfaces.
			Interfaces.AddRange(interfaces.Select(Root.CheckTypeAndGetId).Where(i => i != null));
		}

		private void ProcessMembers()
		{
			IEnumerable<MemberInfo> members;
			if (_typeKind == TypeKind.Enum)
			{
				// DeclaredOnly together with Static returns the enum constants and leaves out the
				// instance field that holds the underlying value.
				members = _type.GetMembers(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Static);
			}
			else if (_typeKind == TypeKind.Delegate)
			{
				// For a delegate only Invoke is exported, since it carries the delegate's
				// signature.
				members = _type.GetMember("Invoke", MemberTypes.Method, BindingFlags.Instance | BindingFlags.Public);
			}
			else
			{
				// FlattenHierarchy adds public static members of base classes; public instance
				// members of base classes are included anyway. Property and event accessors also
				// appear here as methods.
				members = _type.GetMembers(BindingFlags.FlattenHierarchy | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
			}

			foreach (var fieldInfo in members.OfType<FieldInfo>())
			{
				// Const fields, enum constants included, carry their value through
				// GetRawConstantValue.
				if (fieldInfo.IsStatic && fieldInfo.IsLiteral)
				{
					Members.Add(new FieldInfoWithValueImpl(fieldInfo, this, fieldInfo.GetRawConstantValue()));
				}
				else
				{
					Members.Add(new FieldInfoImpl(fieldInfo, this));
				}
			}
			// Members are added in groups: fields, then methods, then properties, then events.
			foreach (var methodInfo in members.OfType<MethodInfo>())
			{
				Members.Add(new MethodInfoImpl(methodInfo, this));
			}
			foreach (var propertyInfo in members.OfType<PropertyInfo>())
			{
				Members.Add(new PropertyInfoImpl(propertyInfo, this));
			}
			foreach (var eventInfo in members.OfType<EventInfo>())
			{
				Members.Add(new EventInfoImpl(eventInfo, this));
			}
		}

		private void ProcessAttributes()
		{
			// With inherit set to false, only attributes placed on this type itself are read.
			foreach (ExtendsAttribute attribute in _type.GetCustomAttributes(typeof(ExtendsAttribute), false))
			{
				if (attribute.BaseTypes == null || attribute.BaseTypes.Length == 0)
				{
					Root.Log.Warning("Ignoring extends attribute with no basetypes at type {0}", Id);
				}
				else
				{
					foreach (var ext in attribute.BaseTypes)
					{
						// One record is added per listed base type, and all of them share this
						// type's explanation and since.
						var info = new ExtensionInformationImpl(Root, ext, _type, attribute.Explanation, attribute.Since);
						Root.ExtensionInformations.Add(info);
					};
				}
			}

			foreach (InjectedTypeAttribute attribute in _type.GetCustomAttributes(typeof(InjectedTypeAttribute), false))
			{
				// The callback returns Enum when this attributed type is an enum, and Type
				// otherwise.
				Root.ParseExternalInjectionAttribute(attribute, _type,
					injectedType => _type.IsEnum ? EntryPointKind.Enum : EntryPointKind.Type);
			}

			foreach (InjectedInstanceAttribute attribute in _type.GetCustomAttributes(typeof(InjectedInstanceAttribute), false))
			{
				// Injected types assignable to Delegate become Function entries and all others
				// become Instance; the attribute's Instance value is passed along.
				Root.ParseExternalInjectionAttribute(attribute, _type,
					injectedType => typeof(Delegate).IsAssignableFrom(injectedType)
						? EntryPointKind.Function
						: EntryPointKind.Instance, attribute.Instance);
			}
		}

		/// <summary>
		/// A type counts as in scope when its assembly was added by the user or is classified as
		/// Interface or Plugin; only then is its base type exported.
		/// </summary>
		private bool IsInScope()
		{
			// users should be able to provide additional assemblies to scan for attributes
			if (Root._docuDumper._additionalAssemblies.Contains(_type.Assembly))
			{
				return true;
			}

			var kind = Root._docuDumper.GetAssemblyKind(_type.Assembly);
			if (kind == AssemblyKind.Interface || kind == AssemblyKind.Plugin)
			{
				return true;
			}

			return false;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string BaseType { get; private set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public List<string> Interfaces { get; private set; }

		public int CompareTo(TypeInfoImpl other)
		{
			return StringComparer.Ordinal.Compare(Id, other.Id);
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public System.Collections.Generic.IEnumerable<Uri> AdditionalUris {
			get {
				IList<Uri> value;
				// A missing or empty link list returns null, so the property is left out of the
				// JSON.
				if (Root.ExternalDocumentationLinksForTypes.TryGetValue(_type, out value) && value != null && value.Count > 0) {
					return value;
				}
				return null;
			}
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public IEnumerable<string> CustomDocStrings
		{
			get
			{
				IList<string> value;
				// Doc strings follow the same rule: nothing registered, or an empty list, yields
				// null.
				if (Root.CustomDocStringsForTypes.TryGetValue(_type, out value) && value != null && value.Count > 0) {
					return value;
				}
				return null;
			}
		}
	}
}
