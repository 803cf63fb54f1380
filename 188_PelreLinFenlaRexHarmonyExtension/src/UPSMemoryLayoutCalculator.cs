/*
 * Copies memory area sizes from a device's custom description into an application's target
 * settings, for devices matching AX8_LINUX_DEVICE_SERIES. UpdateMemoryAreaSettingsForAX8 finds the
 * root controller and checks it. It then chooses the ups or non-ups key set from parameter
 * UPS_PARAMETER_ID and reads six values from the memory_layout custom section. ModifyAreaSetting
 * writes each value into area_1 or area_2 under memory-layout/areas, with one call per setting, so
 * one failure does not stop the rest.
 */
using System;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.CommonUtilities.Utility;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.HarmonyExtension.LanguageModelManagerPatch
{
	internal static class UPSMemoryLayoutCalculator
	{
		private const int UPS_PARAMETER_ID = 55006;
		/// <summary>
		/// The CUSTOM_* keys are read from the device's custom info; the SECTION_* and SETTING_*
		/// names form the path in the target settings that receives the values.
		/// </summary>
		private const string CUSTOM_SECTION_UPS = "memory_layout";//for custom keywords in device.xml
		private const string CUSTOM_SETTING_NON_UPS_AREA1_MIN = "non_ups_area1_min_size";
		private const string CUSTOM_SETTING_NON_UPS_AREA1_MAX = "non_ups_area1_max_size";
		private const string CUSTOM_SETTING_NON_UPS_AREA1_PERCENT = "non_ups_area1_allocation_plus_in_percent";
		private const string CUSTOM_SETTING_NON_UPS_AREA2_MIN = "non_ups_area2_min_size";
		private const string CUSTOM_SETTING_NON_UPS_AREA2_MAX = "non_ups_area2_max_size";
		private const string CUSTOM_SETTING_NON_UPS_AREA2_PERCENT = "non_ups_area2_allocation_plus_in_percent";
		private const string CUSTOM_SETTING_UPS_AREA1_MIN = "ups_area1_min_size";
		private const string CUSTOM_SETTING_UPS_AREA1_MAX = "ups_area1_max_size";
		private const string CUSTOM_SETTING_UPS_AREA1_PERCENT = "ups_area1_allocation_plus_in_percent";
		private const string CUSTOM_SETTING_UPS_AREA2_MIN = "ups_area2_min_size";
		private const string CUSTOM_SETTING_UPS_AREA2_MAX = "ups_area2_max_size";
		private const string CUSTOM_SETTING_UPS_AREA2_PERCENT = "ups_area2_allocation_plus_in_percent";
		private const string SECTION_MEMORY_LAYOUT = "memory-layout"; //for share memory settings in target-settings
		private const string SECTION_AREAS = "areas";//for share memory settings in target-settings
		private const string SECTION_AREA1 = "area_1";//for share memory settings in target-settings
		private const string SECTION_AREA2 = "area_2";//for share memory settings in target-settings
		private const string SETTING_MIN_AREA_SIZE = "minimal-area-size";//for share memory settings in target-settings
		private const string SETTING_MAX_AREA_SIZE = "maximal-area-size";//for share memory settings in target-settings
		private const string SETTING_PERCENT_AREA_SIZE = "allocation-plus-in-percent";//for share memory settings in target-settings
		/// <summary>
		/// Name of the private field on a target setting that ModifyAreaSetting overwrites through
		/// reflection.
		/// </summary>
		private const string SETTING_PRIVATE_FIELD_NAME = "_objValue";


		internal static void UpdateMemoryAreaSettingsForAX8(Guid applicationGuid, ITargetSettings targetSettings)
		{
			// Any failed check from here down returns without touching the target settings.
			var device = APEnvironment.PSHelper.GetRootController(applicationGuid, -1) as IDeviceObject5;
			if (device == null)
				return;
			if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(device.DeviceIdentificationNoSimulation, out _))
				return;
			if (!APEnvironment.DeviceTypeHelper.IsSameDevice(device, DeviceTypeConstants.AX8_LINUX_DEVICE_SERIES))
				return;

			// The parameter value picks the key set, and a missing or empty value stops the
			// update.
			var pMemoryLayout = device.DeviceParameterSet.GetParameter(UPS_PARAMETER_ID);
			if (pMemoryLayout == null || string.IsNullOrEmpty(pMemoryLayout.Value))
				return;
			if (targetSettings == null)
				return;

			var nonUpsArea1MinSizeSettingName = CUSTOM_SETTING_NON_UPS_AREA1_MIN;
			var nonUpsArea1MaxSizeSettingName = CUSTOM_SETTING_NON_UPS_AREA1_MAX;
			var nonUpsArea1AllocationPercentSettingName = CUSTOM_SETTING_NON_UPS_AREA1_PERCENT;
			var nonUpsArea2MinSizeSettingName = CUSTOM_SETTING_NON_UPS_AREA2_MIN;
			var nonUpsArea2MaxSizeSettingName = CUSTOM_SETTING_NON_UPS_AREA2_MAX;
			var nonUpsArea2AllocationPercentSettingName = CUSTOM_SETTING_NON_UPS_AREA2_PERCENT;

			// Only "TRUE" in any casing selects the ups_* keys; any other non-empty value, such as
			// "False" or "1", keeps the non_ups_* keys assigned above.
			if (pMemoryLayout.Value.Equals("TRUE", StringComparison.OrdinalIgnoreCase))
			{
				nonUpsArea1MinSizeSettingName = CUSTOM_SETTING_UPS_AREA1_MIN;
				nonUpsArea1MaxSizeSettingName = CUSTOM_SETTING_UPS_AREA1_MAX;
				nonUpsArea1AllocationPercentSettingName = CUSTOM_SETTING_UPS_AREA1_PERCENT;

				nonUpsArea2MinSizeSettingName = CUSTOM_SETTING_UPS_AREA2_MIN;
				nonUpsArea2MaxSizeSettingName = CUSTOM_SETTING_UPS_AREA2_MAX;
				nonUpsArea2AllocationPercentSettingName = CUSTOM_SETTING_UPS_AREA2_PERCENT;
			}

			// Area 1 is written first and then area 2, each with its minimum, maximum and percent
			// settings in that order.
			var customSettings = new CustomSettings(device.DeviceInfo.Custom);

			var minSize = customSettings.GetSettingValue(CUSTOM_SECTION_UPS, nonUpsArea1MinSizeSettingName);
			ModifyAreaSetting(targetSettings, SECTION_AREA1, SETTING_MIN_AREA_SIZE, minSize);

			var maxSize = customSettings.GetSettingValue(CUSTOM_SECTION_UPS, nonUpsArea1MaxSizeSettingName);
			ModifyAreaSetting(targetSettings, SECTION_AREA1, SETTING_MAX_AREA_SIZE, maxSize);

			var minSizeInPercent = customSettings.GetSettingValue(CUSTOM_SECTION_UPS, nonUpsArea1AllocationPercentSettingName);
			ModifyAreaSetting(targetSettings, SECTION_AREA1, SETTING_PERCENT_AREA_SIZE, minSizeInPercent);

			var nonUpsArea2MinSize = customSettings.GetSettingValue(CUSTOM_SECTION_UPS, nonUpsArea2MinSizeSettingName);
			ModifyAreaSetting(targetSettings, SECTION_AREA2, SETTING_MIN_AREA_SIZE, nonUpsArea2MinSize);

			var nonUpsArea2MaxSize = customSettings.GetSettingValue(CUSTOM_SECTION_UPS, nonUpsArea2MaxSizeSettingName);
			ModifyAreaSetting(targetSettings, SECTION_AREA2, SETTING_MAX_AREA_SIZE, nonUpsArea2MaxSize);

			var nonUpsArea2MinSizeInPercent = customSettings.GetSettingValue(CUSTOM_SECTION_UPS, nonUpsArea2AllocationPercentSettingName);
			ModifyAreaSetting(targetSettings, SECTION_AREA2, SETTING_PERCENT_AREA_SIZE, nonUpsArea2MinSizeInPercent);
		}

		private static void ModifyAreaSetting(ITargetSettings targetSettings, string sectionName, string settingName, string value)
		{
			// A blank value leaves the target setting as it is.
			if (string.IsNullOrWhiteSpace(value))
				return;

			try
			{
				// The setting is written through its private field rather than a setter, and the
				// whole path must exist under memory-layout/areas.
				var setting = targetSettings.Sections[SECTION_MEMORY_LAYOUT].SubSections[SECTION_AREAS].SubSections[sectionName].Settings[settingName];
				// Values are parsed as hex text, so "1000" becomes 4096 and "14" becomes 20; this
				// holds for the percent setting too.
				Reflection.SetPrivateFieldValue(setting, SETTING_PRIVATE_FIELD_NAME, Convert.ToInt32(value, 16));
			}
			catch (Exception ex)
			{
				// A lookup or parse exception, such as one from non-hex text, is logged by its
				// message only and the setting stays unchanged. The caller then goes on with the
				// next setting.
				APEnvironment.LogWrapper.Error(nameof(UPSMemoryLayoutCalculator), ex.Message);
			}
		}
	}
}
