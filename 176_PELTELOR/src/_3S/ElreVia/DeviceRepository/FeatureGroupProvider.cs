/*
 * Registers a device-management feature group and two boolean feature settings that belong to it.
 * One setting turns on simplified device handling and is on by default; the other enables the
 * repository dialog and is off by default. Each setting links to the group through
 * FeatureGroupProvider.TypeGuid, which reads the GUID from the group class's TypeGuid attribute.
 * The setting hooks pass values through unchanged, so the stored and reported values are exactly
 * what the user set.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;


namespace PELTELOR.ElreVia.DeviceRepository
{	
	/// <summary>
	/// Feature Group Provider for device management options.
	/// </summary>
	[TypeGuid("{398CB3B5-CD61-4e3b-8FB0-DE23E9A4769A}")]
	public class FeatureGroupProvider : IFeatureGroupProvider
	{
		#region IFeatureGroupProvider Members

		/// <summary>
		/// Fixed key of the group; the name and description come from localized strings.
		/// </summary>
		public string Id
		{
			get { return "device-management"; }
		}

		public string Name
		{
			get { return Strings.FeatureGroupProvider_Name; }
		}

		public string Description
		{
			get { return Strings.FeatureGroupProvider_Description; }
		}

		#endregion // IFeatureGroupProvider Members

		internal static Guid TypeGuid
		{
			get
			{
				// Reflection reads the class attribute on every call. Indexing the first entry
				// throws if the attribute is removed from the class, so it must stay.
				return ((TypeGuidAttribute)typeof(FeatureGroupProvider).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}
	} // End of class FeatureGroupProvider


	/// <summary>
	/// Feature Setting Provider for the simplified device management.
	/// </summary>
	[TypeGuid("{21F21860-E477-4c36-9257-56D5C38574A6}")]
	public class EnableSimplifiedDeviceHandlingFeatureSettingProvider : IFeatureSettingProvider
	{
		#region IFeatureSettingProvider Members

		public string Id
		{
			get { return "enable-simplified-device-handling"; }
		}

		/// <summary>
		/// Links to the group by the group's attribute GUID, not by its Id string.
		/// </summary>
		public Guid GroupProvider
		{
			get { return FeatureGroupProvider.TypeGuid; }
		}

		public string Name
		{
			get { return Strings.EnableSimplifiedDeviceHandlingFeatureSettingProvider_Name; }
		}

		public string Description
		{
			get { return Strings.EnableSimplifiedDeviceHandlingFeatureSettingProvider_Description; }
		}

		public bool DefaultValue
		{
			get { return true; }
		}

		public FeatureSettingAccess Access
		{
			get { return FeatureSettingAccess.Normal; }
		}

		/// <summary>
		/// Identity hooks: no value is rewritten before it is stored or after it is read, and
		/// nothing happens after a set.
		/// </summary>
		public bool HookBeforeSet(bool bValue)
		{
			return bValue;
		}

		public void HookAfterSet(bool bValue)
		{
		}

		public bool HookGet(bool bValue)
		{
			return bValue;
		}

		#endregion // IFeatureSettingProvider Members
	} // End of class EnableSimplifiedDeviceHandlingFeatureSettingProvider


	/// <summary>
	/// Feature Setting Provider for the repository dialog activation.
	/// </summary>
	[TypeGuid("{B9887316-5A29-4442-87C3-5DA9121AFFA8}")]
	public class EnableRepositoryDialogFeatureSettingsProvider : IFeatureSettingProvider
	{
		#region IFeatureSettingProvider Members

		public string Id
		{
			get { return "enable-repository-dialog"; }
		}

		public Guid GroupProvider
		{
			get { return FeatureGroupProvider.TypeGuid; }
		}

		public string Name
		{
			get { return Strings.EnableRepositoryDialogFeatureSettingsProvider_Name; }
		}

		public string Description
		{
			get { return Strings.EnableRepositoryDialogFeatureSettingsProvider_Description; }
		}

		public bool DefaultValue
		{
			// Off unless the user turns it on, unlike the simplified handling setting.
			get { return false; }
		}

		public FeatureSettingAccess Access
		{
			get { return FeatureSettingAccess.Normal; }
		}

		public bool HookBeforeSet(bool bValue)
		{
			return bValue;
		}

		public void HookAfterSet(bool bValue)
		{
		}

		public bool HookGet(bool bValue)
		{
			return bValue;
		}

		#endregion // IFeatureSettingProvider Members
	} // End of class EnableRepositoryDialogFeatureSettingsProvider
}
