/*
 * Keeps the diagnostic-variable store informed of object changes and supplies diagnostic variables
 * contributed by plugins. BaseUpdateDiagnosticVariable registers itself with the store. On each
 * object add, rename or removal, it asks IsUpdateDiagnosticVariable whether to flag the store for
 * an update, and the base answer is always yes. UpdateDiagnosticVaribleFromPlugins narrows that to
 * objects some plugin's device adapter accepts, building one descriptor per plugin provider from
 * its assembly. Its GetVariables turns each diagnostic device below a target into a global
 * variable declaration and stores the variable name on the device.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using CodeBase.DeviceBinding;
using CodeBase.Gvl;
using CodeBase.Objects;
using CodeObject;
using CommunityToolkit.Diagnostics;
using NetExtensions;
using static Protocols.AP;
using static Protocols.SystemInstances;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using Utility;

namespace Protocols.Diagnostic
{
	public abstract class BaseUpdateDiagnosticVariable : ISystemInstanceRequiresInitialization, IDiagnosticVariable
	{
		public abstract IEnumerable<IVarDeclaration> GetVariables(IMetaObjectStub targetStub, DiagnosticKind diagnosticKind, string gvlName);

		/// <summary>
		/// Each call subscribes another set of object-manager handlers, since event subscriptions
		/// accumulate.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			AttachStoreDiagnosticVariable();
			AttachObjectManager();
		}

		/// <summary>
		/// Overridden to limit which objects flag the store; this base version flags on every add,
		/// rename and removal.
		/// </summary>
		public virtual bool IsUpdateDiagnosticVariable(int projectHandle, Guid objectGuid)
		{
			return true;
		}

		private void AttachStoreDiagnosticVariable()
		{
			AP.StoreDiagnosticVariable.Add(this);
		}

		private void AttachObjectManager()
		{
			var objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			objectManager.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
			objectManager.ObjectRenamed += new ObjectRenamedEventHandler(OnObjectRenamed);
			objectManager.ObjectRemoving += new ObjectCancelEventHandler(OnObjectRemoving);
		}

		private void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			if (IsUpdateDiagnosticVariable(e.ProjectHandle, e.ObjectGuid))
			{
				AP.StoreDiagnosticVariable.NeedUpdate();
			}
		}

		private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			if (IsUpdateDiagnosticVariable(e.ProjectHandle, e.ObjectGuid))
			{
				AP.StoreDiagnosticVariable.NeedUpdate();
			}
		}

		/// <summary>
		/// Only flags the store; the cancelable removal is never cancelled here.
		/// </summary>
		private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			if (IsUpdateDiagnosticVariable(e.ProjectHandle, e.ObjectGuid))
			{
				AP.StoreDiagnosticVariable.NeedUpdate();
			}
		}

	}

	/// <summary>
	/// Describes one plugin provider; the Guard checks throw argument exceptions for a null or
	/// empty title or null binding types.
	/// </summary>
	class DiagnosticVariableFromPlugin
	{
		public DiagnosticVariableFromPlugin(string title, DiagnosticKind diagnosticKind, IEnumerable<Type> deviceBindingTypes)
		{
			Guard.IsNotNullOrEmpty(title, nameof(title));
			Guard.IsNotNull(deviceBindingTypes, nameof(deviceBindingTypes));

			Title = title;
			DiagnosticKind = diagnosticKind;
			DeviceBindingTypes = deviceBindingTypes.ToReadOnlyCollection();
		}

		public string Title { get; }
		public DiagnosticKind DiagnosticKind { get; }
		public IList<Type> DeviceBindingTypes { get; }
		public override string ToString()
		{
			return Title;
		}
	}

	[TypeGuid("{a555b04d-80eb-4708-bef3-b371de2e9952}")]
	[SystemInterface("UpdateDiagnosticVaribleFromPlugins")]
	public class UpdateDiagnosticVaribleFromPlugins : BaseUpdateDiagnosticVariable
	{
		/// <summary>
		/// Built once, on first access, by the static factory; Lazy's default mode is thread-safe,
		/// so concurrent first callers share one list.
		/// </summary>
		private readonly Lazy<IList<DiagnosticVariableFromPlugin>> lazyDiagnosticVariableFromPlugins = new Lazy<IList<DiagnosticVariableFromPlugin>>(CreateDiagnosticVariableFromPlugins);
		private IList<DiagnosticVariableFromPlugin> DiagnosticVariableFromPlugins => lazyDiagnosticVariableFromPlugins.Value;

		public override IEnumerable<IVarDeclaration> GetVariables(IMetaObjectStub targetStub, DiagnosticKind diagnosticKind, string gvlName)
		{
			Guard.IsNotNull(targetStub, nameof(targetStub));
			Guard.IsNotNull(gvlName, nameof(gvlName));
			// Deferred: nothing is loaded or saved until the result is enumerated, and each
			// enumeration loads again and may save devices again. Only plugins whose kind matches
			// diagnosticKind are used, each through a fresh adapter.
			IEnumerable<IVarDeclaration> variables = from adapter in GetDiagnosticVariableFromPlugins(diagnosticKind).Select(CreateDeviceAdapter)
													 from varDeclaraion in GetVariables(adapter, targetStub, gvlName)
													 select varDeclaraion;
			return variables;
		}

		public override bool IsUpdateDiagnosticVariable(int projectHandle, Guid objectGuid)
		{
			var stub = Stubber.ToStub(projectHandle, objectGuid);
			// Any stops at the first adapter that accepts the stub, and since Select is lazy,
			// adapters after it are never built.
			bool updateNeeded = (from adapter in DiagnosticVariableFromPlugins.Select(CreateDeviceAdapter)
								 where adapter.IsValidDevice(stub)
								 select adapter).Any();
			return updateNeeded;
		}

		private static DeviceAdapter CreateDeviceAdapter(DiagnosticVariableFromPlugin diagFromPlugin)
		{
			return new DeviceAdapter(diagFromPlugin.DeviceBindingTypes);
		}

		private IEnumerable<DiagnosticVariableFromPlugin> GetDiagnosticVariableFromPlugins(DiagnosticKind diagnosticKind)
		{
			return DiagnosticVariableFromPlugins.Where(d => d.DiagnosticKind== diagnosticKind);
		}

		private IEnumerable<IVarDeclaration> GetVariables(DeviceAdapter deviceAdapter, IMetaObjectStub targetStub, string gvlName)
		{
			var devicesWithDiag = deviceAdapter.LoadDevicesFrom(targetStub, false, true).OfType<IDeviceDiagnostic>();
			foreach (var withDiag in devicesWithDiag)
			{
				// For gvlName "GVL_Diag" and a device named "Drive1", the full name becomes
				// "GVL_Diag.DG_Drive1".
				var varName = StringUtil.FormatStr("DG_{0}", withDiag.MetaObject.Name);
				var completeVarName = gvlName + "." + varName;
				var varType = deviceAdapter.GetCustomTag(withDiag, "DiagnosticVarType");
				// Saves only when the stored name differs, so unchanged names cause no device
				// writes on later runs.
				if (withDiag.DiagnosticVariable != completeVarName)
				{
					withDiag.DiagnosticVariable = completeVarName;
					deviceAdapter.SaveDevice(withDiag);
				}
				yield return new GvlVarDeclaration(completeVarName, varType);
			}
		}

		private static IList<DiagnosticVariableFromPlugin> CreateDiagnosticVariableFromPlugins()
		{
			var diagnosticVariableFromPlugins = AP.CreateDiagnosticVariableFormPluginProviders().Select(CreateDiagnosticVariableFromPlugin).ToReadOnlyCollection();
			return diagnosticVariableFromPlugins;
		}

		private static DiagnosticVariableFromPlugin CreateDiagnosticVariableFromPlugin(IDiagnosticVariableFormPluginProvider provider)
		{
			var providerAssembly = provider.GetType().Assembly;
			// When the assembly has no title attribute or an empty one, its full name is used, so
			// the title is never empty.
			var attributeTitle = providerAssembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
			var title = string.IsNullOrEmpty(attributeTitle) ? providerAssembly.FullName : attributeTitle;
			// Keeps only binding types implementing IDeviceDiagnostic, matching the OfType filter
			// that GetVariables applies to loaded devices.
			var deviceBindingTypes = DeviceBindingScan.GetTypesFromAssembly(providerAssembly).Where(deviceBindingType => typeof(IDeviceDiagnostic).IsAssignableFrom(deviceBindingType));
			var variableFromPlugin = new DiagnosticVariableFromPlugin(title, provider.DiagnosticKind, deviceBindingTypes);
			return variableFromPlugin;
		}

	}
}
