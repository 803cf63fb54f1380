using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.DeviceBinding;
using CodeBase.Mappings;
using CodeBase.Mappings.Verifiers;
using CodeBaseUI.Grid;
using Hadron.Bindings.Properties;
namespace Hadron.Bindings
{
	/// <summary>
	/// Different operations on how a quality is to be combined e.g AND, OR 
	/// </summary>
	public enum QualityGroupingLogic
	{
		/// <summary>
		/// AND and OR are the only two ways a quality group can be combined.
		/// </summary>
		AND,
		OR
	}
	/// <summary>
	/// Enumeration containing Types of Alarms
	/// </summary>
	public enum AlarmTypeEnum
	{
		/// <summary>
		/// The description attributes look up their text by these keys in Strings, so a renamed key
		/// needs a matching resource entry.
		/// </summary>
		[DescriptionLocalized( typeof( Strings ), "AlarmTypeEnum_GreaterThan" )]
		GreaterThan,
		[DescriptionLocalized( typeof( Strings ), "AlarmTypeEnum_LessThan" )]
		LessThan
	}
}
