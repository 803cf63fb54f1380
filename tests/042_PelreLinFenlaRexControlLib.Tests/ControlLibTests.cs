using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using Xunit;

namespace PelreLin.FenlaRex.ControlLib.Tests
{
    // Only the view models run here: the controls and windows are WPF, which Mono does not have.
    public class ControlLibTests
    {
        private class MotionParaConfig : IMotionParaConfig
        {
            public double ErrorDeceleration { get; set; } = 500;
            public string ErrorDecelerationTooltip => "";
            public VelocityRampType VelocityRampType { get; set; } = VelocityRampType.Sin2;
            public string VelocityRampTypeTooltip => "";
            public QuickStopType IsQuickStop { get; set; } = QuickStopType.OFF;
        }

        private class DynamicLimitsConfig : MotionParaConfig, IMotionParaDynamicLimitsConfig
        {
            public double DynamicLimitsVelocity { get; set; }
            public string DynamicLimitsVelocityTooltip => "";
            public double DynamicLimitsAcceleration { get; set; }
            public string DynamicLimitsAccelerationTooltip => "";
            public double DynamicLimitsDeceleration { get; set; }
            public string DynamicLimitsDecelerationTooltip => "";
            public double DynamicLimitsJerk { get; set; }
            public string DynamicLimitsJerkTooltip => "";
        }

        [Fact]
        public void DynamicLimitsReloadedWithAnotherConfigWriteTheBaseParametersToIt()
        {
            var first = new DynamicLimitsConfig();
            var second = new DynamicLimitsConfig();
            var vm = new MotionParaDynamicLimitsVM(first);
            vm.Reload(second);

            vm.ErrorDeceleration = "12.5";
            vm.SelectRampType = VelocityRampType.Trapezoid;
            Assert.Equal(12.5, second.ErrorDeceleration);
            Assert.Equal(VelocityRampType.Trapezoid, second.VelocityRampType);
            Assert.Equal(500, first.ErrorDeceleration);
        }

        [Fact]
        public void MotionParametersWriteValidValuesAndReportBadOnes()
        {
            var config = new MotionParaConfig();
            var vm = new MotionParaVM(config);
            vm.Reload(config);
            Assert.Equal("500", vm.ErrorDeceleration);
            Assert.Equal(VelocityRampType.Sin2, vm.SelectRampType);

            vm.ErrorDeceleration = "12.5";
            Assert.Equal(12.5, config.ErrorDeceleration);
            Assert.Equal(string.Empty, vm[nameof(vm.ErrorDeceleration)]);

            vm.ErrorDeceleration = "fast";
            Assert.Equal(12.5, config.ErrorDeceleration);
            Assert.Equal("Value range：[-2147483647.0 , 2147483647.0]", vm[nameof(vm.ErrorDeceleration)]);
        }

        [Fact]
        public void GearRatioGivesCommandPulsesPerRotationOrUnit()
        {
            // The gear ratio dialog's arithmetic (the dialog itself is WPF): pulses = encoder pulses * denominator / numerator.
            Assert.True(Utility.Utility.TryCalculatePulsesRotation(1280000, 10, 4, out ulong perRotation));
            Assert.Equal(3200000UL, perRotation);
            Assert.True(Utility.Utility.TryCalculatePulsePerUnit(500, MovementDistanceUnit.mm, 1, 2, out ulong perMm));
            Assert.Equal(1000UL, perMm);

            // No whole number of pulses, or a zero ratio: no result.
            Assert.False(Utility.Utility.TryCalculatePulsesRotation(1280000, 10, 3, out ulong none));
            Assert.Equal(0UL, none);
            Assert.False(Utility.Utility.TryCalculatePulsesRotation(1280000, 0, 1, out none));
        }

        [Fact]
        public void HomingAssistantSelectsTheModeOfTheChosenConditions()
        {
            var vm = new HomingModeAssistantVM(true, Constants.HOMING_MODE_CIA402);
            Assert.Equal(ExHomingMode.Mode35, vm.SelectedHomingMode);

            vm.SelectedHomingOn = HomingON.Home_Switch;
            Assert.Equal(ExHomingMode.Mode7, vm.SelectedHomingMode);
            vm.SelectedHomingStartDirection = StartDirection.Negative;
            Assert.Equal(ExHomingMode.Mode14, vm.SelectedHomingMode);
            vm.SelectedHomingWithZ = HomingWithZPulse.No;
            Assert.Equal(ExHomingMode.Mode30, vm.SelectedHomingMode);

            vm.SelectedHomingOn = HomingON.Negative_Limit;
            Assert.Equal(ExHomingMode.Mode1, vm.SelectedHomingMode);
            Assert.Equal(StartDirection.NoSet, Assert.Single(vm.HomingStartDirectionSettings));
        }

        [Fact]
        public void EveryHomingChoiceOfferedHasAMode()
        {
            var rules = new HomoingModeRules();
            foreach (var pair in rules.HomingSubConditons)
                foreach (var z in pair.Value.HomingWithZs)
                    foreach (var edge in pair.Value.HomingEdges)
                        foreach (var direction in pair.Value.StartDirections)
                            Assert.True(rules.HomingConditions.ContainsKey(new HomingModeCondition(pair.Key, z, edge, direction)));
            Assert.Equal(8, rules.HomingSubConditons.Count);
        }

        [Fact]
        public void MotionParametersKeepTheStoredDecelerationWhereTheCommaIsTheDecimalSeparator()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                var config = new MotionParaConfig { ErrorDeceleration = 12.5 };
                var vm = new MotionParaVM(config);
                vm.Reload(config);
                Assert.Equal(12.5, config.ErrorDeceleration);
                Assert.Equal("12,5", vm.ErrorDeceleration);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
