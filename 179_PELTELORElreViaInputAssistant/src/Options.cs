/*
 * Registers a "smart-coding" feature group and a "show-system-symbols" boolean setting that
 * belongs to it. The setting finds its group through the Guid in the group class's TypeGuid
 * attribute. Display names and descriptions are looked up from the Strings resources each time
 * they are read.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using System;
namespace PELTELOR.ElreVia.InputAssistant
{
	[TypeGuid("{40B5E8E1-BCBB-4766-AC6A-EA7EEBABCE10}")]
	public class SmartCodingFeatureGroupProvider : IFeatureGroupProvider
	{
		/// <summary>
		/// This fixed Id is distinct from the TypeGuid, which is what settings use to refer to the
		/// group.
		/// </summary>
		public string Id { get { return "smart-coding"; } }
		public string Name { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SmartCodingFeatureGroup_Name"); } }
		public string Description { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SmartCodingFeatureGroup_Description"); } }

		internal static Guid TypeGuid
		{
			get
			{
				// Reads the TypeGuid attribute through reflection. Index 0 exists because the
				// attribute is declared on this class; removing it would make this throw.
				return ((TypeGuidAttribute)(typeof(SmartCodingFeatureGroupProvider).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;
			}
		}
	}

	[TypeGuid("{39D5386E-B54D-48b0-87CD-6D6E1735B0CC}")]
	public class ShowSystemSymbolsFeatureSettingProvider : IFeatureSettingProvider
	{
		public string Id { get { return "show-system-symbols"; } }
		/// <summary>
		/// Returning the group's TypeGuid is what places this setting under smart-coding.
		/// </summary>
		public Guid GroupProvider { get { return SmartCodingFeatureGroupProvider.TypeGuid; } }
		public string Name { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ShowSystemSymbolsFeatureSettingProvider_Name"); } }
		public string Description { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ShowSystemSymbolsFeatureSettingProvider_Description"); } }
		/// <summary>
		/// The setting is off unless changed.
		/// </summary>
		public bool DefaultValue { get { return false; } }
		public FeatureSettingAccess Access { get { return FeatureSettingAccess.Default; } }
		/// <summary>
		/// The hooks pass the value through unchanged, so nothing is altered before a set, after a
		/// set or on a get.
		/// </summary>
		public bool HookBeforeSet(bool bValue) { return bValue; }
		public void HookAfterSet(bool bValue) { }
		public bool HookGet(bool bValue) { return bValue; }
	}
}
