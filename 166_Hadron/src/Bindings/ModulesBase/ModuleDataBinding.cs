/*
 * Binds a module device to a single diagnostic mapping variable, which is created in the
 * constructor and whose name is read and written through a string property. SetDeviceBinding hands
 * the meta object to both the binding and that variable.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.DeviceBinding;
using CodeBase.Mappings;
using CodeBase.Mappings.Verifiers;
namespace Hadron.Bindings.ModulesBase
{
	///<summary>
	///DataBinding for Modules
	///</summary>
	///<remarks>
	///
	///Containing following Mappings:
	///1) Diagnostic
	///
	///</remarks>
	[DeviceMatchAttribute( typeof( ModuleDeviceMatch ) )]
	[EverythingOrNothingAttribute]
	public sealed class ModuleDataBinding : IDeviceBinding
	{
		public ModuleDataBinding()
		{
			// Created once per binding here; the private setter leaves this constructor as the
			// only place that assigns it.
			DiagnosticMappingVariable = new MappingVariable( false, false, false, false, false, false, true, false );
		}

		/// <summary>
		/// Mapping for Diagnostic
		/// </summary>

		[MappingVariableNameVerifierAttribute( "DiagnosticMappingVariable" )]
		public string DiagnosticVariableName
		{
			get
			{
				return DiagnosticMappingVariable.VariableName;
			}
			set
			{
				DiagnosticMappingVariable.VariableName = value;
			}
		}
		[ParameterBindAttribute(0x80000016)]
		[MappingVariableAccessProviderAttribute]
		public MappingVariable DiagnosticMappingVariable
		{
			get;
			private set;
		}

		public IMetaObject MetaObject
		{
			get;
			private set;
		}

		public void SetDeviceBinding(IMetaObject metaObject)
		{
			MetaObject = metaObject;
			// The variable receives the same meta object as the binding itself, keeping the two
			// tied together.
			DiagnosticMappingVariable.SetMetaObject( metaObject );
		}
	}
}
