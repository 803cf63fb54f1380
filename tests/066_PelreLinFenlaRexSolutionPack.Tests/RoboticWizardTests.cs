using System;
using System.IO;
using System.Linq;
using PelreLin.FenlaRex.SolutionPack.Robotic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace PelreLin.FenlaRex.SolutionPack.Tests
{
    /// <summary>
    /// The robotic project wizard's code that runs without WPF (its dialog, the wizard and the template
    /// creator name WPF types, which Mono cannot load): robotList.json read into the robot type tree,
    /// and the robots chosen in the wizard, which the setup script gets.
    /// </summary>
    public class RoboticWizardTests
    {
        public RoboticWizardTests()
        {
            if (ComponentManager.Singleton.ActiveProfile == null)
                ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
        }

        [Fact]
        public void Wizard_OffersTheKinematicsOfRobotList_AndChecksTheRobotNames()
        {
            string folder = Path.Combine(ComponentManager.Singleton.RootFolder, "SolutionPack", "Robotic");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "robotList.json"), @"[
  { ""Name"": ""SCARA"", ""Description"": { ""Chs"": ""SCARA"", ""Eng"": ""SCARA robots"" }, ""SubCategories"": [
    { ""Name"": ""SCARA_4Axis"", ""AxisCount"": ""4"", ""Image"": ""scara.png"", ""Description"": { ""Chs"": ""4"", ""Eng"": ""Four axes"" } } ] },
  { ""Name"": ""Delta"", ""AxisCount"": ""3"", ""Image"": ""delta.png"", ""Description"": { ""Chs"": ""3"", ""Eng"": ""Delta robot"" } }
]");
            var loader = new RoboticFilesLoader();
            var wizard = new RoboticWizardViewModel(loader.LoadRoboticItems());

            wizard.AddRobotic();
            wizard.RoboticsType[1].RoboticName = "robot1";
            string stDuplicate = wizard.ErrorMessage;
            wizard.RoboticsType[1].RoboticName = "2nd";
            string stInvalid = wizard.ErrorMessage;
            wizard.RoboticsType[1].RoboticName = "Gripper";
            wizard.RoboticsType[1].SelectedKinematics = wizard.Kinematics[1];
            Directory.Delete(Path.Combine(ComponentManager.Singleton.RootFolder, "SolutionPack"), true);

            Assert.Equal(new[] { "SCARA_4Axis", "Delta" }, wizard.Kinematics.Select(k => k.Name));
            Assert.Equal("The robot name \"Robot1\" is used twice.", stDuplicate);
            Assert.StartsWith("\"2nd\" is no valid robot name", stInvalid);
            Assert.True(wizard.IsValid);
            Assert.Equal(new[] { "SCARA_4Axis", "Delta" }, wizard.RoboticsType.Select(r => r.SelectedKinematicsContent));
            Assert.Equal(7, wizard.UsedAxisCount);
        }
    }
}
