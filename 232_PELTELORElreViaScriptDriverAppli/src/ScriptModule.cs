/*
 * Wraps composer module declarations, and the data of one module instance, in objects that scripts
 * can use. ScriptModule can only be created through CreateScriptModule, which returns the script
 * engine's extended object for it. Its list properties read the module again on every access and
 * map each declaration through a wrapper constructor into a fresh Python-style list. The parameter
 * and I/O wrappers read only declaration data. Their Instance subclasses also keep the parent
 * module instance with its project handle and guid, reload it when needed, and write changes on a
 * writable copy inside a CommitWrapper scope.
 */
using System;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ApplicationComposerAlarmGenerator;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
	/// <summary>
	/// Script-level view of one IModule. Every property reads through m_Module when it is called,
	/// so later changes to the module show up on the next read.
	/// </summary>
	public class ScriptModule : IScriptModule2
	{

		#region construction and destruction
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="md">Corresponding IModule object</param>
		private ScriptModule(IModule md)
		{
			// Precondition: md must be non-null, because every member dereferences m_Module
			// without checking it.
			m_Module = md;
		}
		#endregion

		#region properties
		/// <summary>
		/// return Corresponding IModule object
		/// </summary>
		public IModule Module
		{
			get { return m_Module; }
		}
		#endregion

		/// <summary>
		/// construct a script level wrapper around the module <paramref name="md"/> 
		/// </summary>
		public static IExtendedObject<IScriptModule> CreateScriptModule(IModule md)
		{
			// The constructor is private, so this is the only way to get a ScriptModule, and
			// callers receive the engine's extended object rather than the instance itself.
			return new ScriptModule(md).Extender;
		}

		#region IScriptModule Members

		/// <summary>
		/// name of module
		/// </summary>
		public string name
		{
			get
			{
				return m_Module.ModuleName;
			}
		}


		public string qualified_name
		{
			get
			{
				// The path is resolved against the primary project's handle, not a handle stored
				// with the module, and is computed again on every read.
				return APEnvironment.ComposerHelper.GeneratorHelpers.GetQualifiedModulePath(APEnvironment.Engine.Projects.PrimaryProject.Handle, Module);
			}
		}

		/// <summary>
		/// list of parameters
		/// </summary>
		public IList<IScriptModuleParameter> parameters
		{
			get
			{
				// Each read builds a new list with one new ScriptModuleParameter per entry of
				// m_Module.Params, in the same order. These wrappers carry declarations only, so
				// their get_value returns the declared initial value and not a per-instance value.
				return SDH.CreatePythonListOfTpye<IScriptModuleParameter>(Fun.Map<IModuleParamDecl, ScriptModuleParameter>(dcl => new ScriptModuleParameter(dcl), m_Module.Params));
			}
		}


		/// <summary>
		/// list of ios
		/// </summary>
		public IList<IScriptModuleIo> ios
		{
			get
			{
				// Each read gives new ScriptModuleIo wrappers. Since they are not bound to an
				// instance, get_display_mapping on them returns an empty string.
				return SDH.CreatePythonListOfTpye<IScriptModuleIo>(Fun.Map<IModuleIoDecl, ScriptModuleIo>(dcl => new ScriptModuleIo(dcl), m_Module.Ios));
			}
		}



		/// <summary>
		/// list of slots
		/// </summary>
		public IList<IScriptModuleSlot> slots
		{
			get
			{
				// A fresh list is built per read, so keeping a reference to it does not track
				// later changes to the module's slots.
				return SDH.CreatePythonListOfTpye<IScriptModuleSlot>(Fun.Map<IModuleSlotDecl, ScriptModuleSlot>(dcl => new ScriptModuleSlot(dcl), m_Module.Slots));
			}
		}

		public IList<IScriptModuleInstRef> inst_refs
		{
			get
			{
				// One new ScriptModuleInstRef per InstanceRefs entry, rebuilt on every read.
				return SDH.CreatePythonListOfTpye<IScriptModuleInstRef>(Fun.Map<IModuleInstRefDecl, ScriptModuleInstRef>(dcl => new ScriptModuleInstRef(dcl), m_Module.InstanceRefs));
			}
		}

		public IList<IScriptModuleVarArray> var_arrays
		{
			get
			{
				// One new ScriptModuleVarArray per VarArrays entry, rebuilt on every read.
				return SDH.CreatePythonListOfTpye<IScriptModuleVarArray>(Fun.Map<IModuleVarArray, ScriptModuleVarArray>(dcl => new ScriptModuleVarArray(dcl), m_Module.VarArrays));
			}
		}

		/// <summary>
		/// top level information
		/// </summary>
		public IScriptModuleToplevelInfo toplevel_info
		{
			get
			{
				// Returns null when the module has no toplevel info. meta_data and
				// iec_declaration, by contrast, always return a wrapper, whatever they wrap.
				if (m_Module.ToplevelInfo != null)
					return new ScriptModuleToplevelInfo(m_Module.ToplevelInfo);
				else
					return null;
			}
		}

		public IScriptModuleMetaData meta_data
		{
			get
			{
				return new ScriptModuleMetaData(m_Module.MetaData);
			}
		}

		public IList<IScriptModuleProxy> proxies
		{
			get
			{
				return SDH.CreatePythonListOfTpye<IScriptModuleProxy>(Fun.Map<IModuleProxyDecl, ScriptModuleProxy>(dcl => new ScriptModuleProxy(dcl), m_Module.ProxyDecls));
			}
		}

		/// <summary>
		/// access to iec declaration
		/// </summary>
		public IScriptModuleIECDecl iec_declaration
		{
			get
			{
				return new ScriptModuleIECDecl(m_Module.FBDeclaration);
			}
		}

		public bool is_param_page_disabled
		{
			// The page counts as disabled whenever the DisableParams bit is set, no matter which
			// other flag bits are also set.
			get { return (m_Module.Flags & EModuleFlags.DisableParams) != 0; }
		}

		public bool is_toplevel_page_disabled
		{
			get { return (m_Module.Flags & EModuleFlags.DisableToplevel) != 0; }
		}

		/// <summary>
		/// get access to the generator data for the device generator
		/// </summary>
		public IScriptModuleDeviceGeneratorData device_generator_data
		{
			get 
			{
				// Extension declarations are looked up by string key. A missing entry, or one that
				// is not an IDevGenDecl, makes `as` yield null, and the property then returns
				// null.
				IDevGenDecl dl = m_Module.GetExtensionDecl(DEV_GEN_ID) as IDevGenDecl;
				if (dl != null)
					return new ScriptModuleDeviceGeneratorData(dl);
				else
					return null;
			}
		}

		/// <summary>
		/// Key under which the device generator extension declaration is stored on a module.
		/// </summary>
		public static readonly string DEV_GEN_ID = "dvg";

        /// <summary>
        /// Key under which the alarm extension declaration is stored. It must match exactly what
        /// GetExtensionDecl expects.
        /// </summary>
        public static readonly string ALARM_GEN_ID = "alg.AlarmDecl";

        public IScriptModuleAlarmGeneratorData alarm_generator_data
        {
			get
			{
				// Same lookup pattern as device_generator_data. The wrapper is also given the
				// primary project's handle.
				IAlarmExtensionDecl dl = m_Module.GetExtensionDecl(ALARM_GEN_ID) as IAlarmExtensionDecl;
				if (dl != null)
					return new ScriptModuleAlarmGeneratorData(dl, APEnvironment.Engine.Projects.PrimaryProject.Handle);
				else
					return null;
			}
		}

		#endregion

		#region IExtendedObject<IScriptModule> Members

		public IExtendedObject<IScriptModule> Extender
		{
			get
			{
				// A new extended object is created on every read. Two of them compare equal only
				// through the Equals overloads below, which compare the wrapped modules.
				return APEnvironment.ScriptEngine.CreateExtendedObject<IScriptModule>(this);
			}
		}

		#endregion

		#region IEquatable<IScriptModule> Members

		public bool Equals(IScriptModule other)
		{
			// Two ScriptModule wrappers are equal when their modules are equal. Any other
			// IScriptModule falls back to object.Equals, which is reference equality.
			if (other is ScriptModule)
				return m_Module.Equals((other as ScriptModule).m_Module);
			else
				return base.Equals(other);
		}

		#endregion

		#region IEquatable<IExtendedObject<IScriptModule>> Members

		public bool Equals(IExtendedObject<IScriptModule> other)
		{
			// other must be non-null, since its BaseObject is read before any type test. The
			// extended object is unwrapped and compared like the raw wrapper.
			if (other.BaseObject is ScriptModule)
				return m_Module.Equals((other.BaseObject as ScriptModule).m_Module);
			else
				return base.Equals(other.BaseObject);
		}

		#endregion

		#region Object Overrides
		public override bool Equals(object obj)
		{
			// Routes both the raw wrapper and its extended form to the typed overloads, so either
			// one can equal this object. Anything else gives false.
			if (obj is IScriptModule)
				return Equals((IScriptModule)obj);
			else if (obj is IExtendedObject<IScriptModule>)
				return Equals((IExtendedObject<IScriptModule>)obj);
			else
				return false;
		}

		public override int GetHashCode()
		{
			// Hashing the module keeps hash codes consistent with Equals for wrappers around equal
			// modules.
			return m_Module.GetHashCode();
		}
		#endregion


		#region data
		protected IModule m_Module;
		#endregion
	}

	/// <summary>
	/// A parameter bound to one module instance. Reads prefer the value stored on the instance over
	/// the declared initial value, and writes go to the instance.
	/// </summary>
	public class ScriptModuleParameterInstance : ScriptModuleParameter, IScriptModuleParameterInstance2
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="decl">Declaration of the parameter in the parent</param>
		/// <param name="parentMio">Parent module instance object this parameter instance belongs to</param>
		public ScriptModuleParameterInstance(IModuleParamDecl decl, IModuleInstanceObject parentMio)
			: base(decl)
		{
			// If parentMio or its MetaObject is null, the fields keep their defaults (null,
			// Guid.Empty, -1). ModuleInstanceObject then stays null, get_value falls back to the
			// declaration, and set_value does nothing.
			if (parentMio != null && parentMio.MetaObject != null)
			{
				m_mio = parentMio;
				m_gdMio = parentMio.MetaObject.ObjectGuid;
				m_nProjMio = parentMio.MetaObject.ProjectHandle;
			}
		}

		protected IModuleInstanceObject m_mio;
		protected Guid m_gdMio = Guid.Empty;
		protected int m_nProjMio = -1;
		/// <summary>
		/// Returns the module instance object this parameter instance belongs to
		/// </summary>
		public IModuleInstanceObject ModuleInstanceObject
		{
			get
			{
				// A cached object whose MetaObject has become null is reloaded by its stored
				// project handle and guid. If that lookup returns null, later calls see no
				// instance.
				if (m_mio != null && m_mio.MetaObject == null)
				{
					m_mio = SDH.GetObjToRead<IModuleInstanceObject>(m_nProjMio, m_gdMio);
				}
				return m_mio;
			}
		}

		/// <summary>
		/// This hides get_value rather than overriding it, so a call through a
		/// ScriptModuleParameter reference returns the declared initial value.
		/// </summary>
		public new string get_value()
		{
			if (ModuleInstanceObject != null)
			{
				// Stored values are matched to the declaration Id ignoring case, so DeclId "SPEED"
				// matches Id "Speed". If nothing matches, the initial value is returned.
				IParamValue pv = Fun.Find<IParamValue>(p=>string.Compare(p.DeclId,m_ParDecl.Id,StringComparison.InvariantCultureIgnoreCase)==0, ModuleInstanceObject.ParameterValues);
				if (pv != null)
					return pv.Value;
			}
			return base.get_value();
		}

		public void set_value(string value)
		{
			if (ModuleInstanceObject != null)
			{
				// The write goes to a writable copy fetched by handle and guid, not to the cached
				// read object.
				IModuleInstanceObject mio = SDH.GetObjToWrite<IModuleInstanceObject>(ModuleInstanceObject.MetaObject.ProjectHandle, ModuleInstanceObject.MetaObject.ObjectGuid);
				if (mio != null)
				{
					using (new CommitWrapper(mio.MetaObject))
					{
						// remove value if existing
						if (Fun.Find<IParamValue>(p => string.Compare(p.DeclId, id, StringComparison.InvariantCultureIgnoreCase) == 0, mio.ParameterValues) != null)
							mio.RemoveParamValue(id);
						// Because any existing value is removed first, with the same
						// case-insensitive match, the instance ends up holding one value for this
						// id.
						mio.SetParamValue(new ParamValue(id, value));
					}
				}
			}
		}

		public string get_initial_value()
		{
			// Always the declaration's value, even when the instance stores its own.
			return base.get_value();
		}
	}

	/// <summary>
	/// Declaration-only wrapper for a module parameter. It is shared with
	/// ScriptModuleParameterInstance through the protected m_ParDecl.
	/// </summary>
	public class ScriptModuleParameter : IScriptModuleParameter3
	{
		/// <summary>
		/// construct a script level wrapper around the parameter declaration in a module
		/// </summary>
		/// <param name="decl">the parameter declaration to wrap</param>
		public ScriptModuleParameter(IModuleParamDecl decl)
		{
			m_ParDecl = decl;
		}

		#region IScriptModuleParameter Members
		/// <summary>
		/// name of parameter
		/// </summary>
		public string name
		{
			get
			{
				return m_ParDecl.Name;
			}
		}
		/// <summary>
		/// description of parameter
		/// </summary>
		public string description
		{
			get
			{
				return m_ParDecl.Description;
			}
		}
		/// <summary>
		/// unique ID of parameter
		/// </summary>
		public string id
		{
			get
			{
				return m_ParDecl.Id;
			}
		}
		/// <summary>
		/// Returns the value of the parameter
		/// </summary>
		public string get_value()
		{
			// Only the declared initial value. Per-instance values come from
			// ScriptModuleParameterInstance.
			return m_ParDecl.InitialValue;
		}

		/// <summary>
		/// Type of parameter
		/// </summary>
		public string type
		{
			get
			{
				return m_ParDecl.Type;
			}
		}

		public string var_path
		{
			get
			{
				return m_ParDecl.VarPath;
			}
		}

		public bool Equals(IScriptModuleParameter other)
		{
			// Equal when the wrapped declarations are equal. Other implementations use reference
			// equality.
			if (other is ScriptModuleParameter)
				return m_ParDecl.Equals((other as ScriptModuleParameter).m_ParDecl);
			else
				return base.Equals(other);
		}

		#endregion

		#region Object overrids
		public override bool Equals(object obj)
		{
			if (obj is IScriptModuleParameter)
				return Equals((IScriptModuleParameter)obj);
			else
				return false;
		}

		public override int GetHashCode()
		{
			return m_ParDecl.GetHashCode();
		}
		#endregion


		#region IScriptModuleParameter3 Members

		public string minimum
		{
			get {
				// Min exists only on IModuleParamDecl3. Both an older declaration and a null Min
				// give an empty string, so scripts never receive null here.
				if (m_ParDecl is IModuleParamDecl3)
				{
					if (((IModuleParamDecl3)m_ParDecl).Min == null)
						return string.Empty;
					return ((IModuleParamDecl3)m_ParDecl).Min;
				}
				return string.Empty;
			}
		}

		public string maximum
		{
			get {
				if (m_ParDecl is IModuleParamDecl3)
				{
					if (((IModuleParamDecl3)m_ParDecl).Max == null)
						return string.Empty;
					return ((IModuleParamDecl3)m_ParDecl).Max;
				}
				return string.Empty;
			}
		}

		public string group_id
		{
			get {
				// Group data exists only on IModuleParamDecl4. A missing interface or a null
				// GroupID both map to an empty string.
				IModuleParamDecl4 o = m_ParDecl as IModuleParamDecl4;
				if (o != null)
					return o.GroupID ?? string.Empty;
				else
					return string.Empty;
			}
		}

		public string group_name
		{
			get {
				IModuleParamDecl4 o = m_ParDecl as IModuleParamDecl4;
				if (o != null)
					return o.GroupName ?? string.Empty;
				else
					return string.Empty;
			}
		}

		#endregion

		#region data
		protected IModuleParamDecl m_ParDecl;
		#endregion
	}

	/// <summary>
	/// An I/O bound to one module instance. It can read the instance's mapping and replace it with
	/// a void, missing, direct, channel or expression connection.
	/// </summary>
	public class ScriptModuleIoInstance : ScriptModuleIo, IScriptModuleIoInstance
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="decl">Declaration of this I/O</param>
		public ScriptModuleIoInstance(IModuleIoDecl decl, IModuleInstanceObject parentMio)
			: base(decl)
		{
			// Same binding rule as the parameter instance. Without a usable parent, every mapping
			// setter does nothing and the display falls back to the base.
			if (parentMio != null && parentMio.MetaObject != null)
			{
				m_mio = parentMio;
				m_gdMio = parentMio.MetaObject.ObjectGuid;
				m_nProjMio = parentMio.MetaObject.ProjectHandle;
			}
		}

		protected IModuleInstanceObject m_mio;
		protected Guid m_gdMio = Guid.Empty;
		protected int m_nProjMio = -1;
		/// <summary>
		/// Returns the module instance object
		/// </summary>
		public IModuleInstanceObject ModuleInstanceObject
		{
			get
			{
				if (m_mio != null && m_mio.MetaObject == null)
				{
					m_mio = SDH.GetObjToRead<IModuleInstanceObject>(m_nProjMio, m_gdMio);
				}
				return m_mio;
			}
		}

		public new string get_display_mapping()
		{
			if (ModuleInstanceObject != null)
			{
				// With an instance, a missing mapping entry shows the localized missing text.
				// Otherwise the connection's own Display text is shown.
				IIoMapping mapping = Fun.Find<IIoMapping>(m => string.Compare(m.DeclId, m_IoDecl.Id, StringComparison.InvariantCultureIgnoreCase) == 0, ModuleInstanceObject.IoMapping);
				if (mapping == null)
					return ScriptStrings.MI_IoMissing_Display;
				else
					return mapping.Connection.Display();
			}
			return base.get_display_mapping();
		}

        private void RemoveMappingIfSet(IModuleInstanceObject mioW, string stId)
		{
            // The entry is matched by id ignoring case and removed only when it exists.
            IIoMapping mapping = Fun.Find<IIoMapping>(m => string.Compare(m.DeclId, stId, StringComparison.InvariantCultureIgnoreCase) == 0, mioW.IoMapping);
            if (mapping != null)
            {
                mioW.RemoveIoMapping(stId);
            }
		}

		public void set_void_mapping()
		{
			if (ModuleInstanceObject != null)
			{
				IModuleInstanceObject mioW = SDH.GetObjToWrite<IModuleInstanceObject>(ModuleInstanceObject.MetaObject.ProjectHandle, ModuleInstanceObject.MetaObject.ObjectGuid);
				if (mioW != null)
				{
					using (new CommitWrapper(mioW.MetaObject))
					{
						// Replaces the current mapping with a void connection and passes the
						// stored project handle along.
						APEnvironment.ComposerHelper.ModuleHelpers.ChangeIOMapping(new IoVoidConnection(), m_IoDecl, mioW, m_nProjMio);
					}
				}
			}
		}

		public void set_missing_mapping()
		{
			if (ModuleInstanceObject != null)
			{
				IModuleInstanceObject mioW = SDH.GetObjToWrite<IModuleInstanceObject>(ModuleInstanceObject.MetaObject.ProjectHandle, ModuleInstanceObject.MetaObject.ObjectGuid);
				if (mioW != null)
				{
					using (new CommitWrapper(mioW.MetaObject))
					{
						// The mapping is first set to void and its entry then removed, so
						// get_display_mapping afterwards reports the missing text.
						APEnvironment.ComposerHelper.ModuleHelpers.ChangeIOMapping(new IoVoidConnection(), m_IoDecl, mioW, m_nProjMio);
						RemoveMappingIfSet(mioW, id);
					}
				}
			}
		}

		public void set_direct_mapping(IScriptModuleIoInstance other)
		{
			// Needs the helper to support IModuleHelpers2 for the relative path; otherwise the
			// call does nothing. other must be a ScriptModuleIoInstance, since it is cast with
			// `as` and dereferenced.
			if (ModuleInstanceObject != null && 
				APEnvironment.ComposerHelper.ModuleHelpers is IModuleHelpers2)
			{
				IModuleInstanceObject mioOther = (other as ScriptModuleIoInstance).ModuleInstanceObject;
				if (mioOther == null) return;
				// Relative path from this instance to the other one. A null path stops the call
				// before anything is written. The path is split on '/'.
				string s = (APEnvironment.ComposerHelper.ModuleHelpers as IModuleHelpers2).GetRelativePath(ModuleInstanceObject, mioOther);
				if (s == null) return;
				DPath p = new DPath(s, '/');

				// The other side's mapping is cleared first (set void, then remove) and committed
				// in its own scope, before this side is written.
				IModuleInstanceObject m = SDH.GetObjToWrite<IModuleInstanceObject>(mioOther.MetaObject.ProjectHandle, mioOther.MetaObject.ObjectGuid);
				using (new CommitWrapper(m))
				{
					if (m != null)
					{
						// remove existing mapping
						APEnvironment.ComposerHelper.ModuleHelpers.ChangeIOMapping(new IoVoidConnection(), ((other as ScriptModuleIoInstance).m_IoDecl), m, m_nProjMio);
                        RemoveMappingIfSet(m, (other as ScriptModuleIoInstance).m_IoDecl.Id);
					}
				}

				// A fresh writable copy of this instance is fetched after the other side has been
				// committed. It then receives a direct connection that names the other I/O's id.
				m = SDH.GetObjToWrite<IModuleInstanceObject>(ModuleInstanceObject.MetaObject.ProjectHandle, ModuleInstanceObject.MetaObject.ObjectGuid);
				using (new CommitWrapper(m))
				{
					if (m != null)
					{
						APEnvironment.ComposerHelper.ModuleHelpers.ChangeIOMapping(new IoDirectConnection(p, other.id), m_IoDecl, m, m_nProjMio);
					}
				}
			}
		}

		public void set_io_channel_mapping(string channel)
		{
			if (ModuleInstanceObject != null)
			{
				IModuleInstanceObject mioW = SDH.GetObjToWrite<IModuleInstanceObject>(ModuleInstanceObject.MetaObject.ProjectHandle, ModuleInstanceObject.MetaObject.ObjectGuid);
				if (mioW != null)
				{
					using (new CommitWrapper(mioW.MetaObject))
					{
						// The channel text is parsed into a connection before the write, inside
						// the commit scope.
						APEnvironment.ComposerHelper.ModuleHelpers.ChangeIOMapping(IoChannel.Parse(channel), m_IoDecl, mioW, m_nProjMio);
					}
				}
			}
		}

		public void set_expression_mapping(string expression)
		{
			if (ModuleInstanceObject != null)
			{
				IModuleInstanceObject mioW = SDH.GetObjToWrite<IModuleInstanceObject>(ModuleInstanceObject.MetaObject.ProjectHandle, ModuleInstanceObject.MetaObject.ObjectGuid);
				if (mioW != null)
				{
					using (new CommitWrapper(mioW.MetaObject))
					{
						// The expression text is parsed into a connection and written like the
						// other mapping kinds.
						APEnvironment.ComposerHelper.ModuleHelpers.ChangeIOMapping(IoExpression.Parse(expression), m_IoDecl, mioW, m_nProjMio);
					}
				}
			}
		}
	}

	/// <summary>
	/// Declaration-only I/O wrapper. It is shared with ScriptModuleIoInstance through the protected
	/// m_IoDecl.
	/// </summary>
	public class ScriptModuleIo : IScriptModuleIo
	{
		/// <summary>
		/// construct a script level wrapper around the io declaration <paramref name="decl"/>
		/// </summary>
		public ScriptModuleIo(IModuleIoDecl decl)
		{
			m_IoDecl = decl;
		}
		#region IScriptModuleIo Members
		/// <summary>
		/// name of Io
		/// </summary>
		public string name
		{
			get
			{
				// Returns the display name, not the Id used for mapping lookups.
				return m_IoDecl.DisplayName;
			}
		}
		/// <summary>
		/// description of Io
		/// </summary>
		public string description
		{
			get
			{
				return m_IoDecl.Description;
			}
		}
		/// <summary>
		/// unique ID of Io
		/// </summary>
		public string id
		{
			get
			{
				return m_IoDecl.Id;
			}
		}
		/// <summary>
		/// Returns if this I/O is an output
		/// </summary>
		public bool is_output
		{
			// is_output and is_input are separate tests, so for any Dir other than Output or Input
			// both are false.
			get { return m_IoDecl.Dir == EModuleIo.Output; }
		}
		/// <summary>
		/// Returns if this I/O is an input
		/// </summary>
		public bool is_input
		{
			get { return m_IoDecl.Dir == EModuleIo.Input; }
		}

		public string get_display_mapping()
		{
			// A declaration alone has no mapping, so the text is empty.
			return string.Empty;
		}

		/// <summary>
		/// Type of variable, e.g. BOOL
		/// </summary>
		public string type
		{
			get { return m_IoDecl.Type; }
		}

		/// <summary>
		/// Path on which this IO variable is projected
		/// </summary>
		public string var_path
		{
			get { return m_IoDecl.VarPath; }
		}

		public bool Equals(IScriptModuleIo other)
		{
			// Equal when the wrapped declarations are equal. Other implementations use reference
			// equality.
			if (other is ScriptModuleIo)
				return m_IoDecl.Equals((other as ScriptModuleIo).m_IoDecl);
			else
				return base.Equals(other);
		}

		public override bool Equals(object obj)
		{
			if (obj is IScriptModuleIo)
				return Equals((IScriptModuleIo)obj);
			else
				return false;
		}

		public override int GetHashCode()
		{
			return m_IoDecl.GetHashCode();
		}

		#endregion

		#region data
		protected IModuleIoDecl m_IoDecl;
		#endregion
	}
}
