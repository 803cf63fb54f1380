using System;
using System.Diagnostics.CodeAnalysis;

namespace Hadron
{
	/// <summary>
	/// This class contents the fixed information about I/O modules.
	/// </summary>
	public static class IOCommon
	{
        /// <summary>
        /// Constants for one I/O module type, nested so callers write IOCommon.HX1100.Member.
        /// FistMappingId is 33554434 (0x02000002), and MappingIdRange is 4 starting from it.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This implementation is appropriate for us here.")]
        public static class HX1100
        {
            /// <summary>
            /// Device id.
            /// </summary>
            public const string DeviceId = "074B HX1100";

            /// <summary>
            /// Input Event Mask Parameters Parameter ID.
            /// </summary>
            public const Int64 InputEventMaskParametersParameterId = 1627394064;
            /// <summary>
            /// Input Filter Mask Parameters Parameter ID.
            /// </summary>
            public const Int64 InputFilterMaskParametersParameterId = 1627394065;
            /// <summary>
            /// Input Filter Time Constant Parameters Parameter ID.
            /// </summary>
            public const Int64 InputFilterTimeConstantParametersParameterId = 1627394066;

            /// <summary>
            /// Ranges Fist Id
            /// </summary>
            public const Int64 FistMappingId = 33554434;
            /// <summary>
            /// Ranges Id Range
            /// </summary>
            public const Int64 MappingIdRange = 4;
        }

        /// <summary>
        /// Every value here is identical to HX1100, including the three mask and filter parameter
        /// ids and the mapping start and range. Only DeviceId tells the two apart, so an edit meant
        /// for both modules must be made in both classes.
        /// </summary>
        public static class HX1120
        {
            /// <summary>
            /// Device id.
            /// </summary>
            public const string DeviceId = "074B HX1120";

            /// <summary>
            /// Input Event Mask Parameters Parameter ID.
            /// </summary>
            public const Int64 InputEventMaskParametersParameterId = 1627394064;
            /// <summary>
            /// Input Filter Mask Parameters Parameter ID.
            /// </summary>
            public const Int64 InputFilterMaskParametersParameterId = 1627394065;
            /// <summary>
            /// Input Filter Time Constant Parameters Parameter ID.
            /// </summary>
            public const Int64 InputFilterTimeConstantParametersParameterId = 1627394066;

            /// <summary>
            /// Ranges Fist Id
            /// </summary>
            public const Int64 FistMappingId = 33554434;
            /// <summary>
            /// Ranges Id Range
            /// </summary>
            public const Int64 MappingIdRange = 4;
        }

        /// <summary>
        /// Mapping ids start at 16777218 (0x01000002), one 0x01000000 block below the 0x02000002
        /// start used by HX1100, HX6000 and HX8300. MappingIdRange is 2.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This implementation is appropriate for us here.")]
        public static class HX2200
        {
            /// <summary>
            /// Device id.
            /// </summary>
            public const string DeviceId = "074B HX2200";

            /// <summary>
            /// Ranges Fist Id
            /// </summary>
            public const Int64 FistMappingId = 16777218;
            /// <summary>
            /// Ranges Id Range
            /// </summary>
            public const Int64 MappingIdRange = 2;
        }

        /// <summary>
        /// Same mapping start and range as HX2200 and HX2320; only DeviceId differs.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This implementation is appropriate for us here.")]
        public static class HX2300
        {
            /// <summary>
            /// Device id.
            /// </summary>
            public const string DeviceId = "074B HX2300";

            /// <summary>
            /// Ranges Fist Id
            /// </summary>
            public const Int64 FistMappingId = 16777218;
            /// <summary>
            /// Ranges Id Range
            /// </summary>
            public const Int64 MappingIdRange = 2;
        }

        /// <summary>
        /// Same mapping start and range as HX2200 and HX2300; only DeviceId differs.
        /// </summary>
        public static class HX2320
        {
            /// <summary>
            /// Device id.
            /// </summary>
            public const string DeviceId = "074B HX2320";

            /// <summary>
            /// Ranges Fist Id
            /// </summary>
            public const Int64 FistMappingId = 16777218;
            /// <summary>
            /// Ranges Id Range
            /// </summary>
            public const Int64 MappingIdRange = 2;
        }

        /// <summary>
        /// Per-input parameter ids for Input00 run consecutively from 1627394049 to 1627394058,
        /// which is 10 ids. That count equals ParametersInputOfset, so the ids for input n appear
        /// to be the Input00 id plus n × 10, for example input 2's type id = 1627394049 + 20 =
        /// 1627394069. Adding or removing a per-input id breaks this stride unless the offset is
        /// changed to match.
        /// </summary>
        public static class HX6000
        {
            /// <summary>
            /// Device id.
            /// </summary>
            public const string DeviceId = "074B HX6000";

            /// <summary>
            /// "Noise Suppression Filter" Parameter Id.
            /// </summary>
            public const Int64 NoiseSuppressionFilterParameterId = 1627394048;

            /// <summary>
            /// Parameters Input offset
            /// </summary>
            public const Int64 ParametersInputOfset = 10;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00TypeParameterId = 1627394049;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00MinValueParameterId = 1627394050;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00MaxValueParameterId = 1627394051;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00DigitalFilterParameterId = 1627394052;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00OpenLoopValueParameterId = 1627394053;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00AlarmsEnabledParameterId = 1627394054;


            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00AlarmsHighHighParameterId = 1627394055;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00AlarmHighParameterId = 1627394056;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00AlarmLowParameterId = 1627394057;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00AlarmLowLowParameterId = 1627394058;

            /// <summary>
            /// Ranges Fist Id
            /// </summary>
            public const Int64 FistMappingId = 33554434;

            /// <summary>
            /// Ranges Id Range
            /// </summary>
            public const Int64 MappingIdRange = 32;
        }


        /// <summary>
        /// 1627394048 and 1627394049 are module-wide parameters; the Input00 ids run from
        /// 1627394050 to 1627394057, which is 8 ids and equals ParametersInputOfset. Input n's type
        /// id would then be 1627394050 + n × 8. The parameter ids overlap with HX6000's numbers, so
        /// they are only meaningful together with DeviceId.
        /// </summary>
        public static class HX6020
        {
            /// <summary>
            /// Device id.
            /// </summary>
            public const string DeviceId = "074B HX6020";

            /// <summary>
            /// "Noise Suppression Filter" Parameter Id.
            /// </summary>
            public const Int64 NoiseSuppressionFilterParameterId = 1627394048;

            /// <summary>
            /// "Temperature Unit" Parameter Id.
            /// </summary>
            public const Int64 TemperatureUnitParameterId = 1627394049;

            /// <summary>
            /// Parameters Input offset
            /// </summary>
            public const Int64 ParametersInputOfset = 8;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00TypeParameterId = 1627394050;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00WireConfigParameterId = 1627394051;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00DigitalFilterParameterId = 1627394052;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00AlarmsEnabledParameterId = 1627394053;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00AlarmsHighHighParameterId = 1627394054;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00AlarmHighParameterId = 1627394055;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00AlarmLowParameterId = 1627394056;

            /// <summary>
            /// The "Input00" parameter Id.
            /// </summary>
            public const Int64 Input00AlarmLowLowParameterId = 1627394057;

            /// <summary>
            /// Ranges Fist Id
            /// </summary>
            public const Int64 FistMappingId = 33554434;

            /// <summary>
            /// Ranges Id Range
            /// </summary>
            public const Int64 MappingIdRange = 8;
        }

		/// <summary>
		/// HX6065 Module Contents
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This implementation is appropriate for us here.")]
		public static class HX6065 {
			/// <summary>
			/// Device id.
			/// </summary>
			public const string DeviceId = "074B HX6065";

			#region Parameters

			/// <summary>
			/// "Wire Configuration" Parameter Id.
			/// </summary>
			public const Int64 WireConfigurationParameterId = 1627394048;

			/// <summary>
			/// "Calculation Window for Control Voltage" Parameter Id.
			/// </summary>
			public const Int64 CalculationWindowForControlVoltageParameterId = 1627394049;

			/// <summary>
			/// "Cycles of Calculation Window" Parameter Id.
			/// </summary>
			public const Int64 CyclesOfCalculationWindowParameterId = 1627394050;

			/// <summary>
			/// "Transients Sampling Frequency" Parameter Id.
			/// </summary>
			public const Int64 TransientsSamplingFrequencyParameterId = 1627394051;

			/// <summary>
			/// "Period (Time) of Transients Before Event" Parameter Id.
			/// </summary>
			public const Int64 PeriodTransientsBeforeEventParameterId = 1627394052;

			/// <summary>
			/// "Cycles of Transients After Event" Parameter Id.
			/// </summary>
			public const Int64 CyclesTransientsAfterEventParameterId = 1627394053;

			/// <summary>
			/// Parameters Input offset
			/// </summary>
			public const Int64 ParametersInputOffset = 4;

			/// <summary>
			/// The "Input00" parameter Id.
			/// </summary>
			public const Int64 Input00TypeParameterId = 1627394054;

			/// <summary>
			/// The "Input00" parameter Id.
			/// </summary>
			public const Int64 Input00TransformerRatioParameterId = 1627394055;

			/// <summary>
			/// The "Input00" parameter Id.
			/// </summary>
			public const Int64 Input00DetectionRegisteringTransientsParameterId = 1627394056;

			/// <summary>
			/// The "Input00" parameter Id.
			/// </summary>
			public const Int64 Input00TransientsDetectionThresholdParameterId = 1627394057;

			/// <summary>
			/// Parameters Output offset
			/// </summary>
			public const Int64 ParametersOutputOffset = 1;

			/// <summary>
			/// The "Output10" parameter Id.
			/// </summary>
			public const Int64 Output10TypeParameterId = 1627394086;

			#endregion Parameters

			#region Ranges

			/// <summary>
			/// Ranges Fist Id
			/// </summary>
			public const Int64 FirstMappingId = 16777218;

			/// <summary>
			/// Ranges Id Range
			/// </summary>
			public const Int64 MappingIdRange = 53; // FirstMappingId + 53 = 16777271 (0x01000037), the last mapping id
			#endregion Ranges
		}

        /// <summary>
        /// Has only two module parameters and a single mapping id, 33554434 (0x02000002), because
        /// MappingIdRange is 1.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This implementation is appropriate for us here.")]
        public static class HX8300
        {
            /// <summary>
            /// Module device id.
            /// </summary>
            public const string DeviceId = "074B HX8300";

            /// <summary>
            /// "Rack number" Parameter Id.
            /// </summary>
            public const Int64 RackNumberParameterId = 1627394048;

            /// <summary>
            /// "Cable type" Parameter Id.
            /// </summary>
            public const Int64 CableTypeParameterId = 1627394049;

            /// <summary>
            /// "Firt Mapping" Id.
            /// </summary>
            public const Int64 FistMappingId = 33554434; // Unique Mapping Id = 0x0200_0002

            /// <summary>
            /// "Mapping Id Range" Id.
            /// </summary>
            public const Int64 MappingIdRange = 1;
        }

        /// <summary>
        /// Identical to HX8300 except DeviceId. Keep both classes in step when the rack or cable
        /// parameters change.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This implementation is appropriate for us here.")]
        public static class HX8320
        {
            /// <summary>
            /// Module device id.
            /// </summary>
            public const string DeviceId = "074B HX8320";

            /// <summary>
            /// "Rack number" Parameter Id.
            /// </summary>
            public const Int64 RackNumberParameterId = 1627394048;

            /// <summary>
            /// "Cable type" Parameter Id.
            /// </summary>
            public const Int64 CableTypeParameterId = 1627394049;

            /// <summary>
            /// "Firt Mapping" Id.
            /// </summary>
            public const Int64 FistMappingId = 33554434; // Unique Mapping Id = 0x0200_0002

            /// <summary>
            /// "Mapping Id Range" Id.
            /// </summary>
            public const Int64 MappingIdRange = 1;
        }
    }
}
